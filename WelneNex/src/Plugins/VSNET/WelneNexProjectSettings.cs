/*
 * Holds a project together with a tooltip string; both properties store whatever they are given,
 * null included.
 */
namespace WelneNex.Plugins.VSNET
{
	public partial class WelneNexProjectSettings
	{
		#region member variables
		WelneNex.API.Project m_Project;
		string	m_sToolTipText;
		#endregion

		#region properties
		public WelneNex.API.Project Project
		{
			get{ return m_Project; }
			set{ m_Project = value; }
		}
		public string ToolTipText
		{
			get{ return m_sToolTipText; }
			set{ m_sToolTipText = value; }
		}
		#endregion
	}
}
