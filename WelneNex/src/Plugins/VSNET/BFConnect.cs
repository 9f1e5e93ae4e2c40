using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Text.RegularExpressions;

using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Resources;
using System.Windows.Forms;

using Extensibility;
using EnvDTE;
using EnvDTE80;

using WelneNex.Utils;
using System.Collections.Specialized;


namespace WelneNex.Plugins.VSNET
{
	/// <summary>The object for implementing an Add-in.</summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("712618E5-4601-47DD-BCB3-30D0F4FE0BAF"), ProgId("WelneNex.Plugins.VSNET.BFConnect")]
	public partial class BFConnect : IDTExtensibility2, IDTCommandTarget
	{
		/// <summary>
		/// Commands registered by an earlier build under this older name are removed as well, so
		/// they never linger beside the current ones.
		/// </summary>
		private const string PLUGIN_NAME = "WelneNex.Plugins.VSNET.BFConnect";
		private const string OLD_PLUGIN_NAME = "WelneNex.Plugins.VSNET.Connect";

		private const string SET_REFLECTION_COMMAND = "SetReflection";
		/// <summary>
		/// The host asks QueryStatus and Exec using the full name, add-in ProgId plus command, so
		/// comparisons must use these full forms and not the short names.
		/// </summary>
		private const string SET_REFLECTION_COMMAND_FULLNAME = PLUGIN_NAME + "." + SET_REFLECTION_COMMAND;

		private const string RUN_SELECTED_REFLECTION_COMMAND = "RunSelectedReflection";
		private const string RUN_SELECTED_REFLECTION_COMMAND_FULLNAME = PLUGIN_NAME + "." + RUN_SELECTED_REFLECTION_COMMAND;

		private const string RUN_REFLECTION_COMMAND = "RunReflection";
		private const string RUN_REFLECTION_COMMAND_FULLNAME = PLUGIN_NAME + "." + RUN_REFLECTION_COMMAND;

		private const string SHOW_WINDOWS_COMMAND = "ShowWelneNexWindows";
		private const string SHOW_WINDOWS_COMMAND_FULLNAME = PLUGIN_NAME + "." + SHOW_WINDOWS_COMMAND;


		/// <summary>
		/// The last constructed instance; it is overwritten each time a BFConnect is created.
		/// </summary>
		private static BFConnect s_ConnectInstance;

		private static DTE2 m_applicationObject;
		private static EnvDTE.AddIn m_addInInstance;

		// if the UI elements have been loaded
		private bool m_bUILoaded;

		// if the UI is carrying out a command line request
		private bool m_bCommandLineInvocation;

		// for VS specific event handling
		private ProjectEventSink m_projectEventSink;

		// stores host (Visual Studio) specific objects needed to manage the hosted control
		private EnvDTE.Window m_consoleExplorerToolWin;
		// our console explorer window
		private ConsoleExplorer m_ConsoleExplorer;
		// if the console explorer has been hosted
		private bool m_bConsoleExplorerHosted; 

		// stores host (Visual Studio) specific objects needed to manage the hosted control
		private EnvDTE.Window m_buildInfoToolWin;
		// our build info window
		private BuildInfo m_BuildInfo;
		// if the build info window has been hosted
		private bool m_bBuildInfoHosted;

		// stores host (Visual Studio) specific objects needed to manage the hosted control
		private EnvDTE.Window m_buildLogToolWin;
		// our build log window
		private BuildLog m_BuildLog;
		// if the build log window has been hosted
		private bool m_bBuildLogHosted;

		// there can only be one Connect
		// in the plugin domain, but this
		// is safer if multiple AppDomain 
		// scenarios occur
		private Assembly m_CurrentAssembly;







		/// <summary>
		/// Warning is passed for both severity levels, so the Debug add-in listing in OnConnection
		/// is written only if the logger's threshold is lowered elsewhere.
		/// </summary>
		private static GenericLogger InitializeLogger()
		{
			GenericLogger logger = new GenericLogger();

			logger.Initialize(GenericLogger.LogSeverity.Warning, GenericLogger.LogSeverity.Warning,null,null, Assembly.GetExecutingAssembly());

			return logger;
		}

		/// <summary>
		/// Each window is shown or hidden to match the stored settings; the tool windows must
		/// already exist, because the Show methods dereference them without a null check.
		/// </summary>
		internal void ShowWelneNexWindows()
		{
			// since there will not be UI elements to manipulate
			// at the command line just return
			if (this.m_bCommandLineInvocation == true)
				return;

			// create the Visual Studio windows if needed
			ShowBuildLogWindow(Settings.StaticSettings.ShowBuildLogWindow);
			ShowBuildInfoWindow(Settings.StaticSettings.ShowBuildInfoWindow);
			ShowConsoleExplorerWindow(Settings.StaticSettings.ShowConsoleExplorerWindow);
		}

		/// <summary>Implements the constructor for the Add-in object. Place your initialization code within this method.</summary>
		public BFConnect()
		{
			// Settings may already exist if another instance has started up first; they are
			// initialized only once.
			if (Settings.StaticSettings == null)
				Settings.InitializeSettings();

			Settings.StaticSettings.GenericLogger = s_Logger;

			m_bUILoaded = false;
			m_bConsoleExplorerHosted = false;
			m_bBuildLogHosted = false;
			m_bBuildInfoHosted = false;

			m_CurrentAssembly = Assembly.GetExecutingAssembly();

			s_ConnectInstance = this;
		}

		/// <summary>
		/// Deletes every command whose name starts with either plugin prefix, including ones from
		/// the old name. It runs on connect and on disconnect, so the commands are re-added on each
		/// load.
		/// </summary>
		private void CleanupCommands()
		{
			if (this.m_bCommandLineInvocation == true)
				return;

			Commands commands = m_applicationObject.Commands;
			Command theCommand;

			IEnumerator cEnumerator = commands.GetEnumerator();

			while (cEnumerator.MoveNext())
			{
				theCommand = (Command)cEnumerator.Current;
				if (theCommand.Name != null)
				{
					// Commands under the old prefix are deleted too; neither prefix starts with the
					// other, so both are checked.
					if (theCommand.Name.StartsWith(PLUGIN_NAME) ||
						theCommand.Name.StartsWith(OLD_PLUGIN_NAME))
						theCommand.Delete();
				}
			}
		}

		/// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being loaded.</summary>
		/// <param term='application'>Root object of the host application.</param>
		/// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
		/// <param term='addInInst'>Object representing this Add-in.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			try
			{
				// This flag must be set before anything else, because every UI helper, and
				// CleanupCommands itself, checks it and returns early.
				if (connectMode == ext_ConnectMode.ext_cm_CommandLine)
					m_bCommandLineInvocation = true;

				m_applicationObject = (DTE2)application;
				m_addInInstance = (EnvDTE.AddIn)addInInst;

				foreach (EnvDTE.AddIn addIn in m_applicationObject.AddIns)
					Logger.WriteString(GenericLogger.LogSeverity.Debug, "Add-in: {0}", addIn.Name);
				

				// During UI setup the method stops before cleanup, menu creation and command
				// registration.
				if (connectMode == ext_ConnectMode.ext_cm_UISetup)
					return;
				
				// Cleanup runs before RunReflection is added, so the add below does not meet a
				// command of the same name left by an earlier load.
				CleanupCommands();

				// At startup the host fires OnStartupComplete itself; in any other mode it is
				// called here so the menus are still built.
				if (connectMode != ext_ConnectMode.ext_cm_Startup)
				{
					// at startup OnStartupComplete is fired by the host,
					// otherwise it has to be run here
					Array startupCustom = new Array[0];
					OnStartupComplete(ref startupCustom);
				}

                // 101 is passed as the bitmap index for the command.
                int index = 101;
                object[] commandMetaData = new object[0];
                string runReflectorMenuText = Settings.ResourceManager.GetString("RunReflectorMenuText");
                string runReflectorMenuToolTipText = Settings.ResourceManager.GetString("RunReflectorMenuToolTipText");

                // RunReflection is registered here even at the command line, because it is the one
                // command that works without the UI.
                m_applicationObject.Commands.AddNamedCommand(
				    m_addInInstance, RUN_REFLECTION_COMMAND,
					runReflectorMenuText, runReflectorMenuToolTipText,
					false, index, ref commandMetaData, 
					(int)vsCommandStatus.vsCommandStatusEnabled |
					(int)vsCommandStatus.vsCommandStatusSupported);


			}
			catch(Exception err)
			{
				Logger.WriteString(GenericLogger.LogSeverity.Error,"{0}\r\n{1}",err.Message,err.StackTrace);
			}
		}

		private void CreateBuildInfoWindow()
		{
			if (this.m_bCommandLineInvocation == true)
				return;

			// CreateToolWindow2 expects the class id in braces, for example "{xxxxxxxx-...}".
			string clsId = "{" + typeof(BuildInfo).GUID.ToString() + "}";
			string caption = "Build Info";
			Windows2 toolWins;
			object programmableObject = null;

			toolWins = (Windows2)m_applicationObject.Windows;
			m_buildInfoToolWin = toolWins.CreateToolWindow2(m_addInInstance, 
				m_CurrentAssembly.Location, 
				"WelneNex.Plugins.VSNET.BuildInfo", 
				caption, 
				clsId, 
				ref programmableObject);

			m_buildInfoToolWin.SetTabPicture(Resource.information.GetHbitmap());

			// The hosted control instance comes back through the window's Object property and is
			// kept so the Show methods can reach it.
			m_BuildInfo = (BuildInfo )m_buildInfoToolWin.Object;
		}

		private void CreateBuildLogWindow()
		{
			if (this.m_bCommandLineInvocation == true)
				return;

			string clsId = "{" + typeof(BuildLog).GUID.ToString() + "}";
			string caption = "Build Log";
			Windows2 toolWins;
			object programmableObject = null;

			toolWins = (Windows2)m_applicationObject.Windows;
			m_buildLogToolWin = toolWins.CreateToolWindow2(m_addInInstance, 
				m_CurrentAssembly.Location, 
				"WelneNex.Plugins.VSNET.BuildLog", 
				caption, 
				clsId, 
				ref programmableObject);

			m_buildLogToolWin.SetTabPicture(Resource.build_log_view.GetHbitmap());

			m_BuildLog = (BuildLog)m_buildLogToolWin.Object;
		}

		private void CreateConsoleExplorerWindow()
		{
			if (this.m_bCommandLineInvocation == true)
				return;

			string clsId = "{" + typeof(ConsoleExplorer).GUID.ToString() + "}";
			string caption = "Console Explorer";
			Windows2 toolWins;
			object programmableObject = null;

			toolWins = (Windows2)m_applicationObject.Windows;
			m_consoleExplorerToolWin = toolWins.CreateToolWindow2(m_addInInstance, 
				m_CurrentAssembly.Location, 
				"WelneNex.Plugins.VSNET.ConsoleExplorer", 
				caption,
				clsId, ref programmableObject);

			m_consoleExplorerToolWin.SetTabPicture(Resource.console_view.GetHbitmap());

			m_ConsoleExplorer = (ConsoleExplorer)m_consoleExplorerToolWin.Object;
		}

		// if the visibility of the console explorer needs to be
		// updated
		private void ShowConsoleExplorerWindow(bool showWindow)
		{
			// since there will not be UI elements to manipulate
			// at the command line just return
			if (this.m_bCommandLineInvocation == true)
				return;

			// The window's visibility is brought in line with the request; later steps run only
			// when showing.
			if ( m_consoleExplorerToolWin.Visible != showWindow )
				m_consoleExplorerToolWin.Visible = showWindow;

			if (showWindow == false)
				return;

			// Setup below runs once per window; afterwards showing only toggles visibility.
			if (m_bConsoleExplorerHosted == true)
				return;

			m_consoleExplorerToolWin.Caption = m_ConsoleExplorer.AccessibleName;
			
			// check for connections: 
			// this occurs when reloading the add-in after configuration
			// or rebuilding the add-in host
			m_ConsoleExplorer.LoadProjectInfo();

			// keep track of if we have already been hosted or not
			// hosting multiple copies of the same control seems
			// to generate odd build errors even when automatic
			// build of plugins is turned of
			m_bConsoleExplorerHosted = true;
			 
			// ensure that the console explorer is visible
			m_consoleExplorerToolWin.Visible = true;
		}

		// if the visibility of the build info needs to be
		// updated
		private void ShowBuildInfoWindow(bool showWindow)
		{
			// since there will not be UI elements to manipulate
			// at the command line just return
			if (this.m_bCommandLineInvocation == true)
				return;

			if ( m_buildInfoToolWin.Visible != showWindow )
				m_buildInfoToolWin.Visible = showWindow;

			if (showWindow == false)
				return;

			if (m_bBuildInfoHosted == true)
				return;

			m_buildInfoToolWin.Caption = m_BuildInfo.AccessibleName;

			// keep track of if we have already been hosted or not
			// hosting multiple copies of the same control seems
			// to generate odd build errors even when automatic
			// build of plugins is turned of
			m_bBuildInfoHosted = true;

			// ensure that the build info window is visible
			m_buildInfoToolWin.Visible = true;
		}

		/// <summary>
		/// Opens the host's F1 help on the given keyword; it depends on ApplicationObject being set
		/// by OnConnection.
		/// </summary>
		internal static void ShowHelp(string helpKeyword)
		{
			m_applicationObject.ExecuteCommand("Help.F1Help", helpKeyword);
		}

		// if the visibility of the build log needs to be
		// updated
		private void ShowBuildLogWindow(bool showWindow)
		{
			// since there will not be UI elements to manipulate
			// at the command line just return
			if (this.m_bCommandLineInvocation == true)
				return;

			if ( m_buildLogToolWin.Visible != showWindow )
				m_buildLogToolWin.Visible = showWindow;

			if (showWindow == false)
				return;

			if (m_bBuildLogHosted == true)
				return;

			m_buildLogToolWin.Caption = m_BuildLog.AccessibleName;

			// keep track of if we have already been hosted or not
			// hosting multiple copies of the same control seems
			// to generate odd build errors even when automatic
			// build of plugins is turned of
			m_bBuildLogHosted = true;
			 
			// ensure that the build log window is visible
			m_buildLogToolWin.Visible = true;
		}

		/// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
		/// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
			try
			{
				// since there will not be host specific objects at the command
				// line just return once the connection is closed
				if (this.m_bCommandLineInvocation == true)
					return;

				// Removes this add-in's commands so an unload leaves none behind, since
				// OnConnection adds them again on the next load.
				CleanupCommands();

			}
			catch (Exception err)
			{
				Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}",err.Message,err.StackTrace);
			}

		}

		/// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification when the collection of Add-ins has changed.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnAddInsUpdate(ref Array custom)
		{
		}

		/// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref Array custom)
		{
			try
			{
				// since there will not be host specific objects at the command
				// line just return since there is nothing to create at this point
				if (this.m_bCommandLineInvocation == true)
					return;

				CreateWelneNexMenus();
			}
			catch (Exception err)
			{
				Logger.WriteString(GenericLogger.LogSeverity.Error,"{0}\r\n{1}",err.Message,err.StackTrace);
			}
		}

		/// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref Array custom)
		{
			try
			{
				// since there will not be host specific objects at the command
				// line just return since there is nothing to be destroyed at this point
				if (this.m_bCommandLineInvocation == true)
					return;

				// have to close the tool window(s) 
				// otherwise Visual Studio will leak memory
				this.m_consoleExplorerToolWin.Close(  vsSaveChanges.vsSaveChangesYes);
				this.m_buildInfoToolWin.Close(  vsSaveChanges.vsSaveChangesYes);
				this.m_buildLogToolWin.Close(  vsSaveChanges.vsSaveChangesYes);
			}
			catch (Exception err)
			{
				Logger.WriteString(GenericLogger.LogSeverity.Error,"{0}\r\n{1}",err.Message,err.StackTrace);
			}
		}


		/// <summary>Implements the Exec method of the IDTCommandTarget interface. This is called when the command is invoked.</summary>
		/// <param term='commandName'>The name of the command to execute.</param>
		/// <param term='executeOption'>Describes how the command should be run.</param>
		/// <param term='varIn'>Parameters passed from the caller to the command handler.</param>
		/// <param term='varOut'>Parameters passed from the command handler to the caller.</param>
		/// <param term='handled'>Informs the caller if the command was handled or not.</param>
		/// <seealso class='Exec' />
		public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
		{
			try
			{
				// The flag stays false for unknown commands or options, so the host can route them
				// elsewhere.
				handled = false;

				// Every command sends its help request to the same keyword.
				if (executeOption == vsCommandExecOption.vsCommandExecOptionShowHelp)
				{
					if (commandName == SHOW_WINDOWS_COMMAND_FULLNAME)
					{
						handled = true;
						ShowHelp("WelneNex_WelneNexAutomation");
						return;
					}
					if (commandName == SET_REFLECTION_COMMAND_FULLNAME)
					{
						handled = true;
						ShowHelp("WelneNex_WelneNexAutomation");
						return;
					}

					if(commandName == RUN_SELECTED_REFLECTION_COMMAND_FULLNAME)
					{
						handled = true;
						ShowHelp("WelneNex_WelneNexAutomation");
						return;
					}

					if(commandName == RUN_REFLECTION_COMMAND_FULLNAME)
					{
						handled = true;
						ShowHelp("WelneNex_WelneNexAutomation");
						return;
					}
				}
					if(executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
				{
					if(commandName == SHOW_WINDOWS_COMMAND_FULLNAME)
					{
						
						handled = true;

						if (this.m_bCommandLineInvocation == true)
						{
							System.Console.Out.WriteLine("{0} can not be run from the command line.",
								SHOW_WINDOWS_COMMAND_FULLNAME);
							Logger.WriteString(GenericLogger.LogSeverity.Error, "{0} can not be run from the command line.", SHOW_WINDOWS_COMMAND_FULLNAME);
							return;
						}

						// The settings are written before ShowWelneNexWindows, which reads them to
						// decide which windows to show.
						Settings.StaticSettings.ShowBuildLogWindow = true;
						Settings.StaticSettings.ShowBuildInfoWindow = true;
						Settings.StaticSettings.ShowConsoleExplorerWindow = true;

						ShowWelneNexWindows();

						return;
					}
					if(commandName == SET_REFLECTION_COMMAND_FULLNAME)
					{
						handled = true;

						if (this.m_bCommandLineInvocation == true)
						{
							System.Console.Out.WriteLine("{0} can not be run from the command line.",
								SET_REFLECTION_COMMAND_FULLNAME);
							// Exit ends the process here, so the log call and return below are
							// never reached.
							System.Environment.Exit(1);
							Logger.WriteString(GenericLogger.LogSeverity.Error, "{0} can not be run from the command line.", SET_REFLECTION_COMMAND_FULLNAME);
							return;
						}

						// display the add console message box if there are no consoles available
						if (Settings.StaticSettings.ManagementConsoleList.Length == 0)
						{
							string title = Settings.ResourceManager.GetString("AddConsoleTitle");
							string message = Settings.ResourceManager.GetString("AddConsoleText");

							if (MessageBox.Show(message, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
							{
								return;
							}
							else
							{
								// The console explorer must be shown so that it is created and
								// hosted before AddNewConsole is called on it.
								ShowConsoleExplorerWindow(true);

								if (!m_ConsoleExplorer.AddNewConsole())
								       return;
							}

						}

						Project activeProject = null;

						// When arguments are given they are only echoed, and activeProject stays
						// null, so the command then stops at the null check below.
						if (varIn == null)
						{
							activeProject = VisStudioUtils.GetSelectedProject(m_applicationObject,true);
						}
						else
						{
							StringCollection commandArgs = GetCommandArguments(varIn.ToString());
		
							Window cmdWin = m_applicationObject.Windows.Item(EnvDTE.Constants.vsWindowKindCommandWindow);
							CommandWindow cmdWindow = (CommandWindow)cmdWin.Object;
		
							foreach (string arg in commandArgs)
							{
								string argMessage = string.Format("{0} Argument: {1}\r\n", SET_REFLECTION_COMMAND_FULLNAME, arg);
		
								if (this.m_bCommandLineInvocation == true)
									System.Console.Out.WriteLine(argMessage);
								else
									cmdWindow.OutputString(argMessage);
							}
						}

						if (activeProject == null)
						{
							Logger.WriteString(GenericLogger.LogSeverity.Error,"Unable to get the current project");
							return;
						}

						// show the settings form so the user can view/edit the settings
						EditProjectReflectorSettingsForm editReflectorForm
							= new EditProjectReflectorSettingsForm(activeProject,false);
		
						// The form is modal; Dispose after ShowDialog releases it because a dialog
						// closed from ShowDialog is not disposed on its own.
						editReflectorForm.ShowDialog();
						editReflectorForm.Dispose();
						return;
					}
					if(commandName == RUN_REFLECTION_COMMAND_FULLNAME)
					{
						handled = true;

						if (varIn == null)
						{
							System.Console.Out.WriteLine("{0} must be provided with a project argument.",
								RUN_REFLECTION_COMMAND_FULLNAME);
							Logger.WriteString(GenericLogger.LogSeverity.Error,"{0} invoked without varIn. Must be provided with a project argument.",
								RUN_REFLECTION_COMMAND_FULLNAME);
							return;
						}

						StringCollection commandArgs = GetCommandArguments(varIn.ToString());
		
						// Fetched before the argument checks so each error can go to the command
						// window when not at the command line.
						Window cmdWin = m_applicationObject.Windows.Item(EnvDTE.Constants.vsWindowKindCommandWindow);
						CommandWindow cmdWindow = (CommandWindow)cmdWin.Object;

						if (commandArgs.Count == 0)
						{
							string argMessage = string.Format("{0} must be provided with a project argument.",
								RUN_REFLECTION_COMMAND_FULLNAME);

							if (this.m_bCommandLineInvocation == true)
								System.Console.Out.WriteLine(argMessage);
							else
								cmdWindow.OutputString(argMessage);

							return;
						}
						// At the command line no solution is loaded yet, so both project and
						// solution must be given, as in: MyProj "C:\src\App.sln".
						if (this.m_bCommandLineInvocation == true)
						{
							if (commandArgs.Count < 2)
							{
								string argMessage = string.Format("{0} must be provided with a project and solution argument.",
									RUN_REFLECTION_COMMAND_FULLNAME);

								System.Console.Out.WriteLine(argMessage);
								return;
							}
						}

						string projectName = commandArgs[0];
						string solutionFile = null;

						Solution solution = m_applicationObject.Solution;

						// at the command line we need to check for the solution to open
						if (commandArgs.Count > 1)
						{
							solutionFile = commandArgs[1];

							if (!File.Exists(solutionFile))
							{
								string argMessage = string.Format("{0} wasn't found!",
									solutionFile);

								if (this.m_bCommandLineInvocation == true)
									System.Console.Out.WriteLine(argMessage);
								else
									cmdWindow.OutputString(argMessage);


								return;
							}

							// check to see if we need to open the solution
							if (solutionFile != solution.FileName)
							{
								solution.Open(solutionFile);
							}
						}

						// check for a LIVE solution
						if (solution.FileName == string.Empty)
						{
							string error = string.Format("A valid solution must be  loaded or specified!");
		
							if (m_bCommandLineInvocation == true)
								System.Console.Out.WriteLine(error);
							else
								cmdWindow.OutputString(error);

							return;
						}

						// grab the solution file name to output in case of error
						solutionFile = solution.FileName;

						// try to find the project
						Project project = null;

						// Only top-level projects are searched, and names are matched exactly and
						// case-sensitively; the first match wins.
						foreach (Project p in solution.Projects)
						{
							if (p.Name == projectName)
							{
								project = p;
								break;
							}
						}

						// check to see if the project still exists
						if (project == null)
						{
							string error = string.Format("{0} not found in {1}!", projectName,solutionFile);
		
							if (m_bCommandLineInvocation == true)
								System.Console.Out.WriteLine(error);
							else
								cmdWindow.OutputString(error);

							return;
						}

						ProjectReflectorSettings projectSettings = ProjectReflectorSettings.GetReflectorSettings(project);
		
						if (projectSettings == null)
						{
							string error = string.Format("No reflector settings for: {0}", project.Name);
		
							if (m_bCommandLineInvocation == true)
								System.Console.Out.WriteLine(error);
							else
								cmdWindow.OutputString(error);
							return;
						}
						
						if (projectSettings.ReflectorFileData.Active == false)
						{
							string reason;

							reason = string.Format("Reflector settings aren't active for: {0}", project.Name);

							if (m_bCommandLineInvocation == true)
								System.Console.Out.WriteLine(reason);
							else
								cmdWindow.OutputString(reason);
							return;
						}

						// The mode flag is passed on so the reflection run knows whether it may
						// use the UI.
						projectSettings.RunReflection(project,m_bCommandLineInvocation); 
		
						return;
					}
					if(commandName == RUN_SELECTED_REFLECTION_COMMAND_FULLNAME)
					{
						handled = true;

						if (this.m_bCommandLineInvocation == true)
						{
							System.Console.Out.WriteLine("{0} can not be run from the command line.",
								RUN_SELECTED_REFLECTION_COMMAND_FULLNAME);
							// Exit ends the process, so the log call and return below are never
							// reached.
							System.Environment.Exit(1);
							Logger.WriteString(GenericLogger.LogSeverity.Error,"{0} can not be run from the command line.", RUN_SELECTED_REFLECTION_COMMAND_FULLNAME);
							return;
						}

						// check to see if it should be enabled/disabled
						// is the command/bar button is recreated?
						Project activeProject = VisStudioUtils.GetSelectedProject(m_applicationObject,true);

						if (activeProject == null)
						{
							Logger.WriteString(GenericLogger.LogSeverity.Error,"Unable to get the current project");
							return;
						}

						ProjectReflectorSettings projectSettings = ProjectReflectorSettings.GetReflectorSettings(activeProject);

						if (projectSettings == null)
						{
							Logger.WriteString(GenericLogger.LogSeverity.Error,"No reflector settings for: {0}", activeProject.Name);
							return;
						}
						
						if (projectSettings.ReflectorFileData.Active == false)
						{
							Logger.WriteString(GenericLogger.LogSeverity.Error,"Reflector settings aren't active for: {0}", activeProject.Name);
							return;
						}

						projectSettings.RunReflection(activeProject,m_bCommandLineInvocation); 
						return;
					}
				}
			}
			catch(Exception err)
			{
				Logger.WriteString(GenericLogger.LogSeverity.Error,"{0}\r\n{1}",err.Message,err.StackTrace);
			}
		}

	}
}
