using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using EnvDTE;
using Microsoft.VisualStudio.VCProjectEngine;

using java.util.zip;


using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
	/// <summary>
	/// Links a Visual Studio project, by GUID, to a server project and step; the server is reached
	/// through the owning ManagementConsoleSettings.
	/// </summary>
	public partial class ProjectReflectorSettings
	{

		private ReflectorFileData			m_ReflectorFileData;


















		public static ProjectReflectorSettings GetReflectorSettings( Project project )
		{
			Guid projectGuid = VisStudioUtils.GetProjectGuid( project );

			foreach( ManagementConsoleSettings managementConsoleSettings in Settings.StaticSettings.ManagementConsoleList )
			{

				foreach( ProjectReflectorSettings projectReflectorSettings in managementConsoleSettings.ProjectReflectorSettingsList )
				{
					if ( projectGuid == projectReflectorSettings.GUID )
					{

						// there's a slight chance that the user copied the entire
						// folder containing the solution to some other folder
						// on the harddisk.  So, the project guids appear identical,
						// but in reality they're not.  We'll check names to be 
						// extra-paranoid.
						
						if ( projectGuid == Guid.Empty && 
						     project.UniqueName != projectReflectorSettings.UniqueName )
						{
							continue;
						}

						// The cached data is loaded only once, on a match; later calls reuse it.
						projectReflectorSettings.LoadProjectFileData( project );

						return projectReflectorSettings;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Reads "&lt;project file&gt;.bforgeref" once and caches it, so later changes to that file
		/// on disk are not picked up.
		/// </summary>
		public ReflectorFileData LoadProjectFileData( Project project )
		{
			if (m_ReflectorFileData != null)
			{
				return m_ReflectorFileData;
			}

			string sReflectorFileName = project.FileName + ReflectorFileExtension;

            m_ReflectorFileData = new ReflectorFileData();
			m_ReflectorFileData.ClassInstancePath = sReflectorFileName;
			m_ReflectorFileData.ReadFromDisk();
			// Assigned again after ReadFromDisk, so the path still points at this project's file
			// even if reading replaced it.
			m_ReflectorFileData.ClassInstancePath = sReflectorFileName;

			return m_ReflectorFileData;
		}


	}
}
