using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using WelneNex.Utils;
using System.Reflection;

namespace WelneNex.Plugins.VSNET
{
	/// <summary>
	/// Summary description for WelneNexOptionsPage.
	/// </summary>
	[GuidAttribute("A1868615-026B-4BEB-8847-D96FE9698D69")]
	[ProgId("WelneNex.Plugins.VSNET.WelneNexOptionsPage")]
	public partial class WelneNexOptionsPage : UserControl, IDTToolsOptionsPage
	{
		/// <summary>
		/// One logger is shared by every instance of the page. It is created on first use of the
		/// type.
		/// </summary>
		private static GenericLogger s_Logger = InitializeLogger();

		private GroupBox groupBoxBuildRefresh;
		private Label labelRefresh;
		private Label labelMinutes;
		private TextBox textBoxMinutes;
		private CheckBox checkBoxTurnOnRefresh;
		private ToolTip m_toolTip;
		private HelpProvider m_helpProvider;

		private GroupBox groupBoxWelneNexWindows;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        
        private bool m_bOldShowConsoleExplorer;
        private bool m_bOldShowBuildInfo;
        private CheckBox checkBoxShowConsoleExplorer;
        private CheckBox checkBoxShowBuildInfo;
        private CheckBox checkBoxShowBuildLog;

        private bool m_bOldShowBuildLog;
        
        /// <summary>
        /// Runs after InitializeComponent, so these tooltips replace the tooltip text loaded from
        /// resources with each control's AccessibleDescription.
        /// </summary>
        public WelneNexOptionsPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set tooltips
			m_toolTip.SetToolTip(textBoxMinutes, textBoxMinutes.AccessibleDescription);
			m_toolTip.SetToolTip(checkBoxShowConsoleExplorer, checkBoxShowConsoleExplorer.AccessibleDescription);
			m_toolTip.SetToolTip(checkBoxShowBuildInfo, checkBoxShowBuildInfo.AccessibleDescription);
			m_toolTip.SetToolTip(checkBoxShowBuildLog, checkBoxShowBuildLog.AccessibleDescription);

		}

		/// <summary>
		/// Both severity thresholds are set to Warning. The Error messages written by this class
		/// are at that level or above.
		/// </summary>
		private static GenericLogger InitializeLogger()
		{
			GenericLogger l = new GenericLogger();
			l.Initialize(GenericLogger.LogSeverity.Warning, GenericLogger.LogSeverity.Warning,
				null, "WelneNexOptions", Assembly.GetExecutingAssembly() );
			return l;
		}


		#region Component Designer generated code
		#endregion

		#region WelneNex Event Functions
		private void WelneNexOptionsPage_Load(object sender, System.EventArgs e)
		{
			try
			{
                // If reading or initialising the settings throws, they are rebuilt and the logger
                // is attached again. The reads below then work on a fresh instance.
                try
                {
                    if (Settings.StaticSettings == null)
                    {
                        // This should never happen -- accessing the static settings should create them
                        // if they do not exist.
                        Settings.InitializeSettings();
                    }					
                   
                    // Set the generic logger for the Settings class
					Settings.StaticSettings.GenericLogger = s_Logger;
				}

                catch (Exception)
                {
                    // Reinitialize settings
                    Settings.InitializeSettings();

					// Set the generic logger for the Settings class
					Settings.StaticSettings.GenericLogger = s_Logger;
				}

				// Load settings
				checkBoxTurnOnRefresh.Checked = Settings.StaticSettings.BuildRefreshEnabled;
				textBoxMinutes.Text = Settings.StaticSettings.BuildRefreshMinutes.ToString();

				// Show on-load
				m_bOldShowConsoleExplorer = Settings.StaticSettings.ShowConsoleExplorerWindow;
				m_bOldShowBuildInfo = Settings.StaticSettings.ShowBuildInfoWindow;
                m_bOldShowBuildLog = Settings.StaticSettings.ShowBuildLogWindow;

				checkBoxShowConsoleExplorer.Checked = m_bOldShowConsoleExplorer;
				checkBoxShowBuildInfo.Checked = m_bOldShowBuildInfo;
                checkBoxShowBuildLog.Checked = m_bOldShowBuildLog;

				// Called explicitly because CheckedChanged fires only when Checked actually
				// changes. If the loaded value equals the designer default, no event runs.
				UpdateRefreshSettingsEnabled();
			}
			catch (Exception ex)
			{
				// Load errors are only logged. Any controls not yet filled keep their designer
				// values.
				s_Logger.WriteString(GenericLogger.LogSeverity.Error,
					"{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		#endregion

        #region IDTToolsOptions Methods
        /// <summary>
        /// Sets up the implementing page to be displayed. 
        /// </summary>
        /// <param name="DTEObject">Reference to the Automation
        ///  Extensibility DTE object.</param>
        /// <remarks>The OnAfterCreated procedure is called immediately
        /// after the constructor. Any initialization for the tool options
        /// page should happen here since the Automation Extensibility
        /// DTE object provides access to the Visual Studio environment
        /// that allows many Microsoft Visual Studio.NET features to be
        /// accessed.</remarks>
        public virtual void OnAfterCreated(DTE DTEObject)
        {
        }

        /// <summary>
        /// Retrieves the property object for the dialog page.
        /// </summary>
        /// <param name="PropertiesObject">Reference to the custom
        /// properties being displayed for the dialog page.</param>
        /// <remarks>Although all tools options pages will have a Properties
        /// collection for Visual Studio .NET, the Visual Studio .NET IDE 
        /// currently does not display these properties in the tools options
        /// dialog page. For this reason, it is recommended that the 
        /// PropertiesObject parameter be set to Nothing(C#: null) and
        /// assigned to all properties inside of the user control for
        /// better understandability.</remarks>
        public virtual void GetProperties(ref object PropertiesObject)
        {
            try
            {
                PropertiesObject = null;
            }
            catch (Exception ex)
            {
                s_Logger.WriteString(GenericLogger.LogSeverity.Error,
                    "{0}\r\n{1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Event that is fired when the dialog page's OK button is clicked.
        /// </summary>
        /// <remarks>This event is where any persistence should be done. It
        /// is recommended that all data on the tools options dialog page
        /// be persisted at this point in order to be available through the
        /// Properties.Item("DTEProperty").Value property getter and
        /// Properties.Item("DTEProperty").Value property setter in the future.</remarks>
        public virtual void OnOK()
        {
            try
            {
                // Save any settings
                Settings.StaticSettings.BuildRefreshEnabled = checkBoxTurnOnRefresh.Checked;
                // An empty box or a value that is no uint (above uint.MaxValue, say) keeps the
                // minutes saved before; the other settings are saved all the same.
                uint nMinutes;
                if (uint.TryParse(textBoxMinutes.Text, out nMinutes))
                    Settings.StaticSettings.BuildRefreshMinutes = nMinutes;

                Settings.StaticSettings.ShowConsoleExplorerWindow = checkBoxShowConsoleExplorer.Checked;
                Settings.StaticSettings.ShowBuildInfoWindow = checkBoxShowBuildInfo.Checked;
                Settings.StaticSettings.ShowBuildLogWindow = checkBoxShowBuildLog.Checked;

                // Written only after every field is assigned, so the saved file holds the complete
                // set from this page.
                Settings.StaticSettings.WriteToDisk();

                // Update polling timer if needed
                if (BFConnect.StaticConnect.BuildInfo != null)
                    BFConnect.StaticConnect.BuildInfo.UpdateTimer();

                BFConnect.StaticConnect.ShowWelneNexWindows();
            }
            catch (Exception ex)
            {
                s_Logger.WriteString(GenericLogger.LogSeverity.Error,
                    "{0}\r\n{1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Event that is fired when the dialog page's Cancel button is clicked.
        /// </summary>
        /// <remarks>Any additional work performed prior to the dialog
        /// being displayed should be discarded or reversed here.</remarks>
        public virtual void OnCancel()
        {
        }

        /// <summary>
        /// Event that is fired when the dialog page's Help button is clicked.
        /// </summary>
        /// <remarks>This will only be fired if the Help button has been
        /// enabled. Calling ToolsOptions.ShowHelp
        /// can accomplish this.</remarks>
        public virtual void OnHelp()
        {
            try
            {
                // The help topic is chosen by this fixed key.
                BFConnect.ShowHelp("WelneNex_WelneNexOptions");
            }
            catch (Exception ex)
            {
                s_Logger.WriteString(GenericLogger.LogSeverity.Error,
                    "{0}\r\n{1}", ex.Message, ex.StackTrace);
            }
        }

        #endregion
        #region IDTToolsOptionsPage Event Functions

        private void textBoxMinutes_HelpRequested(object sender, HelpEventArgs hlpevent)
        {

        }

        private void groupBoxBuildRefresh_HelpRequested(object sender, HelpEventArgs hlpevent)
        {

        }

        private void checkBoxTurnOnRefresh_HelpRequested(object sender, HelpEventArgs hlpevent)
        {

        }

        private void labelRefresh_HelpRequested(object sender, HelpEventArgs hlpevent)
        {

        }

        private void labelMinutes_HelpRequested(object sender, HelpEventArgs hlpevent)
        {

        } 
        #endregion

        #region Internal Event Functions


        /// <summary>
        /// Disabling these controls does not clear the text. OnOK parses textBoxMinutes even when
        /// refresh is off, and a box that does not parse keeps the old minutes.
        /// </summary>
        private void UpdateRefreshSettingsEnabled()
        {
            // Update text/boxes based on autorefresh box
            labelRefresh.Enabled = checkBoxTurnOnRefresh.Checked;
            labelMinutes.Enabled = checkBoxTurnOnRefresh.Checked;
            textBoxMinutes.Enabled = checkBoxTurnOnRefresh.Checked;
        }


        #endregion
    }
}
