/*
 * Keeps the plugin's settings: tool window visibility, which build states to list, the refresh
 * interval and the management console list. The constructor sets defaults and the XML file path,
 * then InitializeSettings builds the shared instance and overwrites those defaults from that file
 * via the base class's ReadFromDisk. Setters and the console methods raise the base class's dirty
 * flag to mark unsaved changes; a setter given the current value leaves it alone.
 */
namespace WelneNex.Plugins.VSNET
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Resources;

	using WelneNex.Utils;

	public partial class Settings : SerializableClass
	{
		#region class properties

		bool m_bBuildRefreshEnabled;
		/// <summary>
		/// Refresh interval in minutes, 10 by default; being unsigned it cannot be negative.
		/// </summary>
		uint m_nBuildRefreshMinutes;

		ArrayList m_ManagementConsoleArray;
		bool m_bShowConsoleExplorerWindow;
		bool m_bShowBuildLogWindow;
		bool m_bShowBuildInfoWindow;
		bool m_bShowCompletedBuilds;
		bool m_bShowRunningBuilds;
		bool m_bShowWaitingBuilds;
		bool m_bShowLockedBuilds;
		bool m_bShowArchivedBuilds;
		bool m_bFirstRun;
		/// <summary>
		/// Shared instance, null until InitializeSettings runs or StaticSettings is assigned.
		/// </summary>
		static Settings s_Settings = null;

		string m_sSettingsDirectory;
		#endregion			


		#region public properties
		public uint BuildRefreshMinutes
		{
			get{ return m_nBuildRefreshMinutes; }
			set
			{
				// Returning early on an equal value means writing 10 over 10 does not mark the
				// settings changed.
				if( m_nBuildRefreshMinutes == value )
					return;
				m_bClassDataDirty = true;
				m_nBuildRefreshMinutes = value;
			}
		}
		
		public bool ShowCompletedBuilds
		{
			get{ return m_bShowCompletedBuilds; }
			set
			{
				if( m_bShowCompletedBuilds == value )
					return;
				m_bClassDataDirty = true;
				m_bShowCompletedBuilds = value;
			}
		}
		public bool ShowArchivedBuilds
		{
			get{ return m_bShowArchivedBuilds; }
			set
			{
				if( m_bShowArchivedBuilds == value )
					return;
				m_bClassDataDirty = true;
				m_bShowArchivedBuilds = value;
			}
		}
		public bool ShowLockedBuilds
		{
			get{ return m_bShowLockedBuilds; }
			set
			{
				if( m_bShowLockedBuilds == value )
					return;
				m_bClassDataDirty = true;
				m_bShowLockedBuilds = value;
			}
		}
		public bool FirstRun
		{
			get{ return m_bFirstRun; }
			set
			{
				if( m_bFirstRun == value )
					return;
				m_bFirstRun = value;
				m_bClassDataDirty = true;
			}
		}
		public bool ShowRunningBuilds
		{
			get{ return m_bShowRunningBuilds; }
			set
			{ 
				if( m_bShowRunningBuilds == value )
					return;
				m_bClassDataDirty = true;
				m_bShowRunningBuilds = value;
			}
		}
		public bool ShowWaitingBuilds
		{
			get{ return m_bShowWaitingBuilds; }
			set
			{ 
				if( m_bShowWaitingBuilds == value )
					return;
				m_bClassDataDirty = true;
				m_bShowWaitingBuilds = value;
			}
		}

		public ManagementConsoleSettings[] ManagementConsoleList
		{
			get
			{
				// Sorts the backing list in place by the elements' own ordering, so the stored
				// order changes too, then copies it into a new array; replacing entries in that
				// array does not alter the list.
				m_ManagementConsoleArray.Sort();
				ManagementConsoleSettings[] ManagementConsoleCopy = new ManagementConsoleSettings[m_ManagementConsoleArray.Count];
				for( int i =0; i < m_ManagementConsoleArray.Count; i++ )
				{
					ManagementConsoleCopy[i] = (ManagementConsoleSettings)m_ManagementConsoleArray[i];
				}
				return ManagementConsoleCopy;
			}
			set
			{
				// Replaces the whole list, keeping the given array order until the next read sorts
				// it.
				m_ManagementConsoleArray.Clear();
				m_ManagementConsoleArray.AddRange( value );
			}
		}

		public bool ShowConsoleExplorerWindow
		{
			get{ return m_bShowConsoleExplorerWindow; }
			set
			{
				if( m_bShowConsoleExplorerWindow == value )
					return;
				m_bShowConsoleExplorerWindow = value;
				m_bClassDataDirty = true;
			}
		}
		public bool ShowBuildLogWindow
		{
			get{ return m_bShowBuildLogWindow; }
			set
			{
				if( m_bShowBuildLogWindow == value )
					return;
				m_bShowBuildLogWindow = value;
				m_bClassDataDirty = true;
			}
		}
		public bool ShowBuildInfoWindow
		{
			get{ return m_bShowBuildInfoWindow; }
			set
			{
				if( m_bShowBuildInfoWindow == value )
					return;
				m_bShowBuildInfoWindow = value;
				m_bClassDataDirty = true;
			}
		}
		
		public string SettingsDirectory
		{
			get{ return m_sSettingsDirectory; }
		}
		#endregion

		#region static properties
		[System.Xml.Serialization.XmlIgnore]
		public static Settings StaticSettings
		{
			get{ return s_Settings; }
			set{ s_Settings = value; }
		}
		[System.Xml.Serialization.XmlIgnore]
		public static ResourceManager ResourceManager
		{
			get{ return s_ResourceManager; }
		}
		#endregion	
	
		#region constructors

		public Settings()
		{
			// The path becomes LocalApplicationData, then company, then title, then Settings.xml,
			// read from the assembly attributes; a missing attribute leaves an empty string, which
			// Path.Combine drops, so with no company the file sits directly under
			// LocalApplicationData and title.
			string appDataDir = System.Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData );
			Assembly asm = Assembly.GetExecutingAssembly();
			object [] oaAttributes = asm.GetCustomAttributes( true );
			string strCompany = "";
			string strTitle = "";
			foreach( object obj in oaAttributes )
			{
				if( obj is AssemblyCompanyAttribute )
					strCompany = ((AssemblyCompanyAttribute)obj).Company;
				if( obj is AssemblyTitleAttribute )
					strTitle = ((AssemblyTitleAttribute)obj).Title;
			}
			string companyDir = System.IO.Path.Combine( appDataDir, strCompany );
			m_sSettingsDirectory = System.IO.Path.Combine( companyDir, strTitle );
			m_sClassInstancePath = System.IO.Path.Combine( m_sSettingsDirectory, "Settings.xml" );
		
		
			// Defaults: all three windows and the completed, running and waiting lists are shown;
			// archived and locked builds are hidden.
			m_bShowConsoleExplorerWindow = true;
			m_bShowBuildLogWindow = true;
			m_bShowBuildInfoWindow = true;

			m_bShowCompletedBuilds = true;
			m_bShowRunningBuilds = true;
			m_bShowWaitingBuilds = true;

			m_bShowArchivedBuilds = false;
			m_bShowLockedBuilds = false;
		
			m_ManagementConsoleArray	= new ArrayList();
			// FirstRun stays true until a caller sets it false or the saved file supplies false.
			m_bFirstRun					= true;
			m_bBuildRefreshEnabled		= false;
			m_nBuildRefreshMinutes		= 10;
		}
		#endregion

		#region static methods
		public static void InitializeSettings()
		{
            // Constructing first sets the file path before ReadFromDisk looks for it; with no file
            // the constructor defaults remain.
            s_Settings = new Settings();
            s_Settings.ReadFromDisk();
		}
		public void AddManagementConsole( ManagementConsoleSettings managementConsole )
		{
			// No duplicate check: the same console can be added twice.
			m_ManagementConsoleArray.Add( managementConsole );
			m_bClassDataDirty = true;
		}
		public bool RemoveManagementConsole( ManagementConsoleSettings consoleToRemove, bool bPromptReflectorDeletes )
		{
			if( consoleToRemove == null )
				throw new System.ArgumentNullException("consoleToRemove" );

			
			// The user is asked only when the console has project reflector settings and prompting
			// is allowed; otherwise it is removed at once.
			if( consoleToRemove.ProjectReflectorSettingsList.Length > 0 )
			{
				if( bPromptReflectorDeletes )
				{
					string caption = s_ResourceManager.GetString("ConsoleDeletionTitle");
					string message = string.Format( s_ResourceManager.GetString("ConsoleDeletionText"), consoleToRemove.Name);
					// Any answer but OK returns false and leaves the list and dirty flag
					// unchanged.
					if( MessageBox.Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning ) != DialogResult.OK )
					{
						return false;
					}
				}
			}
			// Returns true and marks the settings dirty even if the console was not listed, since
			// ArrayList.Remove ignores missing items.
			m_ManagementConsoleArray.Remove( consoleToRemove );
			m_bClassDataDirty = true;

			return true;
		}
		#endregion


		#region class private data
		#endregion

	}
}
