/*
 * Builds the text "Hello, " followed by the given name and "!".
 */
namespace Sample.Model
{
	public class Greeting
	{
		private readonly string m_Name;

		public Greeting(string name)
		{
			m_Name = name;
		}

		public string Text
		{
			get { return "Hello, " + m_Name + "!"; }
		}
	}
}
