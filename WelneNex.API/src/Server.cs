/*
 * Represents a server row of the bf_servers table, keyed by name and loaded lazily through a
 * ManagementConsole. Getters call Sync when m_bSynched is false; Sync fills the attributed fields
 * through the base class, then PostSync converts the stored bf_publish text into the TransferMode
 * enum, so ServerTransferMode depends on both steps. Access and Environ are looked up in the
 * console caches by their synced IDs and fetched again when those IDs change. Create, Enable,
 * Disable and Delete send named command arguments through ExecuteAPICall, and Create refreshes the
 * server list so the new server can be read back from the cache by name.
 */
namespace WelneNex.API
{
	using System;
	using System.Text;
	using System.Collections.Specialized;
	using System.Resources;
	using System.Reflection;
	using System.Xml.XPath;


	#region Server Class

	[Serializable]
	[DatabaseTable("bf_servers")]
	public sealed class Server : WelneNexObject
	{
		#region Member Variables

		/// <summary>
		/// The key column; Enable, Disable and Delete send this name without syncing, since it is
		/// known from construction.
		/// </summary>
		[DatabaseParameter("bf_name", DatabaseKey = true)]
		private string					m_sName								= null;
		[DatabaseParameter("bf_platform")]
		private string					m_sPoolName							= null;
		[DatabaseParameter("bf_host")]
		private string					m_sHostName							= null;
		[DatabaseParameter("bf_path")]
		private string					m_sRootPath							= null;
		[DatabaseParameter("bf_minfree")]
		private uint					m_nLoadPercent						= 0;
		[DatabaseParameter("bf_count")]
		private uint					m_nCurrentJobs						= 0;
		[DatabaseParameter("bf_jobs")]
		private uint					m_nJobLimit							= 0;
		/// <summary>
		/// Raw bf_publish text; PostSync converts it into m_nTransferMode, which has no column of
		/// its own.
		/// </summary>
		[DatabaseParameter("bf_publish")]
		private string					m_sTransferMode						= null;
		[DatabaseParameter("bf_username")]
		private string					m_sAgentUsername					= null;
		[DatabaseParameter("bf_active")]
		private bool					m_bActive							= true;
		[DatabaseParameter("bf_level")]
		private uint					m_nAccessID							= InvalidIDValue;
		[DatabaseParameter("bf_eid")]
		private uint					m_nEnvironID						= InvalidIDValue;
		[DatabaseParameter("bf_password")]
		private string					m_sAgentPassword					= null;

		#endregion

		#region Access Member Variables/Properties

		private Access					m_Access							= null;
		private Environ					m_Environ							= null;
		private TransferMode			m_nTransferMode;

		#endregion

		#region Enums

		/// <summary>
		/// Each member maps to one lowercase string in TransferModeToString and
		/// StringToTransferMode; All is handled as its own case by both converters.
		/// </summary>
		public enum TransferMode
		{
			None = 0,
			Put = 1,
			Get = 2,
			All = 3
		}

		#endregion

		#region Constructors

		internal Server() { }

		public Server(ManagementConsole managementConsole, string name) : base(managementConsole)
		{ 
			if (name == null)
				throw new ArgumentNullException("name");

			m_sName = name;
		}

		#endregion

		#region Properties

		public string							Name				{ get { return m_sName;	} }
		
		public Access							Access				
		{ 
			get 
			{
				//Get more information if not already synched
				if (!m_bSynched)
					Sync();

				//Create a new instance of access if the cached one is out of date
				if (m_Access == null || m_Access.DatabaseID != m_nAccessID)
					m_Access = m_ManagementConsole.GetCachedAccess(m_nAccessID);

				return m_Access;
			}
		}

		public string							PoolName			{ get { if (!m_bSynched) Sync(); return m_sPoolName; } }
		public string							HostName			{ get { if (!m_bSynched) Sync(); return m_sHostName; } }
		public string							RootPath			{ get { if (!m_bSynched) Sync(); return m_sRootPath; } }
		public uint								LoadPercent			{ get { if (!m_bSynched) Sync(); return m_nLoadPercent; } }
		public uint								JobLimit			{ get { if (!m_bSynched) Sync(); return m_nJobLimit; } }
		public bool								Active				{ get { if (!m_bSynched) Sync(); return m_bActive; } }

		/// <summary>
		/// m_nTransferMode is set only by PostSync, which this class's Sync runs right after
		/// loading bf_publish.
		/// </summary>
		public TransferMode						ServerTransferMode	
		{ 
			get 
			{
				if (!m_bSynched)
					Sync();

				return m_nTransferMode; 
			}
		}


		public Environ							Environ				
		{ 
			get 
			{
				//Get more information if not already synched
				if (!m_bSynched)
					Sync();

				//Create a new instance of environ if the cached one is out of date
				if (m_Environ == null || m_Environ.DatabaseID != m_nEnvironID)
					m_Environ = m_ManagementConsole.GetCachedEnviron(m_nEnvironID);

				return m_Environ;
			}
		}

		public string							AgentUsername		{ get { if (!m_bSynched) Sync(); return m_sAgentUsername; } }
		public string							AgentPassword		{ get { if (!m_bSynched) Sync(); return m_sAgentPassword; } }
		public uint								CurrentJobs			{ get { if (!m_bSynched) Sync(); return m_nCurrentJobs; } }

		#endregion

		#region Comparison and Synchronization Methods

		public void Sync()
		{
			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, null);
			// Must follow the base Sync because the conversion reads the m_sTransferMode it has
			// just loaded; any value other than none, put, get or all makes StringToTransferMode
			// throw, so Sync throws too.
			PostSync();
		}

		internal void PostSync()
		{
			//Convert the transfer mode string to a transfer mode enum
			m_nTransferMode = StringToTransferMode(m_sTransferMode);
		}

		#endregion

		#region Methods

		/// <summary>
		/// transferMode is converted before any call is made, so a value outside the four members,
		/// for example (TransferMode)4, throws ArgumentException and nothing is sent.
		/// </summary>
		public static Server Create(
			ManagementConsole managementConsole,
			string name,
			string hostName,
			Access access, 
			string poolName, 
			string rootPath,
			uint loadPercent,
			uint jobLimit,
			TransferMode transferMode,
			Environ environ,
			string agentUsername,
			string agentPassword)
		{
			//Construct the arguments for the call
			NameValueCollection args = new NameValueCollection();
			args.Add("Command", "AddServer");
			args.Add("name",name );
			
			// A null access falls back to the console's DefaultAccess, so the level argument is
			// always present.
			if (access == null)
				access = managementConsole.DefaultAccess;
			args.Add("level",access.DatabaseID.ToString() );
			
			args.Add("path", rootPath);
			// A null environ is sent as InvalidIDValue in EID rather than being left out, unlike
			// Schedule.Create.
			uint environmentId = (environ == null? InvalidIDValue: environ.DatabaseID);
			args.Add("EID",environmentId.ToString() );
			args.Add("host",hostName );
			args.Add("jobs",jobLimit.ToString() );
			// Argument names follow the bf_servers columns: loadPercent goes out as minfree and
			// poolName as platform, the columns these fields are loaded back from.
			args.Add("minfree",loadPercent.ToString() );
			args.Add("logon",agentUsername );
			args.Add("platform",poolName );
			args.Add("passwd",agentPassword );

			string publishMode = TransferModeToString(transferMode);
			args.Add("publish",publishMode );
			
			//Execute the call
			managementConsole.ExecuteAPICall(args);
			// Refreshes the server cache before the lookup so GetCachedServer can find the server
			// under the name just sent.
			managementConsole.SyncServerList();
			
			Server server = managementConsole.GetCachedServer(name);

			return server;
		}

		/// <summary>
		/// Needs only the name, so no Sync is done; Enable and Disable send it as sname while
		/// Delete sends it as Name.
		/// </summary>
		public void Disable()
		{
			NameValueCollection args = new NameValueCollection();
			args.Add("Command", "DisableServer");
			args.Add("sname", m_sName);
			
			m_ManagementConsole.ExecuteAPICall(args);
		}

		public void Delete()
		{
			NameValueCollection args = new NameValueCollection();
			args.Add("Command", "DeleteServer");
			args.Add("Name",m_sName );

			m_ManagementConsole.ExecuteAPICall(args);
		}

		public void Enable()
		{
			NameValueCollection args = new NameValueCollection();
			args.Add("Command", "EnableServer");
			args.Add("sname", m_sName);
			
			m_ManagementConsole.ExecuteAPICall(args);
		}

		#endregion


		#region Static Members

		static private readonly NameValueCollection classMemberToDBName;
		static private readonly string validFields;
		static private readonly System.Reflection.FieldInfo[] databaseKeyFields = null;
		static private readonly string tableName;
		
		/// <summary>
		/// Runs InitializeStatics for typeof(Server) when the class's statics run, preparing the
		/// metadata the base Sync receives.
		/// </summary>
		static bool staticsInitialized = WelneNexObject.InitializeStatics(typeof(Server));

		#endregion

		#region Private Methods

		/// <summary>
		/// Inverse of StringToTransferMode, e.g. Put gives "put"; a member added to the enum
		/// without a case here reaches the default and throws.
		/// </summary>
		private static string TransferModeToString(TransferMode transferMode)
		{
			switch (transferMode)
			{
				case TransferMode.None:		return "none";
				case TransferMode.Put:		return "put";
				case TransferMode.Get:		return "get";
				case TransferMode.All:		return "all";
				default:					throw new ArgumentException( s_ResourceManager.GetString("UnrecognizedValue") + "transferMode: " + transferMode.ToString(),"transferMode");
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive: "Put" or a null string reaches the default case
		/// and throws ArgumentException, whose message starts with the UnrecognizedValue resource
		/// text.
		/// </summary>
		private static TransferMode StringToTransferMode(string transferMode)
		{
			switch (transferMode)
			{
				case "none":	return TransferMode.None;
				case "put":		return TransferMode.Put;
				case "get":		return TransferMode.Get;
				case "all":		return TransferMode.All;
				default:		throw new ArgumentException( s_ResourceManager.GetString("UnrecognizedValue") + "transferMode: " + transferMode,"transferMode");
			}
		}

		#endregion
	}

	#endregion
}
