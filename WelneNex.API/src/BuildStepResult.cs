using System;
using System.Collections.Specialized;
using System.Reflection;

namespace WelneNex.API
{
	/// <summary>
	/// An individual build step result.  This class is used only to provide aggregate
	/// summary data about a step over the lifetime of a build, and is not the actual
	/// result for a build step execution.
	/// </summary>
	[Serializable]
	[DatabaseTable("bf_results")]
	public sealed partial class BuildStepResult : WelneNexObject
	{
		#region public properties

		/// <summary>
		/// Gets the Build the build step result is part of.
		/// </summary>
		public Build Build
		{
			get
			{
				return m_Build;
			}
		}

		/// <summary>
		/// Gets the project which called the steps if it was part of a subtree.
		/// </summary>
		public Project Caller
		{
			get
			{
				
				// Each getter syncs first, so reading any property of an unsynched result triggers
				// a database read keyed on the build and step ids.
				if (!m_bSynched)
				{
					Sync();
				}

				// The project is looked up once and kept; an invalid caller id leaves it null.
				if (m_Caller == null
					&& m_nCallerProjectID != InvalidIDValue)
				{					
					m_Caller = m_ManagementConsole.GetCachedProject(
						m_nCallerProjectID);
				}

				return m_Caller;
			}
		}

		/// <summary>
		/// Gets the idnetifier of the step associatied with this build step result.
		/// </summary>
		/// <remarks>
		/// This property is internal since it is important not to rely upon the static
		/// identifier of the step, since this may change given different project editors.
		/// </remarks>
		internal uint StepID
		{
			get
			{
				return m_nStepID;
			}
		}

		/// <summary>
		/// Gets the user which ran the step.
		/// </summary>
		public User Owner
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				// The owner is looked up once through the console cache; an invalid user id leaves
				// it null.
				if (m_UserOwner == null
					&& m_nUserIDOwner != InvalidIDValue)
				{					
					m_UserOwner = m_ManagementConsole.GetCachedUser(m_nUserIDOwner);
				}

				return m_UserOwner;
			}
		}

		/// <summary>
		/// Gets the time the step ran in the build.
		/// </summary>
		public System.DateTime StartTime
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_StartTime;
			}
		}

		/// <summary>
		/// Gets the duration the step ran for during the build.
		/// </summary>
		public System.TimeSpan Duration
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_Duration;
			}
		}

		/// <summary>
		/// Gets the result of the step during the build.
		/// </summary>
		public Build.Result Result
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_nResult;
			}
		}

		/// <summary>
		/// Gets the directory in which the step was run during the build.
		/// </summary>
		/// <remarks>
		/// If this directory is a relative path, it is relative to the source root of the Project.
		/// </remarks>
		public string Directory
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_sDirectory;
			}
		}

		/// <summary>
		/// Gets the command line text of the step.
		/// </summary>
		public string Command
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_sCommand;
			}
		}

		/// <summary>
		/// Gets the environment settings used by the step during the build.
		/// </summary>
		public Environ Environ
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				// An invalid environment id always yields null and clears any earlier object, so a
				// resync that drops the environment is reflected.
				if (m_nEnvironID == InvalidIDValue)
				{
					m_Environ = null;
				}
				else if (m_Environ == null)
				{
					m_Environ = m_ManagementConsole.GetCachedEnviron(m_nEnvironID);
				}

				return m_Environ;
			}
		}

		/// <summary>
		/// Gets the Filter used to detect errors or warnings in the step.
		/// </summary>
		public Filter Filter
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				// Same rule as Environ: an invalid filter id forces null, otherwise the cached
				// filter is fetched once.
				if (m_nFilterID == InvalidIDValue)
				{
					m_Filter = null;
				}
				else if (m_Filter == null)
				{
					m_Filter = m_ManagementConsole.GetCachedFilter(m_nFilterID);
				}

				return m_Filter;
			}
		}

		/// <summary>
		/// Gets the inline project that will be run by this step.
		/// </summary>
		public Project ProjectInline
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				// An invalid inline project id forces null; otherwise the project is fetched once
				// and reused.
				if (m_nProjectIDInline == InvalidIDValue)
				{
					m_ProjectInline = null;
				}
				else if (m_ProjectInline == null)
				{
					m_ProjectInline = m_ManagementConsole.GetCachedProject(m_nProjectIDInline);
				}

				return m_ProjectInline;
			}
		}

		/// <summary>
		/// Gets the name of the step.
		/// </summary>
		public string Name
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_sName;
			}
		}

		/// <summary>
		/// Gets the Group object for the pass notification group for this step if there
		/// is one, otherwise null.
		/// </summary>
		public Group GroupPassNotify
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				// The literal group name "None" means no notification group, so null is returned
				// rather than a lookup by that name.
				if (m_sGroupNamePassNotify == "None")
				{
					m_GroupPassNotify = null;
				}
				else if(m_GroupPassNotify == null)
				{
					m_GroupPassNotify = m_ManagementConsole.GetCachedGroup(m_sGroupNamePassNotify);
				}

				return m_GroupPassNotify;
			}
		}

		/// <summary>
		/// Gets the Group object for the fail notification group for this step if there
		/// is one, otherwise null.
		/// </summary>
		public Group GroupFailNotify
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				// As for the pass group, "None" means no fail notification group.
				if (m_sGroupNameFailNotify == "None")
				{
					m_GroupFailNotify = null;
				}
				else if(m_GroupFailNotify == null)
				{
					m_GroupFailNotify = m_ManagementConsole.GetCachedGroup(m_sGroupNameFailNotify);
				}

				return m_GroupFailNotify;
			}
		}

		/// <summary>
		/// Gets the action to perform when the step fails.
		/// </summary>
		public Step.OnFailAction StepOnFailAction
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_nOnFailAction;
			}
		}

		/// <summary>
		/// Gets a Server object for the server of the step.  This may return null if no server is set.
		/// </summary>
		public Server Server
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				// Only an empty server name means no server; a null name is not treated that way
				// here and goes on to the cache lookup.
				if (m_sServerName == string.Empty)
				{
					m_Server = null;
				}
				else if (m_Server == null)
				{
					m_Server = m_ManagementConsole.GetCachedServer(m_sServerName);
				}

				return m_Server;
			}
		}

		/// <summary>
		/// Gets a value indicating if the step can be rund on a thread apart from the build process itself.
		/// </summary>
		public Step.ThreadableProperty StepThreadableProperty
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_nThreadableProperty;
			}
		}

		/// <summary>
		/// Gets a value indicating if the directory is an absolute path.
		/// </summary>
		public bool AbsolutePath
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_bAbsolutePath;
			}
		}

		/// <summary>
		/// Gets a value indicating how long WelneNex will wait for the 
		/// step to complete on a server before the step is considered 
		/// to have timed out.
		/// </summary>
		public System.TimeSpan Timeout
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_Timeout;
			}
		}

		/// <summary>
		/// Gets the value indicating whether the step is distribute.
		/// </summary>
		/// <remarks>
		/// When teh value is true, WelneNex broadcasts the command to all
		/// Resource servers in a group.
		/// </remarks>
		public bool Broadcast
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_bBroadcast;
			}
		}

		/// <summary>
		/// Gets the set of changers the step will be notify when run according to
		/// the pass/fail state of the step during a build.
		/// </summary>
		public Step.NotifyChangers StepNotifyChangers
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_nNotifyChangers;
			}
		}

		/// <summary>
		/// Gets the project to run if the step passes during a build.
		/// </summary>
		public Project ProjectPassChain
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				// The stored column packs the chain project id with wait information in its sign,
				// so the absolute value is taken as the id. For example -42 and 42 both fetch
				// project 42.
				if (m_nProjectIDPassChainAndWaitInfo == InvalidIDValue)
				{
					m_ProjectPassChain = null;
				}
				else if(m_ProjectPassChain == null)
				{
					m_ProjectPassChain = m_ManagementConsole.GetCachedProject((uint)Math.Abs(m_nProjectIDPassChainAndWaitInfo));
				}

				return m_ProjectPassChain;
			}
		}

		/// <summary>
		/// Determines whether the WelneNex server waits for the pass project
		/// to complete running before beginning to run the current step.
		/// </summary>
		public bool ProjectPassChainWait
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_bProjectPassChainWait;
			}
		}

		/// <summary>
		/// Gets the project to run if the step fails during a build.
		/// </summary>
		public Project ProjectFailChain
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				if (m_nProjectIDFailChainAndWaitInfo == InvalidIDValue)
				{
					m_ProjectFailChain = null;
				}
				else if(m_ProjectFailChain == null)
				{
					// Same packing as the pass chain: the sign is dropped before the id is used.
					m_ProjectFailChain = m_ManagementConsole.GetCachedProject((uint)Math.Abs(m_nProjectIDFailChainAndWaitInfo));
				}

				return m_ProjectFailChain;
			}
		}

		/// <summary>
		/// Determines whether the WelneNex server waits for the fail project
		/// to complete running before beginning to run the current step.
		/// </summary>
		public bool ProjectFailChainWait
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				return m_bProjectFailChainWait;
			}
		}

		/// <summary>
		/// Gets a collection of the log data that was generated by the step run during the build.
		/// </summary>
		public BuildLogData[] BuildLogDataList
		{
			get
			{
				
				if (!m_bSynched)
				{
					Sync();
				}

				// Log data is read once and cached; later calls return the same array even if the
				// database changes, until Sync reads the step again.
				if (m_BuildLogData != null)
				{
					return m_BuildLogData;
				}

				string strFilterClause;
				// The older scheme keys log rows by build and step id, newer ones by the unique
				// string id, so the filter clause differs per scheme.
				if (m_ManagementConsole.SchemeVersion == ManagementConsole.DatabaseSchemeVersion.Scheme50)
				{
					strFilterClause = string.Format("WHERE bf_bid={0} AND bf_sid={1} ORDER by bf_lid", m_nBuildID, m_nStepID);				
				}
				else
				{
					// Single quotes are doubled so the id stays inside the SQL string literal; for
					// example a'b becomes a''b.
					strFilterClause = string.Format("WHERE bf_uid='{0}' ORDER by bf_lid",
						m_sLID == null ? null : m_sLID.Replace("'", "''"));
				}

				m_BuildLogData = (BuildLogData[])
					m_ManagementConsole.WelneNexObjectList(typeof(BuildLogData), strFilterClause);

				return m_BuildLogData;
			}
		}

		#endregion public properties

		#region private  properties

		[DatabaseParameter("bf_bid")]
		private uint m_nBuildID = InvalidIDValue;

		/// <summary>
		/// These string ids exist only in the newer database scheme, so they are mapped only there.
		/// </summary>
		[DatabaseParameter("bf_uid", DatabaseSchemeVersions = new ManagementConsole.DatabaseSchemeVersion[] {ManagementConsole.DatabaseSchemeVersion.Scheme70})]
		private string m_sUniqueID = string.Empty;

		[DatabaseParameter("bf_lid", DatabaseSchemeVersions = new ManagementConsole.DatabaseSchemeVersion[] {ManagementConsole.DatabaseSchemeVersion.Scheme70})]
		private string m_sLID = string.Empty;

		[DatabaseParameter("bf_spid")]
		private uint m_nSPID = InvalidIDValue;

		[DatabaseParameter("bf_ssid")]
		private uint m_nSSID = InvalidIDValue;

		[DatabaseParameter("bf_sid")]
		private uint m_nStepID = InvalidIDValue;

		[DatabaseParameter("bf_start")]
		private uint m_nStartTime = 0;

		[DatabaseParameter("bf_duration")]
		private int m_nDuration = 0;

		[DatabaseParameter("bf_result")]
		private string m_sResult = Build.ResultToString(Build.Result.NoData);

		[DatabaseParameter("bf_description")]
		private string m_sName = null;

		[DatabaseParameter("bf_dir")]
		private string m_sDirectory = null;

		[DatabaseParameter("bf_caller")]
		private uint m_nCallerProjectID = InvalidIDValue;

		[DatabaseParameter("bf_eid")]
		private uint m_nEnvironID = InvalidIDValue;

		[DatabaseParameter("bf_did")]
		private uint m_nFilterID = InvalidIDValue;

		[DatabaseParameter("bf_cid")]
		private uint m_nProjectIDInline = InvalidIDValue;

		[DatabaseParameter("bf_command")]
		private string m_sCommand = null;

		[DatabaseParameter("bf_pnotify")]
		private string m_sGroupNamePassNotify = Group.UninitializedGroupName;

		[DatabaseParameter("bf_fnotify")]
		private string m_sGroupNameFailNotify = Group.UninitializedGroupName;

		[DatabaseParameter("bf_onfail")]
		private string m_sOnFailAction = Step.OnFailActionToString(Step.OnFailAction.Continue);

		[DatabaseParameter("bf_resource")]
		private string m_sServerName = null;

		[DatabaseParameter("bf_canbg")]
		private string m_sThreadableProperty = null;

		[DatabaseParameter("bf_absolute")]
		private bool m_bAbsolutePath = false;

		[DatabaseParameter("bf_timeout")]
		private uint m_nTimeout = 0;

		[DatabaseParameter("bf_dist")]
		private bool m_bBroadcast = false;

		/// <summary>
		/// This column exists only in the listed scheme version.
		/// </summary>
		[DatabaseParameter("bf_nchange", DatabaseSchemeVersions = new ManagementConsole.DatabaseSchemeVersion[] {ManagementConsole.DatabaseSchemeVersion.Scheme37})]
		private string m_sNotifyChangers = null;

		[DatabaseParameter("bf_owner")]
		private uint m_nUserIDOwner = InvalidIDValue;

		/// <summary>
		/// Signed because the sign carries wait information alongside the chain project id.
		/// </summary>
		[DatabaseParameter("bf_pcid")]
		private int m_nProjectIDPassChainAndWaitInfo = (int) InvalidIDValue;

		[DatabaseParameter("bf_fcid")]
		private int m_nProjectIDFailChainAndWaitInfo = (int) InvalidIDValue;

		private Build m_Build = null;
		private Step.ThreadableProperty m_nThreadableProperty;
		private Step.NotifyChangers m_nNotifyChangers;
		private DateTime m_StartTime;
		private TimeSpan m_Duration;
		private Build.Result m_nResult;
		private Project m_Caller;
		private Filter m_Filter;
		private Project m_ProjectInline;
		private Group m_GroupPassNotify;
		private Group m_GroupFailNotify;
		private Step.OnFailAction m_nOnFailAction;
		private Server m_Server;
		private TimeSpan m_Timeout;
		private Environ m_Environ;
		private User m_UserOwner;
		private Project m_ProjectPassChain;
		private bool m_bProjectPassChainWait;
		private Project m_ProjectFailChain;
		private bool m_bProjectFailChainWait;
		private BuildLogData[] m_BuildLogData;

		#endregion private  properties

		#region	internal methods
		internal BuildStepResult ()
		{
		}

		#endregion internal methods

		#region public methods

		/// <summary>
		/// Synchronizes the current in-memory build step data with the WelneNex database.
		/// </summary>
		public void Sync ()
		{
			// A result row is identified by build id together with step id; both must be set
			// before syncing.
			string strFilterClause = string.Format("WHERE bf_bid={0} AND bf_sid={1}", 
				m_nBuildID, 
				m_nStepID);
			
			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, strFilterClause);
			
			// PostSync must run after the raw columns are loaded, since it turns them into the
			// typed values the getters return.
			PostSync();
		}

		#endregion public methods

		#region static  members

		private static readonly NameValueCollection classMemberToDBName = null;
		private static readonly string validFields = null;
		private static readonly FieldInfo[] databaseKeyFields = null;
		private static readonly string tableName = null;
		/// <summary>
		/// Initializing the static mapping through a field initializer makes it run once per type
		/// before the statics are used.
		/// </summary>
		private static readonly bool staticsInitialized = InitializeStatics(typeof(BuildStepResult));
		#endregion	
	}
}
