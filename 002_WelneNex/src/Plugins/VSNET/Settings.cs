using System;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using System.Resources;
using System.Windows.Forms;
using System.Collections;
using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET {
public class Settings : WelneNex.Utils.SerializableClass {
	/// <summary>
	/// Resources are looked up by the name of the words type, for example ConsoleDeletionTitle.
	/// </summary>
	static private readonly ResourceManager s_ResourceManager = new System.Resources.ResourceManager(typeof(words));
	static private Settings s_Settings = null;
	private bool m_bBuildRefreshEnabled;
	private uint m_nBuildRefreshMinutes;
	private ArrayList m_ManagementConsoleArray;
	private bool m_bShowConsoleExplorerWindow;
	private bool m_bShowBuildLogWindow;
	private bool m_bShowBuildInfoWindow;
	private bool m_bShowCompletedBuilds;
	private bool m_bShowRunningBuilds;
	private bool m_bShowWaitingBuilds;
	private bool m_bShowLockedBuilds;
	private bool m_bShowArchivedBuilds;
	private bool m_bFirstRun;
	string m_sSettingsDirectory;
	/// <summary>
	/// Lets callers force a save after editing console objects the list holds.
	/// </summary>
	public bool ClassDataDirty {
		set {
			m_bClassDataDirty = value;
		}
	}

	public bool BuildRefreshEnabled {
		get {
			return m_bBuildRefreshEnabled;
		}
		set {
			// Setting the same value again does not dirty the data, so no extra write follows.
			if(m_bBuildRefreshEnabled == value) {
				return;
			}
			m_bClassDataDirty = true;
			m_bBuildRefreshEnabled = value;
		}
	}
	public uint BuildRefreshMinutes {
		get {
			return m_nBuildRefreshMinutes;
		}
		set {
			if(m_nBuildRefreshMinutes == value) {
				return;
			}
			m_bClassDataDirty = true;
			m_nBuildRefreshMinutes = value;
		}
	}

	public bool ShowCompletedBuilds {
		get {
			return m_bShowCompletedBuilds;
		}
		set {
			if(m_bShowCompletedBuilds == value) {
				return;
			}
			m_bClassDataDirty = true;
			m_bShowCompletedBuilds = value;
		}
	}
	public bool ShowArchivedBuilds {
		get {
			return m_bShowArchivedBuilds;
		}
		set {
			if(m_bShowArchivedBuilds == value) {
				return;
			}
			m_bClassDataDirty = true;
			m_bShowArchivedBuilds = value;
		}
	}
	public bool ShowLockedBuilds {
		get {
			return m_bShowLockedBuilds;
		}
		set {
			if(m_bShowLockedBuilds == value) {
				return;
			}
			m_bClassDataDirty = true;
			m_bShowLockedBuilds = value;
		}
	}
	public bool FirstRun {
		get {
			return m_bFirstRun;
		}
		set {
			if(m_bFirstRun == value) {
				return;
			}
			m_bFirstRun = value;
			m_bClassDataDirty = true;
		}
	}

	public bool ShowRunningBuilds {
		get {
			return m_bShowRunningBuilds;
		}
		set {
			if(m_bShowRunningBuilds == value) {
				return;
			}
			m_bClassDataDirty = true;
			m_bShowRunningBuilds = value;
		}
	}
	public bool ShowWaitingBuilds {
		get {
			return m_bShowWaitingBuilds;
		}
		set {
			if(m_bShowWaitingBuilds == value) {
				return;
			}
			m_bClassDataDirty = true;
			m_bShowWaitingBuilds = value;
		}
	}

	/// <summary>
	/// The getter sorts the backing list in place, so ManagementConsoleSettings must be comparable
	/// or Sort throws.
	/// </summary>
	public ManagementConsoleSettings[] ManagementConsoleList {
		get {
			m_ManagementConsoleArray.Sort();
			ManagementConsoleSettings[] consoleSettings = new ManagementConsoleSettings[m_ManagementConsoleArray.Count];
			for(int i = 0; i < m_ManagementConsoleArray.Count; ++i) {
				consoleSettings[i] = (ManagementConsoleSettings)m_ManagementConsoleArray[i];
			}
			return consoleSettings;
		}
		// The setter does not mark the data dirty; it is used when reading, and ReadFromDisk
		// clears the flag afterwards.
		set {
			m_ManagementConsoleArray.Clear();
			m_ManagementConsoleArray.AddRange(value);
		}
	}

	public bool ShowConsoleExplorerWindow {
		get {
			return m_bShowConsoleExplorerWindow;
		}
		set {
			if(m_bShowConsoleExplorerWindow == value) {
				return;
			}
			m_bShowConsoleExplorerWindow = value;
			m_bClassDataDirty = true;
		}
	}
	public bool ShowBuildLogWindow {
		get {
			return m_bShowBuildLogWindow;
		}
		set {
			if(m_bShowBuildLogWindow == value) {
				return;
			}
			m_bShowBuildLogWindow = value;
			m_bClassDataDirty = true;
		}
	}
	public bool ShowBuildInfoWindow {
		get {
			return m_bShowBuildInfoWindow;
		}
		set {
			if(m_bShowBuildInfoWindow == value) {
				return;
			}
			m_bShowBuildInfoWindow = value;
			m_bClassDataDirty = true;
		}
	}
	public string SettingsDirectory {
		get {
			return m_sSettingsDirectory;
		}
	}

	[XmlIgnore]
	static public Settings StaticSettings {
		set {
			s_Settings = value;
		}
		get {
			return s_Settings;
		}
	}
	[XmlIgnore]
	static public ResourceManager ResourceManager {
		get {
			return s_ResourceManager;
		}
	}

	/// <summary>
	/// The path is LocalApplicationData\Company\Title\Settings.xml from assembly attributes; a
	/// missing attribute drops that folder level.
	/// </summary>
	public Settings() {
		string strParent = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		Assembly asm = Assembly.GetExecutingAssembly();		
		object[] asmAttrArray = asm.GetCustomAttributes(true);
		string strCompany = "";
		string strTitle = "";
		foreach(object obj in asmAttrArray) {
			if(obj is AssemblyCompanyAttribute) {
				strCompany = ((AssemblyCompanyAttribute)obj).Company;
			}
			if(obj is AssemblyTitleAttribute) {
				strTitle = ((AssemblyTitleAttribute)obj).Title;
			}
		}
		string strTemp = Path.Combine(strParent, strCompany);
		m_sSettingsDirectory = Path.Combine(strTemp, strTitle);
		m_sClassInstancePath = Path.Combine(m_sSettingsDirectory, "Settings.xml");	// don't localize
		//set defaults
		m_bShowConsoleExplorerWindow = true;
		m_bShowBuildLogWindow = true;
		m_bShowBuildInfoWindow = true;
		m_bShowCompletedBuilds = true;
		m_bShowRunningBuilds = true;
		m_bShowWaitingBuilds = true;
		m_bShowArchivedBuilds = false;
		m_bShowLockedBuilds = false;
		m_ManagementConsoleArray = new ArrayList();
		m_bFirstRun = true;
		m_bBuildRefreshEnabled = false;
		m_nBuildRefreshMinutes = 10;
	}

	/// <summary>
	/// Replaces the shared instance with defaults, then overlays any saved file.
	/// </summary>
	static public void InitializeSettings() {
		s_Settings = new Settings();
		s_Settings.ReadFromDisk();
	}

	public void AddManagementConsole(ManagementConsoleSettings managementConsole) {
		m_ManagementConsoleArray.Add(managementConsole);
		m_bClassDataDirty = true;
	}

	/// <summary>
	/// Returns false only when the user cancels the prompt; consoles without reflectors are removed
	/// without asking.
	/// </summary>
	public bool RemoveManagementConsole(ManagementConsoleSettings consoleToRemove, bool bPromptReflectorDeletes) {
		if(consoleToRemove == null) {
			throw new ArgumentNullException("consoleToRemove");
		}
		ProjectReflectorSettings[] projectReflectorArray = consoleToRemove.ProjectReflectorSettingsList;
		if(projectReflectorArray.Length > 0) {
			if(bPromptReflectorDeletes) {
				string sTitle = Settings.ResourceManager.GetString("ConsoleDeletionTitle");
				string sMessage = String.Format(Settings.ResourceManager.GetString("ConsoleDeletionText"), consoleToRemove.Name);
				if(MessageBox.Show(sMessage, sTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) {
					return false;
				}
			}
		}
		m_ManagementConsoleArray.Remove(consoleToRemove);
		m_bClassDataDirty = true;
		return true;
	}

} //class Settings
} //namespace
