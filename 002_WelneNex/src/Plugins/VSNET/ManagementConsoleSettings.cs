using System;
using System.Collections;
using System.Xml.Serialization;
using WelneNex.API;

namespace WelneNex.Plugins.VSNET
{
	/// <summary>
	/// One server connection with its project settings; sorted by Name, which must be non-null for
	/// CompareTo.
	/// </summary>
	public class ManagementConsoleSettings : IComparable
	{
		private ManagementConsole		m_ManagementConsole;
		private string					m_sName;
		private string					m_sToolTipText;

		// Default constructor is used for object deserialization
		//
		public ManagementConsoleSettings()
		{
			m_ProjectReflectorSettingsArray = new ArrayList();
		}

		public int CompareTo( Object obj )
		{
			if (!(obj is ManagementConsoleSettings))
			{
				throw new ArgumentException("object is not a ManagementConsoleSettings");
			}

			ManagementConsoleSettings managementConsoleSettings = (ManagementConsoleSettings)obj;

			return   m_sName.CompareTo( managementConsoleSettings.Name );
		}

		public ManagementConsole ManagementConsole
		{
			get
			{
				return m_ManagementConsole;
			}
			set
			{
				m_ManagementConsole = value;
			}
		}

		public string Name
		{
			get
			{
				return m_sName;
			}
			set
			{
				m_sName = value;
			}
		}

		/// <summary>
		/// Not serialized, so it is null after loading.
		/// </summary>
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


		ArrayList			m_ProjectReflectorSettingsArray;

		/// <summary>
		/// Serialized as an array; the setter resets each child's back-reference to this object,
		/// which the XML does not store.
		/// </summary>
		public ProjectReflectorSettings[] ProjectReflectorSettingsList
		{
			get
			{
				ProjectReflectorSettings[] array = new ProjectReflectorSettings[ m_ProjectReflectorSettingsArray.Count ];
				for( int i=0; i<m_ProjectReflectorSettingsArray.Count; i++ )
				{
					array[i] = (ProjectReflectorSettings)m_ProjectReflectorSettingsArray[i];
				}

				return array;
			}
			set
			{
				m_ProjectReflectorSettingsArray.Clear();
				m_ProjectReflectorSettingsArray.AddRange( value );
				
				foreach( ProjectReflectorSettings settings in m_ProjectReflectorSettingsArray)
				{
					settings.ManagementConsoleSettings = this;
				}
			}
		}

		public void AddProjectReflectorSettings( ProjectReflectorSettings projectReflectorSettings )
		{
			projectReflectorSettings.ManagementConsoleSettings = this;

			m_ProjectReflectorSettingsArray.Add( projectReflectorSettings );
			// Marks the settings as changed so they will be saved.
			Settings.StaticSettings.ClassDataDirty = true;
		}

		public void RemoveProjectReflectorSettings( ProjectReflectorSettings projectReflectorSettingsToRemove )
		{
			if ( projectReflectorSettingsToRemove == null )
			{
				throw new ArgumentNullException("projectReflectorSettingsToRemove");
			}

			m_ProjectReflectorSettingsArray.Remove( projectReflectorSettingsToRemove );
			Settings.StaticSettings.ClassDataDirty = true;
		}

	}
}
