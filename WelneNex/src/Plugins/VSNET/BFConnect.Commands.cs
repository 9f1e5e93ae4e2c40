/*
 * Registers the add-in's commands and tool windows in the IDE, answers the IDE's status queries
 * for those commands, and splits command argument strings into tokens. CreateWelneNexMenus does
 * nothing for a command-line invocation. Otherwise it attaches a project event sink, adds three
 * named commands to the Project bar and the View > Other Windows menu, creates and shows the tool
 * windows, and then sets m_bUILoaded. QueryStatus reads m_bCommandLineInvocation and m_bUILoaded
 * to choose each command's status. For the run-selected command it also checks the selected
 * project's reflector settings.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Extensibility;
using EnvDTE;
using Microsoft.VisualStudio.CommandBars;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Threading;
using System.Diagnostics;

using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
	/// <summary>The object for implementing an Add-in.</summary>
	/// <seealso class='IDTExtensibility2' />
	public partial class BFConnect : IDTExtensibility2, IDTCommandTarget
	{


        private string              m_sSatelliteDLLPath;		
    
        #region Shim Control members

        private readonly static int s_nIconHostedWindowConsoleViewID = 105;
        
        private readonly static int s_nIconHostedWindowBuildInformationViewID = 106;

        private readonly static int s_nIconHostedWindowBuildLogViewID = 107;

        #endregion



        /// <summary>
        /// Returns the static application object, so every caller sees the same IDE instance
        /// however it reaches this class.
        /// </summary>
        internal static EnvDTE80.DTE2 ApplicationObject
		{
			get
			{
				return m_applicationObject;
			}
		}

		/// <summary>
		/// Gives code without a reference to the add-in a way to reach it through the static
		/// s_ConnectInstance field.
		/// </summary>
		internal static BFConnect StaticConnect
		{
			get
			{
				return s_ConnectInstance;
			}
		}

		internal static WelneNex.Utils.GenericLogger Logger
		{
			get
			{
				return s_Logger;
			}
		}

        /// <summary>
        /// These three properties return the stored window objects as they are, with no creation or
        /// null check.
        /// </summary>
        internal BuildLog BuildLog
        {
            get
            {
                return m_BuildLog;
            }
        }

        internal BuildInfo BuildInfo
        {
            get
            {
                return m_BuildInfo;
            }
        }

        internal ConsoleExplorer ConsoleExplorer
        {
            get
            {
                return m_ConsoleExplorer;
            }
        }

		/// <summary>
		/// Static initializer, so InitializeLogger has run before the Logger property or any other
		/// static member is first used.
		/// </summary>
		private static readonly WelneNex.Utils.GenericLogger s_Logger = InitializeLogger();




        #region Constructor
		#endregion


        #region CreateWelneNexMenus
        /// <summary>
        /// Every failure is logged and swallowed. An exception before the end leaves m_bUILoaded
        /// false and the status bar animation running.
        /// </summary>
        protected void CreateWelneNexMenus()
		{

			try
			{
				// A command-line run has no UI, so no sink, command or window is created.
				if(m_bCommandLineInvocation == true)
					return;

                m_projectEventSink = new ProjectEventSink(m_applicationObject); 

                //Show animation and set the status bar
                m_applicationObject.StatusBar.Animate(true, vsStatusAnimation.vsStatusAnimationSync);
                // Loading text shown while the commands are added; it is cleared once they are in
                // place.
                m_applicationObject.StatusBar.Text = Settings.ResourceManager.GetString("StatusBarLoadingAddinText");					
				
				// The same bitmap index is passed to all three AddNamedCommand calls.
				int nBitmapOnOffset = 104;
				// Empty context GUID array, passed by ref as AddNamedCommand requires.
				object[] aContextGUIDS = new object[] { };


				////Creates a command for our own
				////Add-in menu on the menu bar for the Visual Studio .NET IDE
				////See help for more info.
                {
                    string commandName = Settings.ResourceManager.GetString("RunReflectorMenuText");
                    string toolTipText = Settings.ResourceManager.GetString("RunReflectorMenuToolTipText");

                    // Each command has its own try, so a failure adding one is logged and the
                    // remaining commands and windows are still set up.
                    try
                    {
                        // Supported and Enabled are separate flag bits, so adding them gives the
                        // same value as combining them with OR.
                        Command runSelectedReflectionCommand = m_applicationObject.Commands.AddNamedCommand(m_addInInstance, RUN_SELECTED_REFLECTION_COMMAND, commandName, toolTipText,
                                                                                                false, nBitmapOnOffset,
                                                                                                ref aContextGUIDS, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled);

                        // Position 1 puts the control first on the Project command bar.
                        runSelectedReflectionCommand.AddControl(((CommandBars)m_applicationObject.CommandBars)["Project"], 1);
                        
                    }
                    catch(System.Exception e)
                    {
					    Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
                    }
                }

                {
                    string commandName = Settings.ResourceManager.GetString("ProjectContextMenuText");
                    string toolTipText = Settings.ResourceManager.GetString("ProjectContextMenuToolTipText");

                    try
                    {
                        Command setReflectionCommand = m_applicationObject.Commands.AddNamedCommand(m_addInInstance, SET_REFLECTION_COMMAND, commandName, toolTipText,
                                                                                                false, nBitmapOnOffset,
                                                                                                ref aContextGUIDS, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled);

                        CommandBarControl setReflectionControl = (CommandBarControl)setReflectionCommand.AddControl(((CommandBars)m_applicationObject.CommandBars)["Project"], 1);
                        // Adds a separator before this control. This command is also inserted at
                        // position 1, so it ends up above the run command added just before it.
                        setReflectionControl.BeginGroup = true;
                        
                    }
                    catch(System.Exception e)
                    {
					    Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
                    }
                }

                // The tool windows must be created before ShowWelneNexWindows runs, because the
                // Show methods use the window objects without checking them for null.
                CreateConsoleExplorerWindow();
                CreateBuildInfoWindow();
                CreateBuildLogWindow();

                ShowWelneNexWindows();

                string commandTextMenuBarName = Settings.ResourceManager.GetString("MenuText");
                string commandTextToolTip = Settings.ResourceManager.GetString("MenuToolTipText");

                try
                {
                    Command showWindowsCommand = m_applicationObject.Commands.AddNamedCommand(m_addInInstance, SHOW_WINDOWS_COMMAND, commandTextMenuBarName, commandTextToolTip,
                                                                                            false, nBitmapOnOffset,
                                                                                            ref aContextGUIDS, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled);

                    // Looks up menus by caption, including the ampersand accelerators. If a
                    // caption is not found, the lookup or cast throws; the catch below logs it,
                    // and the command exists without a menu entry.
                    CommandBarPopup viewMenuBarPopup = (CommandBarPopup)((CommandBars)m_applicationObject.CommandBars)["MenuBar"].Controls[@"&View"];
                    CommandBarPopup otherWindowsMenuBarPopup = (CommandBarPopup)viewMenuBarPopup.Controls[@"Oth&er Windows"];
                    CommandBar otherWindowsCommandBar = otherWindowsMenuBarPopup.CommandBar;

                    showWindowsCommand.AddControl(otherWindowsCommandBar, 1);
                }
                catch(System.Exception e)
                {
			        Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
                }
				
				//Set the added flag, so in future we won't do this.
                m_bUILoaded = true;
                // Stops the animation started at the top of the method; the call must match the
                // same animation type.
                m_applicationObject.StatusBar.Animate(false, vsStatusAnimation.vsStatusAnimationSync);
                m_applicationObject.StatusBar.Clear();

                // Only clears the first-run flag here; nothing in this method saves it.
                if(Settings.StaticSettings.FirstRun)
                {
                    Settings.StaticSettings.FirstRun = false;
                }
			}
			catch(System.Exception e)
			{
				
				Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
			}
		}
		#endregion

        #region consoleexplorer






        #endregion





		/// <summary>Implements the QueryStatus method of the IDTCommandTarget interface. This is called when the command's availability is updated</summary>
		/// <param term='commandName'>The name of the command to determine state for.</param>
		/// <param term='neededText'>Text that is needed for the command.</param>
		/// <param term='status'>The state of the command in the user interface.</param>
		/// <param term='commandText'>Text requested by the neededText parameter.</param>
		/// <seealso class='Exec' />
		public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
		{
			try
			{
				// Only status is answered. When text is requested, the method returns and leaves
				// status as the IDE passed it in.
				if(neededText != vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
					return;



				// Compares against the full command names, which differ from the short names used
				// to register the commands.
				switch(commandName)
				{
                    // Both this and the set-reflection command are unsupported in command-line
                    // mode and always enabled otherwise.
                    case SHOW_WINDOWS_COMMAND_FULLNAME:
                        if(m_bCommandLineInvocation == true)
                        {
                            status = vsCommandStatus.vsCommandStatusUnsupported;
                        }
                        else
                        {
                            status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
                        }
                        break;

                    case SET_REFLECTION_COMMAND_FULLNAME:
                        if(m_bCommandLineInvocation == true)
                        {
                            status = vsCommandStatus.vsCommandStatusUnsupported;
                        }
                        else
                        {
                            status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
                        }
                        break;

                    // Unlike the others, this command stays enabled even in command-line mode.
                    case RUN_REFLECTION_COMMAND_FULLNAME:
                        status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
                        break;

                    case RUN_SELECTED_REFLECTION_COMMAND_FULLNAME:
                        if(m_bCommandLineInvocation == true)
                        {
                            status = vsCommandStatus.vsCommandStatusUnsupported;
                        }
                        else
                        {
                            // Before CreateWelneNexMenus has finished, the command is reported as
                            // enabled without looking at the selected project. This avoids
                            // touching project settings while the IDE is still loading.
                            if(m_bUILoaded == false)
                            {
                                status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
                            }
                            else
                            {
                                // After the UI has loaded, the status depends on the currently
                                // selected project.
                                Project project = VisStudioUtils.GetSelectedProject(m_applicationObject, true);
                                if(project == null)
                                {
                                    // Returning here leaves status unchanged from the value the
                                    // IDE passed in.
                                    Logger.WriteString(GenericLogger.LogSeverity.Error, "Unable to get the current project");
                                    return;
                                }

                                ProjectReflectorSettings settings = ProjectReflectorSettings.GetReflectorSettings(project);
                                if(settings == null)
                                {
                                    // Latched without Enabled: the command is shown as set but
                                    // cannot be run while the project has no reflector settings.
                                    status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusLatched;
                                    return;
                                }
                                // Settings that exist but are marked inactive are treated the same
                                // as having no settings.
                                if(settings.ReflectorFileData.Active == false)
                                {
                                    status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusLatched;
                                    return;
                                }

                                status = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
                            }
                        }
                        break;

                    default:
                        // Commands not listed here are reported as unsupported, so the IDE does
                        // not route them to this add-in.
                        status = vsCommandStatus.vsCommandStatusUnsupported;
                        break;
                }
			}
			catch(System.Exception e)
			{
				// An exception leaves status as whatever it was last set to.
				Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
			}
		}


		/// <summary>
		/// Returns null for null input and an empty collection for an empty or all-space string.
		/// </summary>
		private StringCollection GetCommandArguments(string varIn)
		{
			if(varIn == null)
				return null;
			StringCollection args		= new StringCollection();
			// Each match is one token plus the whitespace after it. Alternatives are tried in
			// order, so a quoted run wins only if it starts at the token's first character.
			// Unquoted tokens end only at a space, so a tab stays inside them. Example: for a 'b
			// c' "" the tokens are a, b c and an empty string. For x'y z' they are x'y and z',
			// with the stray quotes kept.
			for(Match m = Regex.Match(varIn, "(('[^']*')|(\"[^\"]*\")|([^ ]+))\\s*"); m.Success; m = m.NextMatch())
			{
				// Group 1 holds the token without the whitespace that follows it.
				string token			= m.Groups[1].Value;
				// Group 1 is never empty, since every alternative matches at least one character,
				// so indexing token[0] is within range. A quoted token is at least two characters
				// long and ends with the quote it starts with; stripping its first and last character
				// leaves the inner text, which is empty for '' or "". A stray quote stays as typed.
				if(token.Length > 1 && (token[0] == '\'' || token[0] == '"') && token[token.Length - 1] == token[0])
					token			= token.Substring(1, token.Length - 2);
				// Empty tokens from '' or "" are added, so the count matches the arguments as
				// typed.
				args.Add(token);
			}
			return args;
		}

	}
}
