/*
 * Gives the partial words class a public parameterless constructor.
 */
namespace WelneNex.Plugins.VSNET
{
	using System.Resources;

	partial class words
	{
		public words()
		{
		}
	}
}
