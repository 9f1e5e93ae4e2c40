using System;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Extensibility;
using EnvDTE;
using Microsoft.Office.Core;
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
	[GuidAttribute("712618E5-4601-47DD-BCB3-30D0F4FE0BAF"), ProgId("WelneNex.Plugins.VSNET.BFConnect")]
	public class BFConnect : IDTExtensibility2, IDTCommandTarget
	{
		private const string PLUGIN_NAME = "WelneNex.Plugins.VSNET.BFConnect";
		private const string OLD_PLUGIN_NAME = "WelneNex.Plugins.VSNET.Connect";
		private const string SET_REFLECTION_COMMAND = "SetReflection";
		private const string SET_REFLECTION_COMMAND_FULLNAME = "WelneNex.Plugins.VSNET.BFConnect.SetReflection";
		private const string RUN_SELECTED_REFLECTION_COMMAND = "RunSelectedReflection";
		private const string RUN_SELECTED_REFLECTION_COMMAND_FULLNAME = "WelneNex.Plugins.VSNET.BFConnect.RunSelectedReflection";
		private const string RUN_REFLECTION_COMMAND = "RunReflection";
		private const string RUN_REFLECTION_COMMAND_FULLNAME = "WelneNex.Plugins.VSNET.BFConnect.RunReflection";
		private const string SHOW_WINDOWS_COMMAND = "ShowWelneNexWindows";
		private const string SHOW_WINDOWS_COMMAND_FULLNAME = "WelneNex.Plugins.VSNET.BFConnect.ShowWelneNexWindows";

		private static BFConnect s_ConnectInstance;

		private static _DTE			m_applicationObject;
        private string              m_sSatelliteDLLPath;		
        private static AddIn        m_addInInstance;
        private bool                m_bUILoaded;
        private ProjectEventSink    m_projectEventSink;
    
        #region Shim Control members

        private WelneNexControlHostLib.IWelneNexControlHostCtl m_shimControlConsoleExplorer;	
        private EnvDTE.Window m_consoleExplorerToolWin;	
        private readonly static int s_nIconHostedWindowConsoleViewID = 105;
        private ConsoleExplorer m_ConsoleExplorer;
        private bool        m_bConsoleExplorerHosted;
        
        private WelneNexControlHostLib.IWelneNexControlHostCtl m_shimControlBuildInfo;	
        private EnvDTE.Window m_buildInfoToolWin;	
        private readonly static int s_nIconHostedWindowBuildInformationViewID = 106;
        private BuildInfo m_BuildInfo;
        private bool        m_bBuildInfoHosted;

        private WelneNexControlHostLib.IWelneNexControlHostCtl m_shimControlBuildLog;	
        private EnvDTE.Window m_buildLogToolWin;	
        private readonly static int s_nIconHostedWindowBuildLogViewID = 107;
        private BuildLog m_BuildLog;
        private bool        m_bBuildLogHosted;

        #endregion


        private Assembly			m_CurrentAssembly;

        internal static _DTE ApplicationObject
		{
			get
			{
				return m_applicationObject;
			}
		}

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
		/// Runs when the type is first used, so Logger is ready before the constructor and before
		/// any static access. Warning is passed as both severity levels. The Debug-level add-in
		/// listing in OnConnection depends on how GenericLogger treats those levels.
		/// </summary>
		private static readonly WelneNex.Utils.GenericLogger s_Logger = InitializeLogger();

		private static WelneNex.Utils.GenericLogger InitializeLogger()
		{
			WelneNex.Utils.GenericLogger gl = new GenericLogger();
            gl.Initialize(GenericLogger.LogSeverity.Warning, GenericLogger.LogSeverity.Warning, null, null, System.Reflection.Assembly.GetExecutingAssembly());

            return gl;
		}

        /// <summary>
        /// Applies the saved visibility setting to each of the three tool windows. The windows must
        /// already exist, since the Show methods use them without checking for null.
        /// </summary>
        internal void ShowWelneNexWindows()
        {
            if(m_bCommandLineInvocation == true)
                return;

            ShowBuildLogWindow(Settings.StaticSettings.ShowBuildLogWindow);
            ShowBuildInfoWindow(Settings.StaticSettings.ShowBuildInfoWindow);
            ShowConsoleExplorerWindow(Settings.StaticSettings.ShowConsoleExplorerWindow);
        }

        private bool m_bCommandLineInvocation = false;

        #region Constructor
		/// <summary>
		/// Makes sure the shared settings exist and points them at the shared logger. It then
		/// locates the satellite resource DLL for the current culture, and if it is missing copies
		/// the English (LCID 1033) one in its place, so that later icon loading finds a file. For
		/// example, with LCID 1031 the path is &lt;add-in dir&gt;\1031\TorsaZaResources.dll.
		/// </summary>
		public BFConnect()
		{
            if(Settings.StaticSettings == null)
            {
                Settings.InitializeSettings();
            }

            Settings.StaticSettings.GenericLogger = s_Logger;
             
            m_bUILoaded = false;
            m_bConsoleExplorerHosted = false;
            m_bBuildLogHosted = false;
            m_bBuildInfoHosted = false;

            m_CurrentAssembly = Assembly.GetExecutingAssembly();

            string sCurrentDirectory = System.IO.Path.GetDirectoryName(m_CurrentAssembly.Location);

            // The folder name is the numeric LCID of the thread culture, for example 1033, not a
            // culture name such as en-US.
            int nCurrentUILanguageID = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
            string sCurrentUILanguageIDDirectory = System.IO.Path.Combine(sCurrentDirectory, nCurrentUILanguageID.ToString());
            string satelliteDLLFilename = @"TorsaZaResources.dll";

            m_sSatelliteDLLPath = System.IO.Path.Combine(sCurrentUILanguageIDDirectory, satelliteDLLFilename);

            if(!System.IO.File.Exists(m_sSatelliteDLLPath))
            {
                if(!System.IO.Directory.Exists(sCurrentUILanguageIDDirectory))
                {
                    System.IO.Directory.CreateDirectory(sCurrentUILanguageIDDirectory);
                }

                string sEnglishUILanguageIDDirectory = System.IO.Path.Combine(sCurrentDirectory, "1033");   //English

                string sEnglishSatelliteDLLPath = System.IO.Path.Combine(sEnglishUILanguageIDDirectory, satelliteDLLFilename);

                if(!System.IO.File.Exists(sEnglishSatelliteDLLPath))
                {
                    // The missing-file case is only logged. File.Copy on the next line then
                    // throws, and because the constructor has no catch, the add-in fails to be
                    // created.
                    Logger.WriteString(GenericLogger.LogSeverity.Error, "{0} doesn't exist", sEnglishSatelliteDLLPath);
                }

                System.IO.File.Copy(sEnglishSatelliteDLLPath, m_sSatelliteDLLPath);
            }

            // The static instance is set last, so StaticConnect is non-null only after the
            // satellite DLL step has succeeded.
            s_ConnectInstance = this;
		}
		#endregion

        /// <summary>
        /// Deletes every IDE command whose name starts with this add-in's current or old prefix. It
        /// is run both on connection and on disconnection, so commands do not pile up across
        /// sessions. A command with a null name is skipped.
        /// </summary>
        private void CleanupCommands()
        {
            if(m_bCommandLineInvocation == true)
                return;

            Commands oCommands = m_applicationObject.Commands;
            foreach(Command oCommand in oCommands)
            {
                if(oCommand.Name == null)
                    continue;
                if(oCommand.Name.StartsWith(BFConnect.PLUGIN_NAME) || oCommand.Name.StartsWith(BFConnect.OLD_PLUGIN_NAME))
                {
                    oCommand.Delete();
                }
            }
        }

        #region CreateWelneNexMenus
        /// <summary>
        /// Builds the add-in UI once the IDE has finished loading. It registers the project menu
        /// commands, creates the three tool windows and shows them according to the saved settings,
        /// then adds the show-windows item under View &gt; Other Windows. Each command is added
        /// inside its own try block, so one failure does not stop the others.
        /// </summary>
        protected void CreateWelneNexMenus()
		{

			try
			{
				if(m_bCommandLineInvocation == true)
					return;

                // The event sink is created before any command or window, so project events are
                // watched even if a later UI step throws.
                m_projectEventSink = new ProjectEventSink(m_applicationObject); 

                //Show animation and set the status bar
                m_applicationObject.StatusBar.Animate(true, vsStatusAnimation.vsStatusAnimationSync);
                m_applicationObject.StatusBar.Text = Settings.ResourceManager.GetString("StatusBarLoadingAddinText");					
				
				int nBitmapOnOffset = 104;
				object[] aContextGUIDS = new object[] { };


				////Creates a command for our own
				////Add-in menu on the menu bar for the Visual Studio .NET IDE
				////See help for more info.
                {
                    string commandName = Settings.ResourceManager.GetString("RunReflectorMenuText");
                    string toolTipText = Settings.ResourceManager.GetString("RunReflectorMenuToolTipText");

                    try
                    {
                        Command newCmdAddToProject = m_applicationObject.Commands.AddNamedCommand(m_addInInstance, RUN_SELECTED_REFLECTION_COMMAND, commandName, toolTipText,
                                                                                                false, nBitmapOnOffset,
                                                                                                ref aContextGUIDS, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled);

                        // Position 1 places the command at the top of the Project menu.
                        // SetReflection is added afterwards at the same position, so it ends up
                        // above this one.
                        newCmdAddToProject.AddControl(((CommandBars)m_applicationObject.CommandBars)["Project"], 1);
                        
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
                        Command newCmdAddToProject = m_applicationObject.Commands.AddNamedCommand(m_addInInstance, SET_REFLECTION_COMMAND, commandName, toolTipText,
                                                                                                false, nBitmapOnOffset,
                                                                                                ref aContextGUIDS, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled);

                        CommandBarControl newBarControlAddToProject = newCmdAddToProject.AddControl(((CommandBars)m_applicationObject.CommandBars)["Project"], 1);
                        // BeginGroup draws a separator above the item, which keeps the add-in's
                        // entries apart from the built-in ones.
                        newBarControlAddToProject.BeginGroup = true;
                        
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

                    // The menus are looked up by their display captions, including the &
                    // accelerator markers. If a caption does not match, the lookup throws, the
                    // error is logged, and the show-windows command exists with no menu entry.
                    Microsoft.Office.Core.CommandBarPopup viewMenuBarPopup = (CommandBarPopup)((CommandBars)m_applicationObject.CommandBars)["MenuBar"].Controls[@"&View"];
                    CommandBar viewCommandBar = viewMenuBarPopup.CommandBar;

                    Microsoft.Office.Core.CommandBarPopup otherWindowsMenuBarPopup = (CommandBarPopup)viewMenuBarPopup.Controls[@"Oth&er Windows"];
                    CommandBar otherWindowsCommandBar = otherWindowsMenuBarPopup.CommandBar;

                    showWindowsCommand.AddControl(otherWindowsCommandBar, 1);
                }
                catch(System.Exception e)
                {
			        Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
                }
				
				//Set the added flag, so in future we won't do this.
                m_bUILoaded = true;
                m_applicationObject.StatusBar.Animate(false, vsStatusAnimation.vsStatusAnimationSync);
                m_applicationObject.StatusBar.Clear();

                // FirstRun is cleared after the first full UI load.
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

		/// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being loaded.</summary>
		/// <param term='application'>Root object of the host application.</param>
		/// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
		/// <param term='addInInst'>Object representing this Add-in.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
			try
			{
				// Command-line mode is recorded before anything else runs. Almost every method
				// checks this flag and skips all UI work when it is set.
				if(connectMode == ext_ConnectMode.ext_cm_CommandLine)
				{
					m_bCommandLineInvocation = true;
                }
								
                m_applicationObject	= (_DTE)application;
                m_addInInstance	    = (AddIn)addInInst;

                foreach(AddIn addIn in m_applicationObject.AddIns)
                {
                    Logger.WriteString(GenericLogger.LogSeverity.Debug, "Add-in: {0}", addIn.Name);
                }

				// During UI setup the method returns before CleanupCommands and before any command
				// is added. The commands are registered on a later connection.
				if(connectMode == ext_ConnectMode.ext_cm_UISetup)
					return;

                // Commands left over from earlier sessions, under the current or the old add-in
                // name, are deleted first. This keeps the AddNamedCommand calls below from failing
                // on duplicate names.
                CleanupCommands();
				

				//The rest is instantiated later, when the IDE is fully loaded
				if(connectMode != ext_ConnectMode.ext_cm_Startup)
				{
					System.Array oArray = new System.Array[0];
					OnStartupComplete(ref oArray);
                }
			
				//Creates a command for our own
				//Add-in menu on the menu bar for the Visual Studio .NET IDE
				//See help for more info.
				int nBitmapOnOffset					= 101;
				object[] aContextGUIDS				= new object[] { };

                {
                    string commandName					= Settings.ResourceManager.GetString("RunReflectorMenuText");
                    string toolTipText				    = Settings.ResourceManager.GetString("RunReflectorMenuToolTipText");

                    // RunReflection is registered in every mode, including command line, and is
                    // not attached to any menu. It is reached only by name, for example from the
                    // Command Window or a command-line invocation. An exception here is caught by
                    // the outer handler below.
                    m_applicationObject.Commands.AddNamedCommand(m_addInInstance, RUN_REFLECTION_COMMAND, commandName, toolTipText,
				                                                                false, nBitmapOnOffset, 
				                                                                ref aContextGUIDS, (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled);
                }
			}
			catch(System.Exception e)
			{
				Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
			}
		}
        #region consoleexplorer
        /// <summary>
        /// Creates an empty tool window whose content is the COM host control. The managed
        /// BuildInfo control is loaded into it later, the first time the window is shown. The
        /// window GUID comes from the control type, so the IDE can keep its layout between
        /// sessions.
        /// </summary>
        private void CreateBuildInfoWindow()
        {
            if(m_bCommandLineInvocation == true)
                return;

            string guidStrForControl = "{" + typeof(BuildInfo).GUID.ToString() + "}";
            string caption = @"Build Info";
            object toolWindowObjRef = null;

            //Get our host control information (we are using a COM object to get around the rectangle size issues
            //when a tool window is undocked)
            m_buildInfoToolWin = m_applicationObject.Windows.CreateToolWindow(
                                       m_addInInstance,
                                       @"WelneNexControlHost.WelneNexControlHostCtl",
                                       caption,
                                       guidStrForControl,
                                       ref toolWindowObjRef
                                   );			

            //This is the com object onto which we host the user control.
            m_shimControlBuildInfo = (WelneNexControlHostLib.IWelneNexControlHostCtl)(toolWindowObjRef);
        }

        private void CreateBuildLogWindow()
        {
            if(m_bCommandLineInvocation == true)
                return;

            string guidStrForControl = "{" + typeof(BuildLog).GUID.ToString() + "}";
            string caption = @"Build Log";
            object toolWindowObjRef = null;

            //Get our host control information (we are using a COM object to get around the rectangle size issues
            //when a tool window is undocked)
            m_buildLogToolWin = m_applicationObject.Windows.CreateToolWindow(
                                       m_addInInstance,
                                       @"WelneNexControlHost.WelneNexControlHostCtl",
                                       caption,
                                       guidStrForControl,
                                       ref toolWindowObjRef
                                   );			

            //This is the com object onto which we host the user control.
            m_shimControlBuildLog = (WelneNexControlHostLib.IWelneNexControlHostCtl)(toolWindowObjRef);
        }

        private void CreateConsoleExplorerWindow()
        {
            if(m_bCommandLineInvocation == true)
                return;

            //Create the GUID String...
            string guidStrForControl = "{" + typeof(ConsoleExplorer).GUID.ToString() + "}";
            const string caption = "Console Explorer";
            object toolWindowObjRef = null;

            //Get our host control information (we are using a COM object to get around the rectangle size issues
            //when a tool window is undocked)
			
            m_consoleExplorerToolWin = m_applicationObject.Windows.CreateToolWindow(
                                       m_addInInstance,
                                       @"WelneNexControlHost.WelneNexControlHostCtl",
                                       caption,
                                       guidStrForControl,
                                       ref toolWindowObjRef
                                   );			

            //This is the com object onto which we host the user control.
            m_shimControlConsoleExplorer = (WelneNexControlHostLib.IWelneNexControlHostCtl)(toolWindowObjRef);
        }

        /// <summary>
        /// Hosts the managed control on the first show only, which is tracked by
        /// m_bConsoleExplorerHosted. Hiding does not unload the control, so showing it again reuses
        /// the same instance. ConsoleExplorer stays null until the window has been shown once.
        /// </summary>
        private void ShowConsoleExplorerWindow(bool showWindow)
        {
            if(m_bCommandLineInvocation == true)
                return;

            // Visible is set only when it differs from the wanted state, which avoids redundant
            // COM calls and window flicker.
            if(m_consoleExplorerToolWin.Visible != showWindow)
                m_consoleExplorerToolWin.Visible = showWindow;

            if(showWindow == false)
                return;

            if(m_bConsoleExplorerHosted == true)
                return;

            m_shimControlConsoleExplorer.HostUserControl(m_CurrentAssembly.Location, @"WelneNex.Plugins.VSNET.ConsoleExplorer");
	
            // The host control loads the user control and returns it wrapped in an ObjectHandle.
            // Unwrap gives the live instance, which is kept so that other code can reach it
            // through the properties.
            System.Runtime.Remoting.ObjectHandle oHandle = (System.Runtime.Remoting.ObjectHandle)(m_shimControlConsoleExplorer.GetObjectHandle());
            m_ConsoleExplorer = (WelneNex.Plugins.VSNET.ConsoleExplorer)(oHandle.Unwrap());
            m_consoleExplorerToolWin.Caption = m_ConsoleExplorer.AccessibleName;
            // Project info is loaded only once, right after hosting. Later shows do not reload it.
            m_ConsoleExplorer.LoadProjectInfo();
                
            m_bConsoleExplorerHosted = true;
            // The window is made visible again after hosting, since loading the control can change
            // its visibility.
            m_consoleExplorerToolWin.Visible = true;

            // The tab icon is loaded from the satellite DLL by resource ID. That file is
            // guaranteed to exist by the constructor.
            m_shimControlConsoleExplorer.UpdateTabPicture(m_consoleExplorerToolWin, m_sSatelliteDLLPath, s_nIconHostedWindowConsoleViewID);
        }

        /// <summary>
        /// Follows the same pattern as ShowConsoleExplorerWindow: the control is hosted once, on
        /// the first show, and BuildInfo stays null until then.
        /// </summary>
        private void ShowBuildInfoWindow(bool showWindow)
        {
            if(m_bCommandLineInvocation == true)
                return;

            if(m_buildInfoToolWin.Visible != showWindow)
                m_buildInfoToolWin.Visible = showWindow;

            if(showWindow == false)
                return;

            if(m_bBuildInfoHosted == true)
                return;

            m_shimControlBuildInfo.HostUserControl(m_CurrentAssembly.Location, @"WelneNex.Plugins.VSNET.BuildInfo");
                
            System.Runtime.Remoting.ObjectHandle oHandle = (System.Runtime.Remoting.ObjectHandle)(m_shimControlBuildInfo.GetObjectHandle());
            m_BuildInfo = (WelneNex.Plugins.VSNET.BuildInfo)(oHandle.Unwrap());
            m_buildInfoToolWin.Caption = m_BuildInfo.AccessibleName;

            m_bBuildInfoHosted = true;
            m_buildInfoToolWin.Visible = true;

            m_shimControlBuildInfo.UpdateTabPicture(m_buildInfoToolWin, m_sSatelliteDLLPath, s_nIconHostedWindowBuildInformationViewID);
        }

        /// <summary>
        /// Opens F1 help for the given keyword through the IDE command. It needs OnConnection to
        /// have set the application object first.
        /// </summary>
        internal static void ShowHelp(string helpKeyword)
        {
            m_applicationObject.ExecuteCommand("Help.F1Help", helpKeyword);
        }

        /// <summary>
        /// Follows the same pattern as ShowConsoleExplorerWindow: the control is hosted once, on
        /// the first show, and BuildLog stays null until then.
        /// </summary>
        private void ShowBuildLogWindow(bool showWindow)
        {
            if(m_bCommandLineInvocation == true)
                return;

            if(m_buildLogToolWin.Visible != showWindow)
                m_buildLogToolWin.Visible = showWindow;

            if(showWindow == false)
                return;

            if(m_bBuildLogHosted == true)
                return;

            m_shimControlBuildLog.HostUserControl(m_CurrentAssembly.Location, @"WelneNex.Plugins.VSNET.BuildLog");
                
            System.Runtime.Remoting.ObjectHandle oHandle = (System.Runtime.Remoting.ObjectHandle)(m_shimControlBuildLog.GetObjectHandle());
            m_BuildLog = (BuildLog)(oHandle.Unwrap());
            m_buildLogToolWin.Caption = m_BuildLog.AccessibleName;

            m_bBuildLogHosted = true;
            m_buildLogToolWin.Visible = true;

            m_shimControlBuildLog.UpdateTabPicture(m_buildLogToolWin, m_sSatelliteDLLPath, s_nIconHostedWindowBuildLogViewID);
        }
        #endregion

		/// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
		/// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            try
			{
				if(m_bCommandLineInvocation == true)
					return;

				// Removing the commands on unload means that a later load without the add-in
				// leaves no orphaned menu entries.
				CleanupCommands();
			}
			catch(System.Exception e)
			{
				Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
			}
		}				

		/// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification when the collection of Add-ins has changed.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />		
		public void OnAddInsUpdate(ref System.Array custom)
		{
		}

		/// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref System.Array custom)
		{
			try
			{	
				if(m_bCommandLineInvocation == true)
					return;
				
				CreateWelneNexMenus();
            }
            catch(System.Exception e)
            {
                Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
            }
        }

		/// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref System.Array custom)
		{
			try
			{
				if(m_bCommandLineInvocation == true)
					return;

				// Closes the windows while the IDE is still running, so they are not left hosting
				// controls during unload. If the first Close throws, the other two are skipped and
				// the error is logged.
				m_consoleExplorerToolWin.Close(vsSaveChanges.vsSaveChangesYes);	
				m_buildInfoToolWin.Close(vsSaveChanges.vsSaveChangesYes);	
				m_buildLogToolWin.Close(vsSaveChanges.vsSaveChangesYes);	
			}
			catch(System.Exception e)
			{
				Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
			}
		}				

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
				// Only plain status queries are answered. Requests for command name or status text
				// return with status left as the IDE passed it in.
				if(neededText != vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
					return;



				switch(commandName)
				{
                    case SHOW_WINDOWS_COMMAND_FULLNAME:
                        if(m_bCommandLineInvocation == true)
                        {
                            status = (vsCommandStatus)vsCommandStatus.vsCommandStatusUnsupported;
                        }
                        else
                        {
                            // The cast applies to the first flag only. The sum is still the
                            // combination of Supported and Enabled, because the two are separate
                            // bit flags.
                            status =  (vsCommandStatus)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled;
                        }
                        break;

                    case SET_REFLECTION_COMMAND_FULLNAME:
                        if(m_bCommandLineInvocation == true)
                        {
                            status = (vsCommandStatus)vsCommandStatus.vsCommandStatusUnsupported;
                        }
                        else
                        {
                            status =  (vsCommandStatus)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled;
                        }
                        break;

                    case RUN_REFLECTION_COMMAND_FULLNAME:
                        // This command is always enabled, including from the command line, because
                        // it is the only one meant to run there.
                        status =  (vsCommandStatus)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled;
                        break;

                    case RUN_SELECTED_REFLECTION_COMMAND_FULLNAME:
                        if(m_bCommandLineInvocation == true)
                        {
                            status = (vsCommandStatus)vsCommandStatus.vsCommandStatusUnsupported;
                        }
                        else
                        {
                            // Before CreateWelneNexMenus has finished, the command is reported as
                            // enabled without looking at the selected project. This avoids
                            // touching project settings while the IDE is still loading.
                            if(m_bUILoaded == false)
                            {
                                status = (vsCommandStatus)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled;
                            }
                            else
                            {
                                Project project = VisStudioUtils.GetSelectedProject(m_applicationObject, true);
                                if(project == null)
                                {
                                    // When no project is selected, status is left as the IDE
                                    // passed it in.
                                    Logger.WriteString(GenericLogger.LogSeverity.Error, "Unable to get the current project");
                                    return;
                                }

                                ProjectReflectorSettings settings = ProjectReflectorSettings.GetReflectorSettings(project);
                                if(settings == null)
                                {
                                    // When a project has no settings, or its settings are
                                    // inactive, the command stays visible but is shown latched
                                    // instead of enabled. Exec makes the same checks again before
                                    // running.
                                    status = (vsCommandStatus)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusLatched;
                                    return;
                                }
                                if(settings.ReflectorFileData.Active == false)
                                {
                                    status = (vsCommandStatus)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusLatched;
                                    return;
                                }

                                status = (vsCommandStatus)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled;
                            }
                        }
                        break;

                    default:
                        status = vsCommandStatus.vsCommandStatusUnsupported;
                        break;
                }
			}
			catch(System.Exception e)
			{
				Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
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
				// handled is set to true only for this add-in's four commands, so any other
				// command is left for the IDE to handle.
				handled = false;

                // Requests for help on any of the four commands open the same help topic.
                if(executeOption == vsCommandExecOption.vsCommandExecOptionShowHelp)
                {
                    if((commandName == SHOW_WINDOWS_COMMAND_FULLNAME))
                    {
                        handled = true;
                        ShowHelp("WelneNex_WelneNexAutomation");
                        return;
                    }
                    else if((commandName == SET_REFLECTION_COMMAND_FULLNAME))
                    {
                        handled = true;
                        ShowHelp("WelneNex_WelneNexAutomation");
                        return;
                    }
                    else if((commandName == RUN_SELECTED_REFLECTION_COMMAND_FULLNAME))
                    {
                        handled = true;
                        ShowHelp("WelneNex_WelneNexAutomation");
                        return;
                    }
                    else if((commandName == RUN_REFLECTION_COMMAND_FULLNAME))
                    {
                        handled = true;
                        ShowHelp("WelneNex_WelneNexAutomation");
                        return;
                    }
                }
				if(executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
				{
                    if((commandName == SHOW_WINDOWS_COMMAND_FULLNAME))
                    {
                        handled = true;

                        //Need to check if the command is disabled because of command line or some other condition
                        //In that case - notify the user of the error as per menu isn't available
                        if(m_bCommandLineInvocation == true)
                        {
                            System.Console.Out.WriteLine("{0} can not be run from the command line.", SHOW_WINDOWS_COMMAND_FULLNAME);
                            Logger.WriteString(GenericLogger.LogSeverity.Error, "{0} can not be run from the command line.", SHOW_WINDOWS_COMMAND_FULLNAME);
                            return;
                        }

                        // The settings are changed before the windows are shown, because
                        // ShowWelneNexWindows reads its visibility from them, and so that the
                        // choice is kept.
                        Settings.StaticSettings.ShowBuildLogWindow = true;
                        Settings.StaticSettings.ShowBuildInfoWindow = true;
                        Settings.StaticSettings.ShowConsoleExplorerWindow = true;

                        ShowWelneNexWindows();
                    }
                    else if((commandName == SET_REFLECTION_COMMAND_FULLNAME))
                    {
                        handled = true;
                        //Need to check if the command is disabled because of command line or some other condition
                        //In that case - notify the user of the error as per menu isn't available
                        if(m_bCommandLineInvocation == true)
                        {
                            System.Console.Out.WriteLine("{0} can not be run from the command line.", SET_REFLECTION_COMMAND_FULLNAME);
                            // The process exits at this point, so the log call and the return
                            // after it never run.
                            System.Environment.Exit(1);
                            Logger.WriteString(GenericLogger.LogSeverity.Error, "{0} can not be run from the command line.", SET_REFLECTION_COMMAND_FULLNAME);
                            return;
                        }

                        // Editing a project's settings needs at least one management console. The
                        // user is offered the chance to add one, and the command stops if the user
                        // cancels or adding fails.
                        if(Settings.StaticSettings.ManagementConsoleList.Length == 0)
                        {
                            string sTitle = Settings.ResourceManager.GetString("AddConsoleTitle");
                            string sText = Settings.ResourceManager.GetString("AddConsoleText");
                            if(MessageBox.Show(sText, sTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != System.Windows.Forms.DialogResult.OK) return;

                            ShowConsoleExplorerWindow(true);
                            if(m_ConsoleExplorer.AddNewConsole() == false) return;
                        }
					
                        Project project = null;
                        // With no arguments, the selected project is the target. When arguments
                        // are passed, they are only echoed and project stays null, so the command
                        // ends at the null check below.
                        if(varIn == null)
                        {
                            project = VisStudioUtils.GetSelectedProject(m_applicationObject, true);
                        }
                        else
                        {
                            StringCollection commandArguments = GetCommandArguments(varIn.ToString());
                            //This might cause an exception, but the toolwindow is open by now so it'll get initizialized for good
                            EnvDTE.Window toolWin = m_applicationObject.Windows.Item(@"{28836128-FC2C-11D2-A433-00C04F72D18A}");
                            EnvDTE.CommandWindow commandWin  = (CommandWindow)toolWin.Object;

                            foreach(string s in commandArguments)
                            {
                                string message = string.Format("{0} Argument: {1}\r\n", RUN_SELECTED_REFLECTION_COMMAND_FULLNAME, s);

                                if(m_bCommandLineInvocation == true)
                                {
                                    System.Console.Out.WriteLine(message);
                                }
                                else
                                {
                                    commandWin.OutputString(message);
                                }
                            }
                        }
					
                        if(project == null)
                        {
                            Logger.WriteString(GenericLogger.LogSeverity.Error, "Unable to get the current project");
                            return;
                        }

                        WelneNex.Plugins.VSNET.EditProjectReflectorSettingsForm editForm = new EditProjectReflectorSettingsForm(project, false);
                        editForm.ShowDialog();
                        editForm.Dispose();
                    }
                    else if((commandName == RUN_REFLECTION_COMMAND_FULLNAME))
                    {
                        handled = true;
                        if(varIn == null)
                        {
                            System.Console.Out.WriteLine("{0} must be provided with a project argument.", RUN_REFLECTION_COMMAND_FULLNAME);
                            Logger.WriteString(GenericLogger.LogSeverity.Error, "{0} invoked without varIn. Must be provided with a project argument.", RUN_REFLECTION_COMMAND_FULLNAME);
                            return;
                        }
                        // An empty or all-whitespace argument string gives an empty collection,
                        // which is reported below.
                        StringCollection commandArguments = GetCommandArguments(varIn.ToString());
                        //This might cause an exception, but the toolwindow is open by now so it'll get initizialized for good
                        EnvDTE.Window toolWin = m_applicationObject.Windows.Item(@"{28836128-FC2C-11D2-A433-00C04F72D18A}");
                        EnvDTE.CommandWindow commandWin  = (CommandWindow)toolWin.Object;

                        if(commandArguments.Count == 0)
                        {
                            string message = string.Format("{0} must be provided with a project argument.", RUN_REFLECTION_COMMAND_FULLNAME);
                            if(m_bCommandLineInvocation == true)
                            {
                                System.Console.Out.WriteLine(message);
                            }
                            else
                            {
                                commandWin.OutputString(message);
                            }
                            return;
                        }

                        // From the command line no solution is loaded yet, so the solution path is
                        // required there. Inside the IDE the second argument is optional and the
                        // solution already open is used.
                        if(m_bCommandLineInvocation == true && commandArguments.Count < 2)
                        {
                            string message = string.Format("{0} must be provided with a project and solution argument.", RUN_REFLECTION_COMMAND_FULLNAME);
                            System.Console.Out.WriteLine(message);
                            return;
                        }


                        string projectName = commandArguments[0]; 
                        string solutionPath = null;
                        Solution solution = m_applicationObject.Solution;
                        if(commandArguments.Count > 1)
                        {
                            solutionPath = commandArguments[1];
                            if(!System.IO.File.Exists(solutionPath))
                            {
                                string message = string.Format("{0} wasn't found!", solutionPath);
                                if(m_bCommandLineInvocation == true)
                                {
                                    System.Console.Out.WriteLine(message);
                                }
                                else
                                {
                                    commandWin.OutputString(message);
                                }
                                return;
                            }
                            // The solution is reopened only when the given path differs from the
                            // loaded one. The comparison is an exact string match, so the same
                            // file written with different case or separators is opened again.
                            if(solutionPath != solution.FileName)
                            {
                                solution.Open(solutionPath);
                            }
                        }

                        // This covers the IDE case where no solution argument was given and
                        // nothing is open. Solution.FileName is empty when no solution is loaded.
                        if(solution.FileName == string.Empty)
                        {
                            string message = string.Format("A valid solution must be  loaded or specified!");
                            if(m_bCommandLineInvocation == true)
                            {
                                System.Console.Out.WriteLine(message);
                            }
                            else
                            {
                                commandWin.OutputString(message);
                            }
                            return;
                        }
                        solutionPath = solution.FileName;


                        Project projectToReflect = null;
                        // Only the top-level entries of solution.Projects are searched, and the
                        // first one whose name matches exactly wins.
                        foreach (Project project in solution.Projects)
                        {
                            if(project.Name == projectName)
                            {
                                projectToReflect = project;
                                break;
                            }
                        }

                        if(projectToReflect == null)
                        {
                            string message = string.Format("{0} not found in {1}!", projectName, solutionPath);
                            if(m_bCommandLineInvocation == true)
                            {
                                System.Console.Out.WriteLine(message);
                            }
                            else
                            {
                                commandWin.OutputString(message);
                            }
                            return;
                        }

                        ProjectReflectorSettings settings = ProjectReflectorSettings.GetReflectorSettings(projectToReflect);
                        if(settings == null)
                        {
                            string message = string.Format("No reflector settings for: {0}", projectToReflect.Name);
                            if(m_bCommandLineInvocation == true)
                            {
                                System.Console.Out.WriteLine(message);
                            }
                            else
                            {
                                commandWin.OutputString(message);
                            }
                            return;
                        }
                        if(settings.ReflectorFileData.Active == false)
                        {
                            string message = string.Format("Reflector settings aren't active for: {0}", projectToReflect.Name);
                            if(m_bCommandLineInvocation == true)
                            {
                                System.Console.Out.WriteLine(message);
                            }
                            else
                            {
                                commandWin.OutputString(message);
                            }
                            return;
                        }
                        settings.RunReflection(projectToReflect, m_bCommandLineInvocation);
                    }
                    else if((commandName == RUN_SELECTED_REFLECTION_COMMAND_FULLNAME))
                    {
                        handled = true;

                        //Need to check if the command is disabled because of command line or some other condition
                        //In that case - notify the user of the error as per menu isn't available
                        if(m_bCommandLineInvocation == true)
                        {
                            System.Console.Out.WriteLine("{0} can not be run from the command line.", RUN_SELECTED_REFLECTION_COMMAND_FULLNAME);
                            // The process exits at this point, so the log call after it never
                            // runs.
                            System.Environment.Exit(1);
                            Logger.WriteString(GenericLogger.LogSeverity.Error, "{0} can not be run from the command line.", RUN_SELECTED_REFLECTION_COMMAND_FULLNAME);
                            return;
                        }

                        Project project = VisStudioUtils.GetSelectedProject(m_applicationObject, true);
                        if(project == null)
                        {
                            Logger.WriteString(GenericLogger.LogSeverity.Error, "Unable to get the current project");
                            return;
                        }

                        ProjectReflectorSettings settings = ProjectReflectorSettings.GetReflectorSettings(project);
                        if(settings == null)
                        {
                            Logger.WriteString(GenericLogger.LogSeverity.Error, "No reflector settings for: {0}", project.Name);
                            return;
                        }
                        if(settings.ReflectorFileData.Active == false)
                        {
                            Logger.WriteString(GenericLogger.LogSeverity.Error, "Reflector settings aren't active for: {0}", project.Name);
                            return;
                        }

                        settings.RunReflection(project, m_bCommandLineInvocation);
                    }
                }
			}
			catch(System.Exception e)
			{
				Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
			}
		}

		private StringCollection GetCommandArguments(string varIn)
		{
			// A null input gives null rather than an empty collection. Exec only calls this after
			// checking varIn for null, so callers there always get a collection.
			if(varIn == null)
				return null;
			StringCollection args		= new StringCollection();
			// Splits the argument string into tokens: a single-quoted run, a double-quoted run, or
			// a run of non-space characters, each followed by optional whitespace. Quoted tokens
			// may contain spaces. For example "MyProj 'C:\My Dir\a.sln'" yields MyProj and C:\My
			// Dir\a.sln. Matching is not anchored, so a stray quote with no partner is read as
			// part of a plain token.
			for(Match m = Regex.Match(varIn, "(('[^']*')|(\"[^\"]*\")|([^ ]+))\\s*"); m.Success; m = m.NextMatch())
			{
				string temp			= m.Groups[1].Value;
				// Group 1 is never empty, since every alternative matches at least one character,
				// so indexing temp[0] is within range. A quoted token is at least two characters
				// long, and stripping its first and last character leaves the inner text, which is
				// empty for '' or "".
				if(temp[0] == '\'' || temp[0] == '"')
					temp			= temp.Substring(1, temp.Length - 2);
				args.Add(temp);
			}
			return args;
		}

	}
}
