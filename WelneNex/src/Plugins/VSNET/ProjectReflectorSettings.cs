using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.VCProjectEngine;

using WelneNex.API;
using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
/// <summary>
/// Links one IDE project to a server project and step. The reflected file lists and environment
/// live in a side file next to the project file, not in these settings.
/// </summary>
public partial class ProjectReflectorSettings
{
	#region Member Fields

	/// <summary>
	/// Appended to the full project file name, for example "App.csproj" becomes
	/// "App.csproj.bforgeref".
	/// </summary>
	public const string		ReflectorFileExtension = ".bforgeref";
	private bool			m_bLocalOverride;
	private string			m_sPathToProjectFile;
	private string			m_sUniqueName;
	private System.Guid		m_ProjectGUID;
	private uint			m_nProjectID;
	private string			m_sStepName;
	private uint			m_nStepID;
	private string			m_sRelativeReflectionPath;
	private	ManagementConsoleSettings m_ManagementConsoleSettings;

	#endregion

	#region Public Properties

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

    public System.Guid GUID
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
	/// Not serialized. LoadProjectFileData fills it from the side file.
	/// </summary>
	[XmlIgnore]
	public ReflectorFileData ReflectorFileData
	{
		get 
		{
			return m_ReflectorFileData;
		}
	}

	/// <summary>
	/// Set by the owning ManagementConsoleSettings. XmlIgnore keeps the parent-child cycle out of
	/// the XML.
	/// </summary>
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

	#endregion

	public ProjectReflectorSettings()
	{
		m_bLocalOverride = false;
		m_ReflectorFileData = null;
	}

	public bool IntegrityCheck(EnvDTE.Project project)
	{
		return true;
	}



	/// <summary>
	/// In command-line mode this only prints a message and never retries. In the IDE, OK on both
	/// the warning and the editor re-runs RunReflection, which repeats every check.
	/// </summary>
	private void PromptForCorrectingSettings(EnvDTE.Project project, string resourceTextTitle, string resourceTextMessage, bool bShowWorkspaceFirst, bool bCommandLineInvocation)
	{
		string message;
		if(bCommandLineInvocation)
		{
			message = Settings.ResourceManager.GetString("ReflectionProblemCommandLine");
			System.Console.Out.WriteLine(message);
		}
		else
		{
			string title = Settings.ResourceManager.GetString(resourceTextTitle);
			message = Settings.ResourceManager.GetString(resourceTextMessage);

			if(DialogResult.OK != MessageBox.Show(message, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
				return;				

			EditProjectReflectorSettingsForm editProjectReflectorSettingsForm = 
				new EditProjectReflectorSettingsForm(project, bShowWorkspaceFirst);
			DialogResult result = editProjectReflectorSettingsForm.ShowDialog();
			editProjectReflectorSettingsForm.Dispose();

			if(result != DialogResult.OK)		
				return;
	
			RunReflection(project, bCommandLineInvocation);
		}
		return;
	}

	/// <summary>
	/// The order is fixed: check the file set, check the checked files exist, resolve the server
	/// project and step, offer to save, zip, post, then show the build. Each failed check goes to
	/// the correction prompt and stops the run.
	/// </summary>
	public void RunReflection(EnvDTE.Project project, bool bCommandLineInvocation)
	{
		string projectPath = Path.GetDirectoryName(project.FileName);

		// We're going to do 2 integrity checks here:
		// - make sure that each file checked for at least reflection still exists
		// - make sure that all files at the project level still match our records

		// This data will be used when we check to see if 
		// any of the files have been modified since last sync'ing
		LoadProjectFileData(project);

		bool bProjectFilesModified = false;

		// Any current project item not recorded in DictionaryAllFiles counts as a change. Recorded
		// items that have since left the project are not caught here.
		foreach(string relativeDocumentPath in VisStudioUtils.GetProjectItemStrings(project))
		{
			if(!m_ReflectorFileData.DictionaryAllFiles.ContainsKey(relativeDocumentPath))
			{
				bProjectFilesModified = true;
				break;
			}
		}

		if(bProjectFilesModified)
		{
            PromptForCorrectingSettings(project, "RefFileProblemTitle", "RefFileAddedProblemText", true, bCommandLineInvocation);
			return;
		}
		
		foreach(string relativeDocumentPath in m_ReflectorFileData.DictionaryCheckedItems.Keys)
		{
			string path = Path.Combine(projectPath, relativeDocumentPath);
			string canonicalPath = Path.GetFullPath(path);
			if(!File.Exists(canonicalPath))
			{
				bProjectFilesModified = true;
				break;
			}
		}

		if(bProjectFilesModified)
		{
			PromptForCorrectingSettings(project, "RefFileProblemTitle", "RefFileProblemText", true, bCommandLineInvocation);
			return;
		}

		WelneNex.API.Project consoleProject = null;
		WelneNex.API.Step consoleStep = null;

		try
		{
			m_ManagementConsoleSettings.Connect();
			// Get our project and step objects
			foreach(WelneNex.API.Project proj in m_ManagementConsoleSettings.ManagementConsole.Projects)
			{
				// Library projects are skipped, and the match is by database ID only.
				if((proj.IsLibrary == false)
				&& (InternalAPIAccess.GetDatabaseID(proj) == m_nProjectID))
				{
					consoleProject = proj;
					break;
				}
			}
			if(consoleProject == null)
			{
				PromptForCorrectingSettings(project, "RefProjectProblemTitle", "RefProjectProblemText", false, bCommandLineInvocation);
				return;
			}

			foreach(WelneNex.API.Step step in consoleProject.Steps)
			{
				if(InternalAPIAccess.GetDatabaseID(step) == m_nStepID)
				{
					consoleStep = step;
					break;
				}
			}
			if(consoleStep == null)
			{
				PromptForCorrectingSettings(project, "RefStepProblemTitle", "RefStepProblemText", false, bCommandLineInvocation);
				return;
			}

		}
		catch (Exception ex)
		{
			// Any server error during lookup is reported to the user as a project problem.
			BFConnect.Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			PromptForCorrectingSettings(project, "RefProjectProblemTitle", "RefProjectProblemText", false, bCommandLineInvocation);
			return;
		}


		// Okay, now check to make sure all files are "up to date" w/r/t the filesystem

		// We have to save the soln so we can write to it

		// Determine the project directory
        string projectDirectory = Path.GetDirectoryName(project.FileName);
		bool bSolutionPathModified = false;

		// Relative paths below use projectDirectory as their base. Keys in
		// DictionaryCheckedItems are relative to that same directory (see the Path.Combine above),
		// so ContainsKey can match.
		Solution sln = project.DTE.Solution;
		// An unsaved solution matters only when its own file is one of the checked items.
		if(!sln.Saved)
		{
			string relativeSolutionPath = RelativePath.GetRelativePath(sln.FullName, projectDirectory);
			if(m_ReflectorFileData.DictionaryCheckedItems.ContainsKey(relativeSolutionPath))
			{
				bSolutionPathModified = true;
			}
		}

        // Determine docs
        ArrayList arrayListOpenDocuments = new ArrayList();
        //get the doc
        foreach (Document document in project.DTE.Documents)
        {
            if (!document.Saved)
            {
                string relativeDocumentPath = RelativePath.GetRelativePath(document.FullName, projectDirectory);
                if (m_ReflectorFileData.DictionaryCheckedItems.ContainsKey(relativeDocumentPath))
                {
                    // Add it in a format that allows save later
                    arrayListOpenDocuments.Add(document);
                }
            }
        }

        // Determine projects
	    ArrayList arrayListProjects = new ArrayList();
		ArrayList arrayListCPPProjects = new ArrayList();

		foreach(EnvDTE.Project nestedProject in sln.Projects)
		{
			// Projects of this Kind are skipped entirely.
			if(nestedProject.Kind != VisStudioUtils.MiscItemsKind)
			{
				string relativeProjectPath = RelativePath.GetRelativePath(nestedProject.FileName, projectDirectory);

				if(m_ReflectorFileData.DictionaryCheckedItems.ContainsKey(relativeProjectPath))
				{
					switch(nestedProject.Kind)
					{
						// C++
						case VisStudioUtils.CPP_ProjectKind :

							// C++ projects report unsaved state through VCProject.IsDirty and are
							// saved through VCProject.Save, not through the EnvDTE Saved flag.
							VCProject objectVCProject = nestedProject.Object as VCProject;
							if(objectVCProject == null)
								break;
							if(!objectVCProject.IsDirty)
								break;

							arrayListCPPProjects.Add(objectVCProject);
							break;

						// VB and C#
						case VisStudioUtils.VB_ProjectKind :
						case VisStudioUtils.CSharp_ProjectKind :
							if(!nestedProject.Saved)
							{
								// Add it in a format that allows save later
								arrayListProjects.Add(nestedProject);
							}
							break;
					}
				}
			}
		}

		// Check to see if we have any open projects
        if (arrayListOpenDocuments.Count > 0 || arrayListProjects.Count > 0 || arrayListCPPProjects.Count > 0)
        {
			string dialogTitle = Settings.ResourceManager.GetString("UnsavedFilesTitle");
			string dialogText = Settings.ResourceManager.GetString("UnsavedFilesText");

            DialogResult result = MessageBox.Show(dialogText, 
				dialogTitle,
				MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information);

            // Cancel aborts before anything is zipped. No continues and zips the on-disk contents
            // without saving.
            if (result == DialogResult.Cancel)
                return;

			if(result == DialogResult.Yes)
			{
				foreach (Document document in arrayListOpenDocuments)
				{
					document.Save("");
				}

				foreach(EnvDTE.Project proj in arrayListProjects)
				{
					proj.Save("");
				}

				foreach(VCProject proj in arrayListCPPProjects)
				{
					proj.Save();
				}

				if(bSolutionPathModified)
				{
					sln.SaveAs(sln.FileName);
				}
			}
        }

		// Create a Zip file liked by the resolved project files contents
		string tempPath = Path.GetTempFileName();
		java.util.zip.ZipOutputStream zipStream = null;
		java.io.FileInputStream inFile;
		java.util.zip.ZipEntry zipEntry;
		int bytesRead;
		// J# streams take sbyte buffers, and each read copies at most 1024 bytes.
		sbyte[] buf = new sbyte[1024];

		// The empty temp file from GetTempFileName is overwritten as the zip archive.
		zipStream = new java.util.zip.ZipOutputStream (new java.io.FileOutputStream (tempPath));

		// Deflate level on the 0 to 9 scale, trading speed against size.
		zipStream.setLevel(6); // tune this variable

		foreach(string relativeDocumentPath in m_ReflectorFileData.DictionaryCheckedItems.Keys)
		{
			// Build a canonical path here we can use to talk to the filesystem
			string path = Path.Combine(projectPath, relativeDocumentPath);
            string canonicalPath = Path.GetFullPath(path);

			inFile = new java.io.FileInputStream(canonicalPath);
			// Zip entry names use forward slashes, so "src\a.cs" is stored as "src/a.cs".
			zipEntry = new java.util.zip.ZipEntry(relativeDocumentPath.Replace("\\","/"));

			// Add the file
			zipStream.putNextEntry (zipEntry);
			bytesRead = 0;
			// read each batch of bytes, saving each batch in the Zip file
			while ((bytesRead = inFile.read(buf)) > 0)
			{
				zipStream.write (buf, 0, bytesRead);
			}
			// ready for a new input file and new entry; close the current file
			zipStream.closeEntry();
			inFile.close();
		}

		zipStream.close();

		StringBuilder strbuildEnvironment = new StringBuilder();
		foreach(DictionaryEntry entry in m_ReflectorFileData.DictionaryEnvironment)
		{
			// One line per variable, for example key PATH with value C:\x gives "S:PATH:C:\x\n".
			strbuildEnvironment.AppendFormat("S:{0}:{1}\n", entry.Key, entry.Value);
		}

		string[] reflectFiles = {tempPath};


		// Now pass the zip file, the step, project, and mgmt console to the web service
		// which will save these env variables tojust to a file folder and pass the number
		// to the C#/web API (AuthenticatedPost is slightly cumbersome)
		Build objBuild = InternalAPIAccess.PostReflection(m_ManagementConsoleSettings.ManagementConsole, 
																		 consoleProject, 
																		 consoleStep, 
																		 m_sRelativeReflectionPath, 
																		 reflectFiles, 
																		 strbuildEnvironment.ToString());

		// Deleted only after PostReflection has returned.
		File.Delete(tempPath);

		if(objBuild == null)
		{
			// This build does not support reflection
			string message = string.Format(Settings.ResourceManager.GetString("ReflectionNotSupported"), m_ManagementConsoleSettings.Name);
			MessageBox.Show(message, "", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Warning);
			return;
		}

             
		// If the build info view is open, the project is reloaded there. Otherwise the build log
		// shows the new build directly. If neither view exists, nothing is shown.
		if(BFConnect.StaticConnect.BuildInfo == null)
		{
			if(BFConnect.StaticConnect.BuildLog == null)
				return;

			BFConnect.StaticConnect.BuildLog.LoadBuildData(objBuild);
		}
		else
		{
			BFConnect.StaticConnect.BuildInfo.LoadProjectInfo(consoleProject, true);
		}
	}	

}
}
