/*
 * Holds the settings for one management console: the console object, a display name and the
 * project reflector settings bound to it. Every entry added through the list setter or
 * AddProjectReflectorSettings gets a back-reference to this object. The add and remove methods set
 * the shared ClassDataDirty flag. Instances sort by name.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Windows.Forms;
using System.Resources;

using WelneNex.API;
using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
	public partial class ManagementConsoleSettings : IComparable
	{
		private WelneNex.API.ManagementConsole	m_ManagementConsole;
		private string								m_sName;
		private string								m_sToolTipText;
		private ArrayList							m_ProjectReflectorSettingsArray;

		#region Overridden Methods

		/// <summary>
		/// Null or any other type throws ArgumentException; otherwise the order is the string
		/// comparison of the two names.
		/// </summary>
		public int CompareTo(object obj)
		{
			if(!(obj is ManagementConsoleSettings))
				throw new ArgumentException("object is not a ManagementConsoleSettings");

			ManagementConsoleSettings target = (ManagementConsoleSettings)obj;
			return m_sName.CompareTo(target.Name);	
		}

		#endregion

		#region Properties

		public WelneNex.API.ManagementConsole ManagementConsole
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


		public ProjectReflectorSettings[] ProjectReflectorSettingsList
		{
			get
			{
				ProjectReflectorSettings[] projectReflectorSettingsArray;
				// Copies into a new typed array, so changing the returned array leaves the stored
				// list unchanged.
				projectReflectorSettingsArray = new ProjectReflectorSettings[m_ProjectReflectorSettingsArray.Count];
				for (int i=0;i<m_ProjectReflectorSettingsArray.Count;i++)
				{
					projectReflectorSettingsArray[i] = (ProjectReflectorSettings)m_ProjectReflectorSettingsArray[i];
				}
				return projectReflectorSettingsArray;
			}
			set
			{
				// Replaces the whole list and points each entry back at this object;
				// ClassDataDirty is not set here.
				m_ProjectReflectorSettingsArray.Clear();
				m_ProjectReflectorSettingsArray.AddRange(value);
				foreach(ProjectReflectorSettings projectReflectorSettings in m_ProjectReflectorSettingsArray)
				{
					projectReflectorSettings.ManagementConsoleSettings = this;
				}
			}
		}

		#endregion


		#region Public accessor methods

		public void AddProjectReflectorSettings(ProjectReflectorSettings projectReflectorSettings)
		{
			projectReflectorSettings.ManagementConsoleSettings = this;
			m_ProjectReflectorSettingsArray.Add(projectReflectorSettings);
			Settings.StaticSettings.ClassDataDirty = true;
		}

		public void RemoveProjectReflectorSettings(ProjectReflectorSettings projectReflectorSettingsToRemove)
		{
			if(projectReflectorSettingsToRemove == null) 
			{
				throw new ArgumentNullException("projectReflectorSettingsToRemove");
			}
			// ArrayList.Remove does nothing for an entry not in the list, yet the dirty flag is
			// still set.
			m_ProjectReflectorSettingsArray.Remove(projectReflectorSettingsToRemove);
			Settings.StaticSettings.ClassDataDirty = true;
		}

		#endregion
	}
}
