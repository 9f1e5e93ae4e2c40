using System;
using System.Collections.Specialized;
using System.Data;
using System.Reflection;
using System.Text;
using System.Resources;

namespace WelneNex.API
{
	/// <summary>
	/// Summary description for Class.
	/// </summary>
	[Serializable]
	[DatabaseTable("bf_classes")]
	public sealed class Class : WelneNexObject
	{
		#region public enums

		/// <summary>
		/// Keep rule for archived builds; it is stored in the database as a string.
		/// </summary>
		public enum BuildKeepType
		{
			AnyBuild = 0,  // keep any build, but purge by BuildPurgeType
			OnlyFailed = 1, // keep only failed builds and purge by BuildPurgeType
			OnlyPassed = 2, // keep only passed builds and purge by BuildPurgeType
			Keep1Pass = 3, // keep last passed build for each project
		};

		/// <summary>
		/// Purge scope; stored in the database as a one-letter code.
		/// </summary>
		public enum BuildPurgeType : int
		{
			Everything = 0, // purge whole build
			ConsoleData = 1, // only purge build's console data 
			LogsAndFiles = 2, // purge by logs and all files but keep build console data
			Logs = 3, // only purge log fil0es
			Files = 4 // purge all but logs fil0es
		};

		#endregion public enums

		#region public properties

		/// <summary>
		/// Gets the access level of the class.
		/// </summary>
		public Access Access
		{
			get
			{				
				if (!m_bSynched)
				{
					Sync();
				}
				
				// The cached access is refetched whenever its id no longer matches the synced
				// access id.
				if (m_Access == null
					|| m_Access.DatabaseID != m_nAccessID)
				{					
					m_Access = m_ManagementConsole.GetCachedAccess(m_nAccessID);
				}
				return m_Access;
			}
		}

		/// <summary>
		/// Gets the Project object for the project to run if there is one, otherwise null.
		/// </summary>
		/// <remarks>
		/// The returned value may be null if a purge chain has not been set for the object.
		/// </remarks>
		public Project ProjectPurgeChain
		{
			get
			{				
				if (!m_bSynched)
				{
					Sync();
				}
				
				// An invalid purge chain id yields null; otherwise the project is refetched
				// whenever its id changes.
				if (m_nPurgeChainID == InvalidIDValue)
				{
					m_ProjectPurgeChain = null;
				}
				else if(m_ProjectPurgeChain == null
					|| m_ProjectPurgeChain.DatabaseID != m_nPurgeChainID)
				{
					m_ProjectPurgeChain = m_ManagementConsole.GetCachedProject(
						m_nPurgeChainID);
				}

				return m_ProjectPurgeChain;
			}
		}
		
		/// <summary>
		/// Gets the name of the class.
		/// </summary>
		public string Name
		{
			get
			{				
				return m_sName;
			}
		}

		/// <summary>
		/// Gets the archive keep count for the class.
		/// </summary>
		/// <remarks>
		/// If the value is Class.keepCountInfinite, then an infinite quantity will be archived.
		/// Conversely, if the value is 0, then no records will be archived.  Any other value
		/// results in the quantity of archived records within the boundaries of the KeepType
		/// and KeepDays properties.
		/// </remarks>
		public uint KeepCount
		{
			get
			{				
				if (!m_bSynched)
				{
					Sync();
				}
				return m_nKeepCount;
			}
		}		

		/// <summary>
		/// Gets the value indicating how to keep builds during an archive.
		/// </summary>
		public BuildKeepType KeepType
		{
			get
			{				
				if (!m_bSynched)
				{
					Sync();
				}
				return m_nBuildKeepType;
			}
		}

		/// <summary>
		/// Gets the value indicating the number of days to keep builds during an archive.
		/// </summary>
		/// <remarks>
		/// If the value is keepDaysNever_, then builds will always be archived
		/// according to the KeepCount and KeepType properties.
		/// </remarks>
		public uint KeepDays
		{
			get
			{				
				if (!m_bSynched)
				{
					Sync();
				}
				return m_nKeepDays;
			}
		}	
		
		/// <summary>
		/// Gets a value indicating what parts of the build to purge later during a purge operation.
		/// </summary>
		public BuildPurgeType PurgeType
		{
			get
			{				
				if (!m_bSynched)
				{
					Sync();
				}
				return m_nBuildPurgeType;
			}
		}	
		
		/// <summary>
		/// Gets a value indicating whether a purge operation also deletes build data,
		/// or layers it in the database.
		/// </summary>
		public bool DelChanges
		{
			get
			{				
				if (!m_bSynched)
				{
					Sync();
				}
				return m_bDelChanges;
			}
		}	

		#endregion public properties

		#region	internal methods

		internal Class()
		{
		}

		#endregion internal methods

		#region public methods

		/// <summary>
		/// Creates a new class for use by WelneNex.  
		/// </summary>
		/// <param name="managementConsole">A ManagementConsole instance.</param>
		/// <param name="name">A unique name for the class.</param>
		public Class(ManagementConsole managementConsole, string name):base(managementConsole)
		{
			// The name is the database key for a class, so it is required.
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			m_sName = name;
			m_nAccessID = InvalidIDValue;
			m_nPurgeChainID = InvalidIDValue;
			// Both constants are 0, so a new class starts with a keep count and keep days of 0.
			m_nKeepCount = keepCountInfinite;
			m_nKeepDays = keepDaysNever;
			// Null type strings are left to be filled by a sync.
			m_sBuildKeepType = null;
			m_sBuildPurgeType = null;
			m_bDelChanges = false;
		}

		/// <summary>
		/// Creates a new Class to use with WelneNex.
		/// </summary>
		/// <param name="managementConsole">A ManagementConsole instance.</param>
		/// <param name="name">A unique name for the Class.</param>
		/// <param name="access">An Access instance.</param>
		/// <param name="keepCount">The numer of builds to archive.</param>
		/// <param name="buildKeepType">A value indicating how to keep the archived builds.</param>
		/// <param name="keepDays">The number of days to keep the archived builds.</param>
		/// <param name="buildPurgeType">A value indicating what parts of the build to purge.</param>
		/// <param name="purgeChain">The Project to run to purge the archived builds.</param>
		/// <returns>A Class instance.</returns>
		/// <remarks>
		/// This method adds a new Class to WelneNex.
		/// </remarks>
		public static Class Create(ManagementConsole managementConsole, string name,
			Access access,
			uint keepCount, BuildKeepType buildKeepType, uint keepDays, BuildPurgeType buildPurgeType,
			Project purgeChain)
		{

			NameValueCollection nvc = new NameValueCollection();
			nvc.Add("Command", "AddClass");
			nvc.Add("Name", name);

			// A null access falls back to the console's default access.
			if (access == null)
			{
				access = managementConsole.DefaultAccess;
			}

			nvc.Add("Level", access.DatabaseID.ToString());

			nvc.Add("MaxBuilds", keepCount.ToString());

			nvc.Add("PurgeRule", BuildKeepTypeToString(buildKeepType));
			nvc.Add("PurgeDays", keepDays.ToString());

			nvc.Add("Precious", BuildPurgeTypeToString(buildPurgeType));

			// Without a purge chain project, the invalid id value is sent.
			uint id = (purgeChain == null? InvalidIDValue : purgeChain.DatabaseID);
			nvc.Add("PID", id.ToString());

			managementConsole.ExecuteAPICall(nvc);
			
			//Refresh the Cached Global so this new one will pop right into it.
			managementConsole.SyncClassList();

			Class theNewClass = managementConsole.GetCachedClass(name);

			return theNewClass;
		}

		/// <summary>
		/// Deletes the class from the WelneNex database.
		/// </summary>
		public void Delete()
		{
			NameValueCollection nvc = new NameValueCollection();
			nvc.Add("Command", "DeleteClass");
			// The server identifies the class to delete by its name.
			nvc.Add("Name", m_sName);

			m_ManagementConsole.ExecuteAPICall(nvc);
		}

		/// <summary>
		/// Synchronizes the current in-memory class data with the WelneNex database.
		/// </summary>
		public void Sync()	
		{			
			// No filter clause is passed; the key field attribute on the name identifies the row.
			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, null);

			PostSync();
		}

		#endregion public methods

		#region	internal  methods

		internal void PostSync()
		{
			// Unknown strings throw, so a sync fails on any keep or purge code these tables do not
			// list.
			m_nBuildKeepType = StringToBuildKeepType(m_sBuildKeepType);
			m_nBuildPurgeType = StringToBuildPurgeType(m_sBuildPurgeType);
		}

		#endregion internal

		#region static  methods

		/// <summary>
		/// These strings are what the server stores; they must match StringToBuildKeepType for
		/// values to round-trip.
		/// </summary>
		private static string BuildKeepTypeToString (BuildKeepType buildKeepType)
		{
			switch (buildKeepType)
			{
				case BuildKeepType.AnyBuild:
					return "AnyBuild";
				case BuildKeepType.Keep1Pass:
					return "KeepPass";
				case BuildKeepType.OnlyFailed:
					return "Passed";
				case BuildKeepType.OnlyPassed:
					return "Only Passed";
				default:
					throw new ArgumentException(WelneNexObject.s_ResourceManager.GetString("UnrecognizedValue") + "buildKeepType: " + buildKeepType.ToString(), "buildKeepType");
			}
		}

		/// <summary>
		/// Each string here maps back to one enum value; unlisted strings throw ArgumentException.
		/// </summary>
		private static BuildKeepType StringToBuildKeepType (string buildKeepType)
		{
			switch (buildKeepType)
			{
				case "AnyBuild":
					return BuildKeepType.AnyBuild;
				case "KeepPass":
					return BuildKeepType.Keep1Pass;
				case "Passed":
					return BuildKeepType.OnlyFailed;
				case "Only Passed":
					return BuildKeepType.OnlyPassed;
				default:
					throw new ArgumentException(WelneNexObject.s_ResourceManager.GetString("UnrecognizedValue") + "buildKeepType: " + buildKeepType, "buildKeepType");
			}
		}

		/// <summary>
		/// One-letter codes written to the server; they must stay in step with
		/// StringToBuildPurgeType.
		/// </summary>
		private static string BuildPurgeTypeToString(BuildPurgeType buildPurgeType)
		{
			switch (buildPurgeType)
			{
				case BuildPurgeType.ConsoleData:
					return "B";
				case BuildPurgeType.Everything:
					return "E";
				case BuildPurgeType.Files:
					return "F";
				case BuildPurgeType.Logs:
					return "L";
				case BuildPurgeType.LogsAndFiles:
					return "D";
				default:
					throw new ArgumentException(WelneNexObject.s_ResourceManager.GetString("UnrecognizedValue") + "buildPurgeType: " + buildPurgeType.ToString(), "buildPurgeType");
			}
		}

		/// <summary>
		/// Reverse of BuildPurgeTypeToString; any other code, including null, throws.
		/// </summary>
		private static BuildPurgeType StringToBuildPurgeType (string buildPurgeType)
		{
			switch (buildPurgeType)
			{
				case "B":
					return BuildPurgeType.ConsoleData;
				case "E":
					return BuildPurgeType.Everything;
				case "F":
					return BuildPurgeType.Files;
				case "L":
					return BuildPurgeType.Logs;
				case "D":
					return BuildPurgeType.LogsAndFiles;
				default:
					throw new ArgumentException(WelneNexObject.s_ResourceManager.GetString("UnrecognizedValue") + "buildPurgeType: " + buildPurgeType, "buildPurgeType");
			}
		}

		#endregion static methods

		#region private  properties

		/// <summary>
		/// The name is the key column used to find this class's row.
		/// </summary>
		[DatabaseParameter("bf_name", DatabaseKey=true)]
		private string m_sName;

		[DatabaseParameter("bf_level")]
		private uint m_nAccessID;

		[DatabaseParameter("bf_pid")]
		private uint m_nPurgeChainID;

		[DatabaseParameter("bf_archive_days")]
		private uint m_nKeepCount;

		[DatabaseParameter("bf_purge_days")]
		private uint m_nKeepDays;

		[DatabaseParameter("bf_archive_server")]
		private string m_sBuildKeepType;

		[DatabaseParameter("bf_precious")]
		private string m_sBuildPurgeType;

		[DatabaseParameter("bf_delchanges")]
		private bool m_bDelChanges;

		internal static readonly ResourceManager	 s_ResourceManager = new ResourceManager("WelneNex.API.TextResources.ClassText", Assembly.GetExecutingAssembly());

		private Project m_ProjectPurgeChain;
		private Access m_Access;
		private BuildKeepType m_nBuildKeepType;
		private BuildPurgeType m_nBuildPurgeType;

		/// <summary>
		/// Both sentinels are 0, so keep days and keep count of 0 carry these special meanings.
		/// </summary>
		private static readonly uint keepDaysNever = 0;
		private static readonly uint keepCountInfinite = 0;

		#endregion private properties

		#region static  members

		private static readonly NameValueCollection classMemberToDBName = null;
		private static readonly string validFields = null;
		private static readonly FieldInfo[] databaseKeyFields = null;
		private static readonly string tableName = null;
		private static readonly bool staticsInitialized = InitializeStatics(typeof(Class));
		#endregion static members
	}
}
