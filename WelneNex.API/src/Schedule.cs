/*
 * Represents a scheduled run stored as a row of the bf_cron table and reached through a
 * ManagementConsole. An instance starts with only its name, and any other getter first calls Sync
 * when m_bSynched is false, which fills the attributed fields using the per-type metadata prepared
 * for Schedule by InitializeStatics. Related Project, User, Environ, Server and Class objects come
 * from the console's caches by the synced IDs or names and are kept until those keys change.
 * Create, Delete and Reset send command argument collections through ExecuteAPICall.
 */
namespace WelneNex.API
{
	using System;
	using System.Collections.Specialized;
	using System.Resources;
	using System.Reflection;
	using System.Xml.XPath;


	#region Schedule Class

	[Serializable]

	[DatabaseTable("bf_cron")]
	public sealed class Schedule : WelneNexObject
	{
		#region Member Variables

		/// <summary>
		/// Each DatabaseParameter names the bf_cron column whose value Sync places in the field
		/// below it.
		/// </summary>
		[DatabaseParameter("bf_cid")]
		private uint					m_nDatabaseID						= InvalidIDValue;
		/// <summary>
		/// This is the only field marked DatabaseKey here, so Sync identifies the row by this
		/// description rather than by bf_cid.
		/// </summary>
		[DatabaseParameter("bf_description", DatabaseKey = true)]
		private string					m_sName								= null;
		[DatabaseParameter("bf_env")]
		private string					m_sCustomEnviron					= null;
		[DatabaseParameter("bf_active")]
		private bool					m_bActive							= true;
		[DatabaseParameter("bf_minute")]
		private string					m_sMinute							= null;
		[DatabaseParameter("bf_hour")]
		private string					m_sHour								= null;
		[DatabaseParameter("bf_dom")]
		private string					m_sDayOfMonth						= null;
		[DatabaseParameter("bf_month")]
		private string					m_sMonth							= null;
		[DatabaseParameter("bf_dow")]
		private string					m_sDayOfWeek						= null;
		[DatabaseParameter("bf_nextrun")]
		private uint					m_nNextRun							= 0;
		[DatabaseParameter("bf_pid")]
		private uint					m_nProjectID						= InvalidIDValue;
		[DatabaseParameter("bf_owner")]
		private uint					m_nUserIDOwner						= InvalidIDValue;
		[DatabaseParameter("bf_eid")]
		private uint					m_nEnvironID						= InvalidIDValue;
		[DatabaseParameter("bf_server")]
		private string					m_sServerName						= null;
		[DatabaseParameter("bf_class")]
		private string					m_sClassName						= null;

		#endregion

		#region Cached Members

		/// <summary>
		/// Objects resolved from the console caches; each getter compares the cached object's key
		/// with the synced key and fetches again on a mismatch.
		/// </summary>
		private Project					m_Project							= null;
		private User					m_UserOwner							= null;
		private Environ					m_Environ							= null;
		private Server					m_Server							= null;
		private Class					m_Class								= null;

		#endregion

		#region Constructors

		internal Schedule() {}

		/// <summary>
		/// Stores only the name; nothing is read from the database until a getter or Sync runs.
		/// </summary>
		public Schedule(ManagementConsole managementConsole, string name) : base(managementConsole)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			m_sName = name;
		}

		#endregion

		#region Properties

		public string Name { get { return m_sName; } }

		/// <summary>
		/// Holds InvalidIDValue until Sync has loaded bf_cid, which is why the getter syncs before
		/// returning it.
		/// </summary>
		internal uint DatabaseID
		{
			get
			{
				if (!m_bSynched)
					Sync();
				
				return m_nDatabaseID;
			}
		}

		public Project Project
		{
			get
			{
				if (!m_bSynched)
					Sync();

				// If a Sync changes bf_pid from 5 to 7, m_Project still holds project 5, its
				// DatabaseID no longer matches, and this read fetches project 7 from the cache.
				if (m_Project == null || m_Project.DatabaseID != m_nProjectID)
					m_Project = m_ManagementConsole.GetCachedProject(m_nProjectID);

				return m_Project;
			}
		}

		public User UserOwner
		{
			get
			{
				if (!m_bSynched)
					Sync();
				
				if (m_UserOwner == null || m_UserOwner.DatabaseID != m_nUserIDOwner)
					m_UserOwner = m_ManagementConsole.GetCachedUser(m_nUserIDOwner);

				return m_UserOwner;
			}
		}

		public Environ Environ
		{
			get
			{
				if (!m_bSynched)
					Sync();
				
				if (m_Environ == null || m_Environ.DatabaseID != m_nEnvironID)
					m_Environ = m_ManagementConsole.GetCachedEnviron(m_nEnvironID);

				return m_Environ;
			}
		}

		public string CustomEnviron 
		{ 
			get 
			{ 
				if (!m_bSynched)
					Sync();
				
				return m_sCustomEnviron; 
			} 
		}

		public bool Active 
		{ 
			get 
			{ 
				if (!m_bSynched)
					Sync();
				
				return m_bActive; 
			} 
		}

		public string Minute 
		{ 
			get 
			{ 
				if (!m_bSynched)
					Sync();
				
				return m_sMinute; 
			} 
		}

		public string Hour 
		{ 
			get 
			{ 
				if (!m_bSynched)
					Sync();
				
				return m_sHour; 
			} 
		}

		public string DayOfMonth 
		{ 
			get 
			{ 
				if (!m_bSynched)
					Sync();
				
				return m_sDayOfMonth; 
			} 
		}

		public string Month 
		{ 
			get 
			{ 
				if (!m_bSynched)
					Sync();
				
				return m_sMonth; 
			} 
		}

		public string DayOfWeek 
		{ 
			get 
			{ 
				if (!m_bSynched)
					Sync();
				
				return m_sDayOfWeek; 
			} 
		}
		
		public uint NextRun 
		{ 
			get 
			{ 
				if (!m_bSynched)
					Sync();
				
				return m_nNextRun; 
			} 
		}


		public Server Server
		{
			get
			{
				if (!m_bSynched)
					Sync();

				// Server and Class are matched by name rather than by ID, so a changed bf_server
				// or bf_class value causes a fresh cache lookup.
				if (m_Server == null || m_Server.Name != m_sServerName)
					m_Server = m_ManagementConsole.GetCachedServer(m_sServerName);

				return m_Server;
			}
		}

		public Class Class
		{
			get
			{
				if (!m_bSynched)
					Sync();

				if (m_Class == null || m_Class.Name != m_sClassName)
					m_Class = m_ManagementConsole.GetCachedClass(m_sClassName);

				return m_Class;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Project is required because its ID fills PID and its Server is used when server is null;
		/// when classSchedule or environ is null, its argument is left out entirely.
		/// </summary>
		public static Schedule Create(
			ManagementConsole managementConsole, 
			string name,
			Project project,
			User userOwner,
			Environ environ,
			string customEnviron,
			string minute,
			string hour,
			string dayOfMonth,
			string month,
			string dayOfWeek,
			Server server,
			Class classSchedule)
		{
			if (project == null)
				throw new ArgumentNullException("project");

			NameValueCollection args = new NameValueCollection();
			args.Add("Command", "AddSchedule");
			args.Add("Description", name);
			args.Add("PID", project.DatabaseID.ToString());
			
			if (classSchedule != null)
				args.Add("RunClass", classSchedule.Name);
			
			if (environ != null)
				args.Add("EID", environ.DatabaseID.ToString());
			
			if (server == null)
				server = project.Server;

			args.Add("Server", server.Name);
			args.Add("Minute", minute);
			args.Add("Hour", hour);
			args.Add("DayOfMonth", dayOfMonth);
			args.Add("Month", month);
			args.Add("WeekDay", dayOfWeek);
			args.Add("Env", customEnviron);
			args.Add("Owner", userOwner.DatabaseID.ToString());

			//Execute the call
			managementConsole.ExecuteAPICall(args);
			// The result of the call is not used; the schedule list is resynced and the first
			// entry whose Name equals name is returned, or null if none matches.
			foreach(Schedule s in managementConsole.SyncScheduleList() )
			{
				if(s.Name == name)
				{
					return s;
				}
			}
			return null;
		}

		/// <summary>
		/// Syncs first because an instance built from a name has no bf_cid yet, and the command
		/// identifies the schedule by that ID under the SID key.
		/// </summary>
		public void Delete()
		{
			if (!m_bSynched)
				Sync();

			NameValueCollection args = new NameValueCollection();
			args.Add("Command", "DeleteSchedule");
			args.Add("SID", m_nDatabaseID.ToString());

			m_ManagementConsole.ExecuteAPICall(args);
		}

		/// <summary>
		/// Same ID lookup as Delete, but the ID is sent under the argument named Reset.
		/// </summary>
		public void Reset()
		{
			if (!m_bSynched)
				Sync();

			NameValueCollection args = new NameValueCollection();
			args.Add("Command", "ResetSchedule");
			args.Add("Reset", m_nDatabaseID.ToString());

			m_ManagementConsole.ExecuteAPICall(args);
		}

		#endregion

		#region Synchronization Methods

		/// <summary>
		/// Passes this type's column list, member-to-column map, key fields and table name to the
		/// shared base Sync, with null as the final argument.
		/// </summary>
		public void Sync()
		{
			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, null);
		}

		#endregion

		#region Static Members

		/// <summary>
		/// Per-type metadata for Sync; the staticsInitialized initializer hands typeof(Schedule) to
		/// InitializeStatics when the class's statics run.
		/// </summary>
		static private readonly NameValueCollection classMemberToDBName;
		static private readonly string validFields;
		static private readonly System.Reflection.FieldInfo[] databaseKeyFields = null;
		static private readonly string tableName;

		static bool staticsInitialized = WelneNexObject.InitializeStatics(typeof(Schedule));

		#endregion
	}

	#endregion
}
