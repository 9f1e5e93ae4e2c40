/*
 * Gives the console settings an empty reflector list on construction and a tooltip text that XML
 * serialization skips.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using WelneNex.API;

namespace WelneNex.Plugins.VSNET
{
	public partial class ManagementConsoleSettings : IComparable
	{

		// Default constructor is used for object deserialization
		//
		public ManagementConsoleSettings()
		{
			// The list starts empty, not null.
			m_ProjectReflectorSettingsArray = new ArrayList();
		}




		[XmlIgnoreAttribute]
		public string ToolTipText
		{
			get
			{
				return m_sToolTipText;
			}
			set
			{
				m_sToolTipText = value;
			}
		}






	}
}
