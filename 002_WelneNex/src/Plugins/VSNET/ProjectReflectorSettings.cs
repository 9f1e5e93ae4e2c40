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
	public class ProjectReflectorSettings
	{
		public const string ReflectorFileExtension = ".bforgeref";

		private bool						m_bLocalOverride;
		private string						m_sPathToProjectFile;
		private ReflectorFileData			m_ReflectorFileData;

		private string						m_sUniqueName;
		private Guid						m_ProjectGUID;

		private uint						m_nProjectID;
		private string						m_sStepName;
		private uint						m_nStepID;

		private string						m_sRelativeReflectionPath;
		private ManagementConsoleSettings	m_ManagementConsoleSettings;

		public bool LocalOverride
		{
			get
			{
				return m_bLocalOverride;
			}
			set
			{
				m_bLocalOverride = value;
			}
		}

		public string PathToProjectFile
		{
			get
			{
				return m_sPathToProjectFile;
			}
			set
			{
				m_sPathToProjectFile = value;
			}
		}

		public string UniqueName
		{
			get
			{ 
				return m_sUniqueName; 
			}
			set
			{
				m_sUniqueName = value; 
			}
		}

		public Guid GUID
		{
			get
			{ 
				return m_ProjectGUID; 
			}
			set
			{
				m_ProjectGUID = value; 
			}
		}

		public uint ProjectID
		{
			get
			{ 
				return m_nProjectID; 
			}
			set
			{
				m_nProjectID = value; 
			}
		}

		public string StepName
		{
			get
			{ 
				return m_sStepName; 
			}
			set
			{
				m_sStepName = value; 
			}
		}

		public uint StepID
		{
			get
			{ 
				return m_nStepID; 
			}
			set
			{
				m_nStepID = value; 
			}
		}

		public string RelativeReflectionPath
		{
			get
			{
				return m_sRelativeReflectionPath;
			}
			set
			{
				m_sRelativeReflectionPath = value;
			}
		}

		/// <summary>
		/// Loaded lazily from a file next to the project file rather than from the settings XML.
		/// </summary>
		[XmlIgnore]
		public ReflectorFileData ReflectorFileData
		{
			get
			{
				return m_ReflectorFileData;
			}
		}

		[XmlIgnore]
		public ManagementConsoleSettings ManagementConsoleSettings
		{
			get
			{
				return m_ManagementConsoleSettings;
			}
			set
			{
				m_ManagementConsoleSettings = value;
			}
		}


		public ProjectReflectorSettings()
		{
			m_bLocalOverride = false;
			m_ReflectorFileData = null;
		}


		public bool IntegrityCheck( Project project )
		{

			return true;
		}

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

		/// <summary>
		/// On the command line only a message is printed. Otherwise, after the user confirms and
		/// the settings form returns OK, reflection starts again from the beginning.
		/// </summary>
		private void PromptForCorrectingSettings( Project project, string resourceTextTitle, string resourceTextMessage, bool bShowWorkspaceFirst, bool bCommandLineInvocation )
		{
			if ( bCommandLineInvocation	)
			{
				string text = Settings.ResourceManager.GetString("ReflectionProblemCommandLine");
				Console.Out.WriteLine( text );

				return;
			}

			string title = Settings.ResourceManager.GetString( resourceTextTitle );
			string text2 = Settings.ResourceManager.GetString( resourceTextMessage );
	
			if ( MessageBox.Show( text2, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning ) != DialogResult.OK )
			{
				return;
			}

			EditProjectReflectorSettingsForm form = new EditProjectReflectorSettingsForm( project, bShowWorkspaceFirst );
			DialogResult result = form.ShowDialog();
			form.Dispose();
			
			if (result != DialogResult.OK)
			{
				return;
			}

			// ok. we've rechecked everything, call this function again and retry reflection
			RunReflection( project, bCommandLineInvocation );
		}

		public void RunReflection( Project project, bool bCommandLineInvocation )
		{
			string sProjectPath = Path.GetDirectoryName( project.FileName );

			LoadProjectFileData( project );


			// To avoid sending unnecessary items in the payload, we can't always just grab
			// everything in the folder.  That is, we have to make sure that none of
			// the files in the payload are rogue (that is, there existed in the folder
			// when the Reflector window was displayed, but were added after it 
			// was displayed, but before "Start" was pressed.

			bool m_bFileMissing = false;
			ArrayList stringList = WelneNex.Plugins.VSNET.VisStudioUtils.GetProjectItemStrings( project );

			foreach( string sFile in stringList )
			{
				// Any project item not recorded in the reflector data means files were added after
				// the selection was made, so the user must choose again first.
				if ( ! m_ReflectorFileData.DictionaryAllFiles.ContainsKey( sFile ) )
				{
					m_bFileMissing = true;
					break;
				}
			}

			if ( m_bFileMissing )
			{
				PromptForCorrectingSettings( project, "RefFileProblemTitle", "RefFileAddedProblemText", true, bCommandLineInvocation );
				return;
			}
			        
			// To save bandwidth, the user may individually select
			// exactly which files are payload'd.  But now that I think
			// about it, I'm not sure that this is entirely neccesary;
			// unchecked files are simply not sent, anyway, and the user
			// doesn't get any other indiciation about the size of the 
			// payload.  In any case, we've got to make sure they still
			// exist.

			m_bFileMissing= false;
			foreach( string sRelativePath in m_ReflectorFileData.DictionaryCheckedItems.Keys )
			{
				// Checked items are stored relative to the project folder.
				string sCombinedPath = System.IO.Path.Combine( sProjectPath, sRelativePath );
				string sAbsPath = System.IO.Path.GetFullPath( sCombinedPath );
				if (! File.Exists( sAbsPath ) )
				{
					m_bFileMissing = true;
					break;
				}
			}

			if ( m_bFileMissing )
			{
				PromptForCorrectingSettings( project, "RefFileProblemTitle", "RefFileProblemText", true, bCommandLineInvocation );
				return;
			}

			//
			// Make sure there are corresponding projects and step
			// still defined on the server machine
			//
			WelneNex.API.Project serverProject		= null;
			WelneNex.API.Step    serverStep			= null;

			try
			{
				// Find the project and step specified by the ReflectorFileData object
				foreach( WelneNex.API.Project serverSideProject in m_ManagementConsoleSettings.ManagementConsole.Projects )
				{
					if ( serverSideProject.IsLibrary == false )
					{
						if ( InternalAPIAccess.GetDatabaseID( serverSideProject ) == m_nProjectID )
						{
							serverProject = serverSideProject;
							break;
						}
					}
				}

				// See if the project was found; if not, prompt the user
				// to set the project and step to reflect to.
				if ( serverProject == null )
				{
					PromptForCorrectingSettings( project, "RefProjectProblemTitle", "RefProjectProblemText", false, bCommandLineInvocation );
					return;
				}
					
				foreach( WelneNex.API.Step serverSideStep in serverProject.Steps )
				{
					if ( InternalAPIAccess.GetDatabaseID( serverSideStep ) == m_nStepID )
					{
						serverStep = serverSideStep;
						break;
					}
				}

				if ( serverStep == null )
				{
					PromptForCorrectingSettings( project, "RefStepProblemTitle", "RefStepProblemText", false, bCommandLineInvocation );
					return;
				}
			}
			catch( Exception ex )
			{
				BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Error , "{0}\r\n{1}", ex.Message, ex.StackTrace );
				PromptForCorrectingSettings( project, "RefProjectProblemTitle", "RefProjectProblemText", false, bCommandLineInvocation );
				return;
			}

			// If the solution was modified (and is open), give the user
			// the chance to save it before reflection proceeds
			//
			string sSolutionPath = Path.GetDirectoryName( project.FileName );

			// prompt the user to save dirty files only if their solution is dirty
			// this way, we can save a bit of effort
			//
			bool bCheckForDirtyFiles = false;
			Solution solution = project.DTE.Solution;
			// The solution is saved later only if it is unsaved and its own file is among the
			// checked items.
			if (!solution.Saved)
			{
				string sCurrentSolutionRelPath = RelativePath.GetRelativePath( solution.FileName, sSolutionPath );
				if ( m_ReflectorFileData.DictionaryCheckedItems.ContainsKey( sCurrentSolutionRelPath ) )
				{
					bCheckForDirtyFiles = true;
				}
			}	

			// Find all dirty text files belonging to this project
			//
			ArrayList dirtyDocuments = new ArrayList();
			foreach( Document document in project.DTE.Documents )
			{
				if ( document.Saved == false )
				{
					// check to make sure that this file is one of the checked items
					// since we already know for sure that the project is in [vs .NET's] memory

					string sDocumentRelPath = RelativePath.GetRelativePath(document.FullName,sSolutionPath );
					if ( m_ReflectorFileData.DictionaryCheckedItems.ContainsKey( sDocumentRelPath ) )
					{
						dirtyDocuments.Add( document );
					}
				}
			}

			// Find all dirty projects belonging to this solution
			//

			ArrayList dirtyVCProjects = new ArrayList();
			ArrayList dirtyCSharpProjects = new ArrayList();

			foreach( Project solutionProject in solution.Projects )
			{
				// Projects of this kind are skipped.
				if ( solutionProject.Kind != "{66A2671D-8FB5-11D2-AA7E-00C04F688DDE}" )
				{
					string sProjectRelPath = RelativePath.GetRelativePath( solutionProject.FileName, sSolutionPath );
					if ( m_ReflectorFileData.DictionaryCheckedItems.ContainsKey( sProjectRelPath ) )
					{
						// check to make sure that this file is one of the checked items
						// since we already know for sure that the project is in [vs .NET's] memory

						string sKind = solutionProject.Kind;

						if ( sKind == "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}" )
						{
							VCProject vcProject = solutionProject.Object as VCProject;
							if ( vcProject == null || vcProject.IsDirty == false )
							{
								// the project doesn't appear to be dirty; skip it
								continue;
							}

							dirtyCSharpProjects.Add( vcProject );
						}
						else if ( sKind == "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}" ||
								  sKind == "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}" )
						{
							if ( solutionProject.Saved == false )
							{
								dirtyVCProjects.Add( solutionProject );
							}
						}
					}
				}
			}
			
			// check to see if everything currently open in memory is saved,
			// if not notify user
			bool bUnsaved = dirtyDocuments.Count > 0 || 
							dirtyVCProjects.Count > 0 ||
							dirtyCSharpProjects.Count > 0;

			if (bUnsaved)
			{
				string title = Settings.ResourceManager.GetString("UnsavedFilesTitle");
				string text2 = Settings.ResourceManager.GetString("UnsavedFilesText");
	
				DialogResult unsavedFilesResult = MessageBox.Show( text2, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information );
	
				if (unsavedFilesResult == DialogResult.Cancel)
				{
					return;
				}

				if (unsavedFilesResult == DialogResult.Yes )
				{
					// auto-save
					foreach( Document document in dirtyDocuments )
					{
						// An empty file name saves the document in place.
						document.Save("");
					}

					foreach( Project projectToSave in dirtyVCProjects )
					{
						projectToSave.Save("");
					}

					foreach( VCProject projectToSave in dirtyCSharpProjects )
					{
						projectToSave.Save();
					}

					if ( bCheckForDirtyFiles )
					{
						// if solution is unsaved, save the solution file itself
						solution.SaveAs( solution.FileName );
					}
				}
			}

			
			// The zip goes to a temp file that is deleted after posting; if an exception is thrown
			// first, the file stays behind.
			string sProjectBits = System.IO.Path.GetTempFileName();

			ZipOutputStream writer = new ZipOutputStream(
				new java.io.FileOutputStream( sProjectBits ));

			// Medium compression level, trading size against speed.
			writer.setLevel(6);


			// Archive files

			foreach( string sRelativePath in m_ReflectorFileData.DictionaryCheckedItems.Keys )
			{
				string sCombinedPath = System.IO.Path.Combine( sProjectPath, sRelativePath );
				string sAbsPath = System.IO.Path.GetFullPath( sCombinedPath );

				java.io.FileInputStream reader = new java.io.FileInputStream( sAbsPath );
				// Zip entry names use forward slashes, so "src\a.cs" is stored as "src/a.cs".
				ZipEntry entry = new ZipEntry( sRelativePath.Replace("\\","/") );
				writer.putNextEntry( entry );

				int nLen = 0;
				sbyte[] abBuffer = new sbyte[1024];

				// read returns -1 at end of file, so the loop stops at 0 or below.
				while( (nLen = reader.read(abBuffer) ) > 0 )
				{
					writer.write(abBuffer, 0, nLen);
				}

				writer.closeEntry();
				reader.close();
			}

			writer.close();

			StringBuilder sbEnv = new StringBuilder();

			foreach( System.Collections.DictionaryEntry entry in m_ReflectorFileData.DictionaryEnvironment )
			{
				// Each variable becomes one "S:name:value" line, e.g. "S:CFG:Debug\n".
				sbEnv.AppendFormat( "S:{0}:{1}\n", (string)entry.Key, (string)entry.Value );
			}


			WelneNex.API.Build build = InternalAPIAccess.PostReflection( m_ManagementConsoleSettings.ManagementConsole, 
						serverProject, serverStep, m_sRelativeReflectionPath,
						new string[] { sProjectBits } , sbEnv.ToString() );

			File.Delete( sProjectBits );

			// A null build means the server did not accept the reflection; the message names the
			// console.
			if ( build == null )
			{
				string sVersionError = string.Format(
					Settings.ResourceManager.GetString("ReflectionNotSupported"),
					m_ManagementConsoleSettings.Name );
				System.Windows.Forms.MessageBox.Show( sVersionError, "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return;
			}


			//
			// Add this build to the queue of builds regarding this project,
			// If the build was successfully added to queue, display it
			if ( BFConnect.StaticConnect.BuildInfo != null )
			{				
				BFConnect.StaticConnect.BuildInfo.LoadProjectInfo( serverProject, true );
			}
			else if (BFConnect.StaticConnect.BuildLog != null)
			{
				BFConnect.StaticConnect.BuildLog.LoadBuildData( build);
			}
		}
	}
}
