using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml.Serialization;

namespace WelneNex.API
{
	[Serializable]
	public sealed class ManagementConsole
	{
		internal static readonly ResourceManager s_ResourceManager = new ResourceManager("WelneNex.API.TextResources.ManagementConsoleText", Assembly.GetExecutingAssembly());

		/// <summary>All sessions begin with token equal to "0".</summary>
		static private readonly string s_UninitializedToken = "0";

		/// <summary>Default server script filename.</summary>
		static private readonly string s_sDEFAULT_BASE = "api.php";

		/// <summary>Size of the buffer to read host response from Internet.</summary>
		static private readonly ushort s_nInternetResponseBufferSize = 4096;

		public enum DatabaseSchemeVersion
		{
			Scheme37,
			Scheme70,
			Scheme50
		}
		
		#region Attributes

		/// <summary>Login used by the api.</summary>
 		private string m_sLogin;
		
		/// <summary>Password used by the api.</summary>
 		private string m_sPassword;

		/// <summary>Domain used by the api.</summary>
		private string m_sDomain;

		/// <summary>Version of the running management console.</summary>
		private string m_sConsoleVersion;

		/// <summary>Session token for user/server communications.</summary>
 		[NonSerialized]
		private string m_sSessionToken;

		/// <summary>Last api error message.</summary>
		private string m_sLastErrorMessage;

		/// <summary>Last api information message.</summary>
		private string m_sLastInfoMessage;

		/// <summary>Dummy object containing informations about last connection.</summary>
		private string m_sLastDataStream;

		/// <summary>Dummy object containing results of the last http request.</summary>
		private string m_sLastHttpResponse;

		/// <summary>Default access to use for API requests.</summary>
		private Access m_DefaultAccess;

		/// <summary>The url to the welnenex server.</summary>
		private Uri m_uriConsoleOriginal;

		/// <summary>Cooked url w/ login and password.</summary>
		private Uri m_uriConsole;

		/// <summary>Source of the last api call.</summary>
		private string m_sClient;

		/// <summary>What version of welnenex we are talking to right now.</summary>
		private DatabaseSchemeVersion m_nDatabaseSchemeVersion;

		/// <summary>List of accesses; created on first use.</summary>
		[NonSerialized]
		private Access[] m_AccessList = null;

		/// <summary>List of language classes; created on first use.</summary>
		[NonSerialized]
		private Class[] m_ClassList = null;

		/// <summary>List of environs; created on first use.</summary>
		[NonSerialized]
		private Environ[] m_EnvironList = null;

		/// <summary>List of filters; created on first use.</summary>
		[NonSerialized]
		private Filter[] m_FilterList = null;

		/// <summary>List of groups; created on first use.</summary>
		[NonSerialized]
		private Group[] m_GroupList = null;

		/// <summary>List of interfaces; created on first use.</summary>
		[NonSerialized]
		private Interface[] m_InterfaceList = null;

		/// <summary>List of projects; created on first use.</summary>
		[NonSerialized]
		private Project[] m_ProjectList = null;

		/// <summary>List of schedules; created on first use.</summary>
		[NonSerialized]
		private Schedule[] m_ScheduleList = null;

		/// <summary>List of servers; created on first use.</summary>
		[NonSerialized]
		private Server[] m_ServerList = null;

		/// <summary>List of users; created on first use.</summary>
		[NonSerialized]
		private User[] m_UserList = null;
		
		#endregion Attributes

		#region Properties

		/// <value>The WelneNex server URL in string format.</value>
		public string WelneNexConsoleURLString
		{
			get
			{
				return m_uriConsoleOriginal.ToString();
			}
			set
			{
				UriBuilder uriBuilder = new UriBuilder( value );

				if( ( uriBuilder.Scheme != Uri.UriSchemeHttp ) && ( uriBuilder.Scheme != Uri.UriSchemeHttps ) )
				{
					throw( new UriFormatException( s_ResourceManager.GetString( "UriInvalidSchemeEText" ) ) );
				}

				if( Uri.CheckHostName( uriBuilder.Host ) == UriHostNameType.Unknown )
				{
					throw( new UriFormatException( uriBuilder.Host + s_ResourceManager.GetString( "UriInvalidHostnameEText" ) ) );
				}

				m_uriConsoleOriginal = uriBuilder.Uri;
			}
		}

		/// <value>The WelneNex version this API is talking to.</value>
		public DatabaseSchemeVersion SchemeVersion
		{
			get
			{
				return( m_nDatabaseSchemeVersion );
			}
		}

		/// <value>Login or username.</value>
		public string Login
		{
			get { return m_sLogin; }
			set { m_sLogin = value; }
		}

		/// <value>Password.</value>
		public string Password
		{
			get { return m_sPassword; }
			set { m_sPassword = value; }
		}

		/// <value>Domain.</value>
		public string Domain
		{
			get { return m_sDomain; }
			set { m_sDomain = value; }
		}

		/// <value>The last API information message.</value>
		internal string LastInfoMessage
		{
			get
			{
				return( m_sLastInfoMessage );
			}
		}

		/// <value>List of <see cref="Access"/> avalaible.</value>
		[XmlIgnore]
		public Access[] Accesses
		{
			get
			{
				if( m_AccessList != null )
				{
					return m_AccessList;
				}
				m_AccessList = (Access[])WelneNexObjectList( typeof( Access ), "");
				return m_AccessList;
			}
		}

		/// <value>List of all <see cref="Build"/>.</value>
		[XmlIgnore]
		public Build[] AllBuilds
		{
			get
			{
				return( GetBuildList( Build.State.Waiting, true, WelneNexObject.InvalidIDValue));
			}
		}

		/// <value>List of completed <see cref="Build"/>.</value>
		[XmlIgnore]
		public Build[] CompletedBuilds
		{
			get
			{
				return( GetBuildList( Build.State.Complete, false, WelneNexObject.InvalidIDValue));			
			}
		}

		/// <value>List of locked <see cref="Build"/>.</value>
		[XmlIgnore]
		public Build[] LockedBuilds
		{
			get
			{
				return( GetBuildList( Build.State.Locked, false, WelneNexObject.InvalidIDValue));			
			}
		}

		/// <value>List of running <see cref="Build"/>.</value>
		[XmlIgnore]
		public Build[] RunningBuilds
		{
			get
			{
				return( GetBuildList( Build.State.Running, false, WelneNexObject.InvalidIDValue));			
			}
		}

		/// <value>List of waiting <see cref="Build"/>.</value>
		[XmlIgnore]
		public Build[] WaitingBuilds
		{
			get
			{
				return( GetBuildList( Build.State.Waiting, false, WelneNexObject.InvalidIDValue ) );			
			}
		}

		/// <value>List of <see cref="Class"/>.</value>
		[XmlIgnore]
		public Class[] Classes
		{
			get
			{
				if( m_ClassList != null )
				{
					return m_ClassList;
				}
				m_ClassList = (Class[])WelneNexObjectList( typeof( Class ), "");
				return m_ClassList;
			}
		}

		/// <value>List of <see cref="Environ"/>.</value>
		[XmlIgnore]
		public Environ[] Environs
		{
			get
			{
				if( m_EnvironList != null )
				{
					return m_EnvironList;
				}
				// Only environs with bf_eid=0 are cached here.
				m_EnvironList = (Environ[])WelneNexObjectList( typeof( Environ ), "WHERE bf_eid=0");
				return m_EnvironList;
			}
		}

		/// <value>List of <see cref="Filter"/>.</value>
		[XmlIgnore]
		public Filter[] Filters
		{
			get
			{
				if( m_FilterList != null )
				{
					return m_FilterList;
				}
				m_FilterList = (Filter[])WelneNexObjectList( typeof( Filter ), "");
				return m_FilterList;
			}
		}

		/// <value>List of <see cref="Group"/>.</value>
		[XmlIgnore]
		public Group[] Groups
		{
			get
			{
				if( m_GroupList != null )
				{
					return m_GroupList;
				}

				NameValueCollection queryParams = new NameValueCollection();
				queryParams.Add( "Command", "APIQueryRecords" );
				queryParams.Add( "Table", "bf_groups" );
				queryParams.Add( "Fields", "distinct bf_name" );
				queryParams.Add( "Clause", "" );

				NameValueCollection nvcHostResponse = ExecuteAPICall( queryParams );
				// Group names come from distinct bf_name values; an empty result gives an empty
				// array, not null.
				int nGroupCount = 0;
				string [] groupNames = nvcHostResponse.GetValues( "bf_name" );
				if( groupNames != null )
				{
					nGroupCount = groupNames.Length;
				}

				m_GroupList = new Group[ nGroupCount ];
				for( int i = 0; i < m_GroupList.Length; ++i )
				{
					m_GroupList[i] = new Group( this, groupNames[i] );
				}
				
				return m_GroupList;
			}
		}
		
		/// <value>List of <see cref="Interface"/>.</value>
		[XmlIgnore]
		public Interface[] Interfaces
		{
			get
			{
				if( m_InterfaceList != null )
				{
					return m_InterfaceList;
				}
				m_InterfaceList = (Interface[])WelneNexObjectList( typeof( Interface ), "");
				return m_InterfaceList;
			}
		}

		/// <value>List of <see cref="Project"/>.</value>
		[XmlIgnore]
		public Project[] Projects
		{
			get
			{
				if( m_ProjectList != null )
				{
					return m_ProjectList;
				}
				m_ProjectList = (Project[])WelneNexObjectList( typeof( Project ), "ORDER BY bf_description");
				return m_ProjectList;
			}
		}

		/// <value>List of <see cref="Schedule"/>.</value>
		[XmlIgnore]
		public Schedule[] Schedules
		{
			get
			{
				if( m_ScheduleList != null )
				{
					return m_ScheduleList;
				}
				m_ScheduleList = (Schedule[])WelneNexObjectList( typeof( Schedule ), "");
				return m_ScheduleList;
			}
		}

		/// <value>List of <see cref="Server"/>.</value>
		[XmlIgnore]
		public Server[] Servers
		{
			get
			{
				if( m_ServerList != null )
				{
					return m_ServerList;
				}
				m_ServerList = (Server[])WelneNexObjectList( typeof( Server ), "");
				return m_ServerList;
			}
		}

		/// <value>List of <see cref="User"/>.</value>
		[XmlIgnore]
		public User[] Users
		{
			get
			{
				if( m_UserList != null )
				{
					return m_UserList;
				}
				m_UserList = (User[])WelneNexObjectList( typeof( User ), "");
				return m_UserList;
			}
		}

		/// <value>The default access to use for making API calls.</value>
		internal Access DefaultAccess
		{
			get
			{
				return m_DefaultAccess;
			}
		}

		/// <value>The WelneNex server URL.</value>
		[XmlIgnore]
		public Uri WelneNexConsoleURL
		{
			get
			{
				return m_uriConsoleOriginal;
			}
			set
			{
				m_uriConsoleOriginal = value;
			}
		}

		#endregion Properties
		
		#region Constructors

		/// <summary>
		/// Constructs this instance with no defaults.
		/// </summary>
		public ManagementConsole()
		{
			m_sSessionToken = s_UninitializedToken;
			m_sClient = "API";
			// The parameterless constructor assumes a 7.0 server and does not log in; Refresh must
			// be called after setting login, password and URL.
			m_nDatabaseSchemeVersion = DatabaseSchemeVersion.Scheme70;
			m_sConsoleVersion = "WelneNex Console 7.0";
		}

		/// <summary>
		/// Constructs this instance with specific login, password and console domain;
		/// Then, get the database connection handle.
		/// </summary>
		/// <param name="login">Login string for welnenex.</param>
		/// <param name="password">Password string for welnenex.</param>
		/// <param name="domain">Domain string for welnenex.</param>
		/// <param name="welneNexConsoleURL">Path to welnenex console.</param>
		public ManagementConsole( string login, string password, string domain, Uri welneNexConsoleURL )
		{
			if( login == null )
			{
				throw( new ArgumentNullException( "login" ) );
			}

			if( password == null )
			{
				throw( new ArgumentNullException( "password" ) );
			}

			if( welneNexConsoleURL == null )
			{
				throw( new ArgumentNullException( "welneNexConsoleURL" ) );
			}

			m_sSessionToken = s_UninitializedToken;
			m_sLogin = login;
			m_sPassword = password;
			m_sDomain = domain;
			m_uriConsoleOriginal = welneNexConsoleURL;
			m_sClient = "API";
			// This constructor starts as Scheme37, and Authenticate upgrades the scheme if the
			// server reports a 7.x version.
			m_nDatabaseSchemeVersion = DatabaseSchemeVersion.Scheme37;
			m_sConsoleVersion = "WelneNex Console 3.7 or 3.8";

			Refresh();
		}

		#endregion Constructors
		
		#region Public Interface
		/// <summary>
		/// Adjusts access lists.
		/// </summary>
		public Access[] SyncAccessList()
		{
			m_AccessList = null;
			return Accesses;
		}
		/// <summary>
		/// Adjusts class lists.
		/// </summary>
		public Class[] SyncClassList()
		{
			m_ClassList = null;
			return Classes;
		}
		/// <summary>
		/// Adjusts environ lists.
		/// </summary>
		public Environ[] SyncEnvironList()
		{
			m_EnvironList = null;
			return Environs;
		}
		/// <summary>
		/// Adjusts filter lists.
		/// </summary>
		public Filter[] SyncFilterList()
		{
			m_FilterList = null;
			return Filters;
		}
		/// <summary>
		/// Adjusts group lists.
		/// </summary>
		public Group[] SyncGroupList()
		{
			m_GroupList = null;
			return Groups;
		}
		/// <summary>
		/// Adjusts interface lists.
		/// </summary>
		public Interface[] SyncInterfaceList()
		{
			m_InterfaceList = null;
			return Interfaces;
		}
		/// <summary>
		/// Adjusts project lists.
		/// </summary>
		public Project[] SyncProjectList()
		{
			m_ProjectList = null;
			return Projects;
		}
		/// <summary>
		/// Adjusts schedule lists.
		/// </summary>
		public Schedule[] SyncScheduleList()
		{
			m_ScheduleList = null;
			return Schedules;
		}
		/// <summary>
		/// Adjusts server lists.
		/// </summary>
		public Server[] SyncServerList()
		{
			m_ServerList = null;
			return Servers;
		}
		/// <summary>
		/// Adjusts user lists.
		/// </summary>
		public User[] SyncUserList()
		{
			m_UserList = null;
			return Users;
		}
		/// <summary>
		/// Force re-reading of the welnenex console database.
		/// </summary>
		public void Refresh()
		{
			// All caches are dropped before validation, so even a Refresh that fails leaves every
			// list to be re-fetched on next use.
			m_AccessList = null;
			m_ClassList = null;
			m_EnvironList = null;
			m_FilterList = null;
			m_GroupList = null;
			m_InterfaceList = null;
			m_ProjectList = null;
			m_ScheduleList = null;
			m_ServerList = null;
			m_UserList = null;

			if (m_sLogin == null)
			{
				throw (new System.InvalidOperationException("m_sLogin"));
			}
			
			if (m_sPassword == null)
			{
				throw (new System.InvalidOperationException("m_sPassword"));
			}

			if (m_uriConsoleOriginal == null)
			{
				throw( new System.InvalidOperationException("m_uriConsoleOriginal"));
			}

			m_sSessionToken = s_UninitializedToken;

			UriBuilder uriBuilder = new UriBuilder( m_uriConsoleOriginal );
			if( ( uriBuilder.Scheme != Uri.UriSchemeHttp ) && ( uriBuilder.Scheme != Uri.UriSchemeHttps ) )
			{
				throw( new UriFormatException( s_ResourceManager.GetString( "UriInvalidSchemeEText" ) ) );
			}

			if( Uri.CheckHostName( uriBuilder.Host ) == UriHostNameType.Unknown )
			{
				throw( new UriFormatException( uriBuilder.Host + s_ResourceManager.GetString( "UriInvalidHostnameEText" ) ) );
			}

			if( ( !uriBuilder.Path.EndsWith( "/" ) ) && ( !uriBuilder.Path.EndsWith( s_sDEFAULT_BASE ) ) )
			{
				uriBuilder.Path = uriBuilder.Path + "/";
			}

			if( !uriBuilder.Path.EndsWith( s_sDEFAULT_BASE ) )
			{
				uriBuilder.Path = uriBuilder.Path + s_sDEFAULT_BASE;
			}
			m_uriConsole = uriBuilder.Uri;

			// Login must happen before the user lookup, because fetching Users itself needs a
			// session token. A login missing from Users makes thisUser null, and it has no accesses.
			Authenticate();
			User thisUser = GetCachedUser( m_sLogin );
			Access[] thisUsersAccesses = ( thisUser == null ) ? new Access[0] : thisUser.AllowedAccessIDs;
			// The user's first allowed access becomes the default. With none, the previous default
			// is left unchanged.
			if( thisUsersAccesses.Length > 0 )
			{
				m_DefaultAccess = thisUsersAccesses[0];
			}
		}
		#endregion Public Interface

		#region Private Methods
		/// <param name="originalstring">The string to encode.</param>
		private string HexEncode(string originalstring)
		{
			StringBuilder encodedSB = new StringBuilder();
			for (int i=0;i<originalstring.Length;++i)
			{
				char c = originalstring[i];
				// Each char becomes its code in lowercase hex, left-padded to two digits. For
				// example, 'A' (65) becomes "41" and '\n' (10) becomes "0a".
				encodedSB.Append(Convert.ToString((Int64)c,16).PadLeft(2,'0'));
			}
			return encodedSB.ToString();
		}

		/// <param name="originalstring">The hex encoded string.</param>
		private string HexDecode(string originalstring)
		{
			StringBuilder decodedSB = new StringBuilder();
			// This assumes an even-length input made of two-digit pairs. An odd length makes
			// Substring throw on the last pair.
			for (int i=0;i<originalstring.Length;i+=2)
			{
				string integerstring = originalstring.Substring(i,2);
				decodedSB.Append((char)(Convert.ToInt64(integerstring,16)));
			}
			return decodedSB.ToString();
		}

		/// <param name="databaseID">Database ID of the desired Access</param>
		/// <returns>The Access object is returned on success; null otherwise.</returns>
		internal Access GetCachedAccess( uint databaseID )
		{
			foreach( Access currentAccess in Accesses )
			{
				if( currentAccess.DatabaseID == databaseID )
				{
					return( currentAccess );
				}
			}

			return( null );
		}

		/// <param name="name">Name of the desired Class</param>
		/// <returns>The Class object is returned on success; null otherwise.</returns>
		internal Class GetCachedClass( string name )
		{
			foreach( Class currentClass in Classes )
			{
				if( currentClass.Name == name )
				{
					return( currentClass );
				}
			}

			return( null );
		}

		/// <param name="databaseID">Database ID of the desired Environ</param>
		/// <returns>The Environ object is returned on success; null otherwise.</returns>
		internal Environ GetCachedEnviron( uint databaseID )
		{
			foreach( Environ currentEnviron in Environs )
			{
				if( currentEnviron.DatabaseID == databaseID )
				{
					return( currentEnviron );
				}
			}

			return( null );
		}

		/// <param name="name">Name of the desired Environ</param>
		/// <returns>The Environ object is returned on success; null otherwise.</returns>
		internal Environ GetCachedEnviron( string name )
		{
			foreach( Environ currentEnviron in Environs )
			{
				if( currentEnviron.Name == name )
				{
					return( currentEnviron );
				}
			}

			return( null );
		}

		/// <param name="databaseID">Database ID of the desired Filter</param>
		/// <returns>The Filter object is returned on success; null otherwise.</returns>
		internal Filter GetCachedFilter( uint databaseID )
		{
			foreach( Filter currentFilter in Filters )
			{
				if( currentFilter.DatabaseID == databaseID )
				{
					return( currentFilter );
				}
			}

			return( null );
		}
		
		/// <param name="name">Name of the desired Group</param>
		/// <returns>The Group object is returned on success; null otherwise.</returns>
		internal Group GetCachedGroup( string name )
		{
			foreach (Group currentGroup in Groups)
			{
				if( currentGroup.Name == name)
				{
					return( currentGroup );
				}
			}

			return( null );
		}

		/// <param name="name">Name of the desired Interface</param>
		/// <returns>The Interface object is returned on success; null otherwise.</returns>
		internal Interface GetCachedInterface( string name )
		{
			foreach (Interface currentInterface in Interfaces)
			{
				if( currentInterface.Name == name)
				{
					return( currentInterface );
				}
			}

			return( null );
		}
		
		/// <param name="databaseID">Database ID of the desired Project</param>
		/// <returns>The Project object is returned on success; null otherwise.</returns>
		internal Project GetCachedProject( uint databaseID )
		{
			foreach( Project currentProject in Projects )
			{
				if( currentProject.DatabaseID == databaseID )
				{
					return( currentProject );
				}
			}

			return( null );
		}

		/// <param name="databaseID">Database ID of the desired Schedule</param>
		/// <returns>The Schedule object is returned on success; null otherwise.</returns>
		internal Schedule GetCachedSchedule( uint databaseID )
		{
			foreach( Schedule currentSchedule in Schedules )
			{
				if( currentSchedule.DatabaseID == databaseID )
				{
					return( currentSchedule );
				}
			}

			return( null );
		}

		/// <param name="name">Name of the desired Server</param>
		/// <returns>The Server object is returned on success; null otherwise.</returns>
		internal Server GetCachedServer( string name )
		{
			foreach( Server currentServer in Servers )
			{
				if( currentServer.Name == name )
				{
					return( currentServer );
				}
			}

			return( null );
		}
		/// <param name="login">Login string for the desired User</param>
		/// <returns>The User object is returned on success; null otherwise.</returns>
		internal User GetCachedUser( string login )
		{
			foreach( User currentUser in Users )
			{
				if( currentUser.Login == login )
				{
					return( currentUser );
				}
			}

			return( null );
		}
		/// <param name="databaseID">Database ID of the desired User</param>
		/// <returns>The User object is returned on success; null otherwise.</returns>
		internal User GetCachedUser( uint databaseID )
		{
			foreach( User currentUser in Users )
			{
				if( currentUser.DatabaseID == databaseID )
				{
					return( currentUser );
				}
			}

			return( null );
		}

		/// <param name="currentClassType">Type object for WelneNexObject child to construct.</param>
		/// <returns>List of WelneNexObjects, sorted by id.</returns>
		internal WelneNexObject[] WelneNexObjectList( Type currentClassType, string whereClause )
		{
			if( !currentClassType.IsSubclassOf( typeof( WelneNexObject ) ) )
			{
				throw( new Exception( "unhandled type to sync!" ) );
			}

			NameValueCollection queryParams = new NameValueCollection();
			// Each WelneNexObject subclass must declare private static fields "validFields",
			// "tableName" and "classMemberToDBName". Reflection here reads them, and a missing one
			// throws NullReferenceException.
			FieldInfo fiValidFieldsField = currentClassType.GetField( "validFields", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Static );
			string[] validFields = ( fiValidFieldsField.GetValue( this ) as string ).Split( new char[] { ',' } );
			FieldInfo fiTableNameField = currentClassType.GetField( "tableName", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Static );
			string tableName = fiTableNameField.GetValue( this ) as string;

			queryParams.Add( "Command", "APIQueryRecords" );
			queryParams.Add( "Table", tableName );
			// Only BuildStepResult on Scheme37 asks for an explicit column list; every other query
			// asks for all columns.
			if( ( currentClassType == typeof( BuildStepResult ) ) && ( m_nDatabaseSchemeVersion == DatabaseSchemeVersion.Scheme37 ) )
			{
				queryParams.Add( "Fields", String.Join( ",", validFields ) );
			}
			else
			{
				queryParams.Add( "Fields", "*" );
			}
			queryParams.Add( "Clause", whereClause );

			NameValueCollection nvcHostResponse = ExecuteAPICall( queryParams );
			int listSize = 0;
			// The count of "_record" values fixes how many objects are built. Every mapped column
			// must return exactly that many values, or SyncException is thrown.
			string [] returnedIDs = nvcHostResponse.GetValues( "_record" );
			if( returnedIDs != null )
			{
				listSize = returnedIDs.Length;
			}

			WelneNexObject[] returnedObjects = (WelneNexObject[])Array.CreateInstance( currentClassType, listSize );
			if( returnedObjects.Length == 0 )
			{
				return( returnedObjects );
			}

			// Objects are created through a non-public parameterless constructor and are marked
			// synched before their fields are filled.
			ConstructorInfo constructorInfo = currentClassType.GetConstructor( BindingFlags.Instance | BindingFlags.NonPublic, null, System.Reflection.CallingConventions.Standard, new Type[] { }, null );
			{
				if( constructorInfo == null )
				{
					throw( new Exception( "class doesn't have an empty constructor!" ) );
				}
			}

			for( int objectIndex = 0 ; objectIndex < returnedObjects.Length ; ++objectIndex )
			{
				returnedObjects[ objectIndex ] = (WelneNexObject)constructorInfo.Invoke( new object[] {} );
				returnedObjects[ objectIndex ].ManagementConsole					 = this;
				returnedObjects[ objectIndex ].Synched							 = true;
			}

			FieldInfo classMemberToDBNameField = currentClassType.GetField( "classMemberToDBName", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Static );
			NameValueCollection classMemberNames = classMemberToDBNameField.GetValue( this ) as NameValueCollection;
			foreach( string currentMemberName in classMemberNames )
			{
				FieldInfo currentFieldInfo = currentClassType.GetField( currentMemberName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic );
				{
					// Only fields tagged with DatabaseParameterAttribute for the current scheme
					// are filled. Untagged or other-scheme fields keep their constructor values.
					if( ValidField( currentFieldInfo ) )
					{
						string columnName = classMemberNames.Get( currentMemberName );
						string[] columnValues = nvcHostResponse.GetValues( columnName );
						if( ( columnValues == null ) || ( columnValues.Length != listSize ) )
						{
							throw( new SyncException( s_ResourceManager.GetString( "ServerIgnoredField" ) + columnName ) );
						}
						for( int record = 0 ; record < columnValues.Length ; ++record )
						{
							switch( currentFieldInfo.FieldType.ToString() )
							{
								case( "System.UInt32" ):
									uint currentUInt;
									currentUInt = UInt32.Parse( columnValues[ record ] );
									currentFieldInfo.SetValue( returnedObjects[ record ], currentUInt );
									break;
								case( "System.Int32" ):
									int currentInt = int.Parse( columnValues[ record ] );
									currentFieldInfo.SetValue( returnedObjects[ record ], currentInt );
									break;
								case( "System.String" ):
									currentFieldInfo.SetValue( returnedObjects[ record ], columnValues[ record ] );
									break;
								case( "System.Boolean" ):
									// Booleans are true only for "1", "y" or "Y"; any other text,
									// including "true", reads as false.
									bool currentBoolean = ( ( columnValues[ record ] == "1" ) || ( columnValues[ record ] == "y" ) || ( columnValues[ record ] == "Y" ) );
									currentFieldInfo.SetValue( returnedObjects[ record ], currentBoolean );
									break;
								default:
									throw( new SyncException( s_ResourceManager.GetString( "UnhandledFieldType" ) + currentFieldInfo.FieldType.ToString() ) );
							}
						}
					}
				}
			}

			// An optional non-public parameterless PostSync runs on each object after all fields
			// are set.
			MethodInfo methodInfo = currentClassType.GetMethod( "PostSync" , BindingFlags.Instance | BindingFlags.NonPublic , null , CallingConventions.Standard , new System.Type[] {} , null );
			{
				if( methodInfo != null )
				{
					for( int objectIndex = 0 ; objectIndex < returnedObjects.Length ; ++objectIndex )
					{
						methodInfo.Invoke( returnedObjects[ objectIndex ] , new object[] {} );
					}
				}
			}
			return( returnedObjects );
		}

		/// <summary>Retrieves list of <see cref="Build"/>.</summary>
		internal Build[] GetBuildList( Build.State state, bool allStates, uint projectID )
		{			
			string strWhereClause;
			if (allStates)
			{
				strWhereClause = "WHERE bf_process='B'";
			}
			else
			{
				// The state string goes into the SQL clause unquoted-escaped. bf_process='B'
				// limits results to builds, and order follows bf_bid.
				strWhereClause = string.Format("WHERE bf_process='B' AND bf_state='{0}'", Build.StateToString(state));
			}
			// InvalidIDValue means "all projects".
			if (projectID != WelneNexObject.InvalidIDValue)
			{
				strWhereClause += ( " AND bf_pid=" + projectID );
			}
			strWhereClause += " ORDER BY bf_bid";

			Build[] returnedBuilds = (Build[])WelneNexObjectList( typeof( Build ), strWhereClause );

			return( returnedBuilds );
		}

		/// <summary>Authenticates and retrieves session token.</summary>
		private void Authenticate()
		{
			// Authenticate runs only from the uninitialized state. Callers must reset the token to
			// "0" first, as Refresh and the session-expiry retry both do.
			if (m_sSessionToken != s_UninitializedToken)
			{
				throw new AuthenticationException(s_ResourceManager.GetString("SessionTokenBadValue"));
			}

			NameValueCollection nvcArguments = new NameValueCollection();

			nvcArguments.Add( "login", m_sLogin );
			nvcArguments.Add( "password", m_sPassword );
			if( m_sDomain != null )
			{
				nvcArguments.Add( "domain", m_sDomain );
			}

			NameValueCollection nvcHostResponse = ExecuteAPICall( nvcArguments, false, true, null);
			// Some servers answer the first login with the literal body "Access Denied". The login
			// is then retried once against ".../api/api.php" instead of ".../api.php", and
			// m_uriConsole keeps whichever URL was tried last.
			if( m_sLastHttpResponse == "Access Denied" )
			{
				UriBuilder uriBuilder = new UriBuilder( m_uriConsoleOriginal );

				if( ( !uriBuilder.Path.EndsWith( "/" ) ) && ( !uriBuilder.Path.EndsWith( s_sDEFAULT_BASE ) ) )
				{
					uriBuilder.Path = uriBuilder.Path + "/";
				}
				if( ( !uriBuilder.Path.EndsWith( "api/" ) ) && ( !uriBuilder.Path.EndsWith( s_sDEFAULT_BASE ) ) )
				{
					uriBuilder.Path = uriBuilder.Path + "api/";
				}
				if( !uriBuilder.Path.EndsWith( s_sDEFAULT_BASE ) )
				{
					uriBuilder.Path = uriBuilder.Path + s_sDEFAULT_BASE;
				}
				m_uriConsole = uriBuilder.Uri;
				nvcHostResponse = ExecuteAPICall( nvcArguments, false, true, null);
			}

			// The token must come back non-null and different from "0". "0" is the value meaning
			// "not logged in", so accepting it would make the next Authenticate refuse to run.
			m_sSessionToken = nvcHostResponse.Get( "_token" );
			if( m_sSessionToken == s_UninitializedToken )
			{
				throw( new AuthenticationException( s_ResourceManager.GetString( "InvalidSessionToken" ) ) );
			}
			if( m_sSessionToken == null )
			{
				throw( new AuthenticationException( s_ResourceManager.GetString( "NoServerToken" ) ) );
			}

			m_sConsoleVersion = nvcHostResponse.Get( "_version" );
			// A missing "_version" means an old server and selects Scheme37. Any version starting
			// with "7." selects Scheme70. Other versions leave the scheme as it was before the
			// call.
			switch (m_sConsoleVersion)
			{
				case "7.0001":
					m_nDatabaseSchemeVersion = ManagementConsole.DatabaseSchemeVersion.Scheme70;
					break;
				case null:
					m_nDatabaseSchemeVersion = ManagementConsole.DatabaseSchemeVersion.Scheme37;
					break;
				default:
					if (m_sConsoleVersion.StartsWith("7."))
					{
						m_nDatabaseSchemeVersion = ManagementConsole.DatabaseSchemeVersion.Scheme70;
					}
					break;
			}
		}
		/// <summary>Overloaded call to HTTP host requests, with authentication retry enabled.</summary>
		internal NameValueCollection ExecuteAPICall( NameValueCollection nvcAPICallArguments)
		{
			return( ExecuteAPICall( nvcAPICallArguments, true, true, null ) );
		}
		/// <summary>Overloaded call to HTTP host requests, with authentication retry, post encoding and file upload enabled/disabled.</summary>
		internal NameValueCollection ExecuteAPICall( NameValueCollection nvcAPICallArguments, bool authenticateIfNeeded, bool encodeData, NameValueCollection filesToUpload )
		{
			if( nvcAPICallArguments == null )
			{
				throw( new ArgumentNullException( "nvcAPICallArguments" ) );
			}

			if( m_uriConsole == null )
			{
				throw( new ArgumentNullException( "m_uriConsole" ) );
			}

			// Plaintext mode is signalled to the server through an explicit "plaintext=1"
			// argument. Remove-then-Add keeps a single value when the same collection is reused
			// for a retry.
			if (encodeData == false)
			{
				nvcAPICallArguments.Remove("plaintext");
				nvcAPICallArguments.Add("plaintext","1");
			}

			// The token and client are replaced on every call. A retry after re-login therefore
			// carries the fresh token rather than the stale one.
			nvcAPICallArguments.Remove( "token" );
			nvcAPICallArguments.Add("token", m_sSessionToken );

			nvcAPICallArguments.Remove("Client");
			m_sClient = "VSNetPlugin";
			nvcAPICallArguments.Add("Client", m_sClient );

			NameValueCollection nvcHostResponse = new NameValueCollection();			

			HttpWebRequest currentRequest = (HttpWebRequest)WebRequest.Create( m_uriConsole );
			currentRequest.UserAgent = "WelneNex/1.0 (compatible; BFAPI 1.0)";
			string boundary = "----------------------------" + DateTime.Now.Ticks.ToString("x");
		    if (filesToUpload == null)
			{
				currentRequest.ContentType = "application/x-www-form-urlencoded";
			}
			else
			{
				currentRequest.ContentType = "multipart/form-data; boundary=" + boundary;
			}
			currentRequest.Method = "POST";
			currentRequest.KeepAlive = true;

			// Compose the data
			if (filesToUpload == null)
			{
				StringBuilder nvcPostDataSB = new StringBuilder();
				for (int keyEnum = 0 ; keyEnum < nvcAPICallArguments.Count ; ++keyEnum)
				{
					string [] thisKeyValues = nvcAPICallArguments.GetValues(keyEnum);
					string thisKey = nvcAPICallArguments.GetKey(keyEnum);

					// A null value has no entry in the collection; it is sent as an empty one.
					foreach (string value in thisKeyValues ?? new string[] { "" })
					{
						// Every pair, including the first, is prefixed with '&', and each value of
						// a multi-valued key is sent as its own pair. Keys are never encoded.
						nvcPostDataSB.AppendFormat("&{0}=",thisKey);
						// HexEncode writes each char as at least two hex digits. A char above 0xFF
						// yields more digits, and HexDecode, which reads fixed pairs, would then
						// misread it.
						nvcPostDataSB.Append( encodeData ? HexEncode( value ) : value );
					}
				}
	        
		        string thePostData = nvcPostDataSB.ToString();

 				//this is our stream of bytes  
				ASCIIEncoding encoding = new ASCIIEncoding();  
				// ASCII encoding is safe here only because hex-encoded values are pure ASCII.
				// Plaintext values with non-ASCII chars are altered by this encoder.
				byte[] data = encoding.GetBytes (thePostData);  

				try
				{			
					//push out the stream  
					Stream stream = currentRequest.GetRequestStream();  
					stream.Write(data, 0, data.Length);  
					stream.Close();
				}
				catch( Exception )
				{
				}
			}
			else
			{
				Stream str = new MemoryStream();

				// The multipart body is built in memory first so that ContentLength can be set
				// before the request stream is opened. Each part is separated by CRLF + "--" +
				// boundary.
				byte[] boundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
				string format = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\";\r\n\r\n{1}";

				// write the post args
				foreach (string key in nvcAPICallArguments.Keys)
				{
					// The indexer joins multiple values of a key with commas, so multi-valued
					// arguments are sent as one comma-joined field here.
					string formitem = string.Format(format, key, nvcAPICallArguments[key]);
					byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
					str.Write(formitembytes, 0, formitembytes.Length);
				}

				// write the file
				str.Write(boundaryBytes, 0, boundaryBytes.Length);

				format = "Content-Disposition: form-data; name=\"{0}\";filename=\"{1}\"\r\n Content-Type: application/octet-stream\r\n\r\n";

				// write the files data

				foreach (string key in filesToUpload)
				{
					// Every uploaded file is declared with the same filename, "temp.zip", whatever
					// its path on disk.
					string file = string.Format(format, key, "temp.zip");

					byte[] filebytes = System.Text.Encoding.UTF8.GetBytes(file);
					str.Write(filebytes, 0, filebytes.Length);

					FileStream fileStream = new FileStream(filesToUpload[key], FileMode.Open, FileAccess.Read);
					byte[] buffer = new byte[1024];
					int bytesRead = 0;

					while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
					{
						str.Write(buffer, 0, bytesRead);
					}
					str.Write(boundaryBytes, 0, boundaryBytes.Length);
					fileStream.Close();
				}

				currentRequest.ContentLength = str.Length;

				Stream requestStream = currentRequest.GetRequestStream();

				str.Position = 0;
				byte[] tempBuffer = new byte[str.Length];
				str.Read(tempBuffer,0,tempBuffer.Length);
				str.Close();
				requestStream.Write(tempBuffer,0,tempBuffer.Length);
				requestStream.Close();
			}

			HttpWebResponse webResponse = (HttpWebResponse)currentRequest.GetResponse();

			Stream objResponseStream;			

			objResponseStream = webResponse.GetResponseStream();

			System.Text.Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
			StreamReader streamReader = new StreamReader(objResponseStream, enc);
			char[] cbuffer = new char[s_nInternetResponseBufferSize];
			// The reader pulls at most 4096 chars per read and loops until Read returns 0, so
			// responses of any length are collected whole.
			int count = streamReader.Read(cbuffer, 0, s_nInternetResponseBufferSize);
			StringBuilder httpResponseBuilder = new StringBuilder();
			while (count > 0)
			{
				httpResponseBuilder.Append(new String(cbuffer, 0, count));
				count = streamReader.Read(cbuffer, 0, s_nInternetResponseBufferSize);
			}
			m_sLastHttpResponse = httpResponseBuilder.ToString();
			webResponse.Close();
			streamReader.Close();

			// Responses are read as newline-separated "key=value" pairs. A line that splits into
			// anything other than two parts is dropped, so a value holding a raw '=' is lost. That
			// is why encoded traffic carries values as hex.
			string[] responseLines = m_sLastHttpResponse.Split(new char[] {'\n'});
			if (responseLines.Length==0)
			{
				throw(new WelneNexResponseException(s_ResourceManager.GetString("EmptyServerResponse")));
			}
			for (int i=0;i<responseLines.Length;++i)
			{
				string responseLine = responseLines[i];
				string[] keyvalues = responseLine.Split(new char[] {'='});
				if (keyvalues.Length == 2)
				{
					// Only values are hex-decoded; keys are taken as sent. Plaintext calls, such
					// as login, read values as they come.
					string parsedValue = encodeData ? HexDecode(keyvalues[1]) : keyvalues[1];
					nvcHostResponse.Add(keyvalues[0], parsedValue );
				}
			}

			m_sLastInfoMessage = nvcHostResponse.Get( "_info" );
			m_sLastErrorMessage = nvcHostResponse.Get( "_error" );
            
			// Any "_error" key makes the call fail unless authenticateIfNeeded is false. In that
			// case the raw response is returned and the caller must inspect LastInfoMessage or the
			// error itself.
			if (m_sLastErrorMessage != null)
			{
				m_sLastDataStream = nvcHostResponse.ToString();
				if( !authenticateIfNeeded )
				{
					return( nvcHostResponse );
				}
				// Only these two error texts, compared case-insensitively, trigger one re-login
				// and one retry. The retry passes authenticateIfNeeded=false, so a second expiry
				// is returned as is and the call cannot loop.
				string lowerErrorMessage = m_sLastErrorMessage.ToLower();
				if( lowerErrorMessage == "session expired" )
				{
					m_sSessionToken = s_UninitializedToken;
					Authenticate();
					nvcHostResponse = ExecuteAPICall( nvcAPICallArguments, false, encodeData, filesToUpload);
				}
				else if( lowerErrorMessage == "unknown session id" )
				{
					m_sSessionToken = s_UninitializedToken;
					Authenticate();
					nvcHostResponse = ExecuteAPICall( nvcAPICallArguments, false, encodeData, filesToUpload);
				}
				else
				{
					throw( new WelneNexResponseException( m_sLastErrorMessage ) );
				}
			}
			
			return( nvcHostResponse );
		}

		/// <summary>Post a reflect request.</summary>
		private Build PostReflection( Project project, Step step, string relativePath, string[] filesToPost, string environmentString)
		{
			if( project == null )
			{
				throw( new ArgumentNullException( "project" ) );
			}
			if( step == null )
			{
				throw( new ArgumentNullException( "step" ) );
			}
			if( project.ManagementConsole != this )
			{
				throw( new ArgumentException( string.Format( WelneNexObject.s_ResourceManager.GetString( "MismatchedConsoles" ), project.Name ), "project" ) );
			}
			if( step.ManagementConsole != this )
			{
				throw( new ArgumentException( string.Format( WelneNexObject.s_ResourceManager.GetString( "MismatchedConsoles" ), step.Name ), "step" ) );
			}
			NameValueCollection currentRequest = new NameValueCollection();
			currentRequest.Add( "Command", "Reflectar" );
			currentRequest.Add( "RunProject", project.DatabaseID.ToString() );
			currentRequest.Add( "Project[]", project.DatabaseID.ToString() );
			// Scheme37 servers identify steps by database ID; newer ones use the step's UniqueID.
			if ( m_nDatabaseSchemeVersion == DatabaseSchemeVersion.Scheme37 )
			{
				currentRequest.Add( "SID[]" , step.DatabaseID.ToString() );
			}
			else
			{
				currentRequest.Add( "SID[]" , step.UniqueID );
			}
			currentRequest.Add( "relpath[]" , relativePath );
			NameValueCollection files = new NameValueCollection();
			int count;
			for (count=0;count<filesToPost.Length;count++)
			{
				files.Add("zipfile[]",filesToPost[count]);
			}
			currentRequest.Add( "APIEnvAdd" , environmentString );

			ExecuteAPICall( currentRequest , true, false, files );

			// With no info message, no build ID can be read and null is returned.
			if( m_sLastInfoMessage == null ) return null;

			int buildIdStringTagPosition = m_sLastInfoMessage.IndexOf( "Build ID is " );
			if( buildIdStringTagPosition == -1 )
			{
				throw( new System.ApplicationException( s_ResourceManager.GetString( "NoBuildIDTag" ) ) );
			}
			int buildIdStartPosition = buildIdStringTagPosition + "Build ID is ".Length;
			// The ID is taken as everything after "Build ID is " to the end of the message. For
			// "... Build ID is 42" the result is 42; trailing text makes UInt32.Parse throw.
			string strBuildId = m_sLastInfoMessage.Substring( buildIdStartPosition , m_sLastInfoMessage.Length - buildIdStartPosition );

			uint newIDForBuild = UInt32.Parse( strBuildId );

			Build newBuild = new Build( this, newIDForBuild );

			return newBuild;
		}
		internal bool ValidField( FieldInfo currentFieldInfo )
		{
			object[] FieldAttributes = currentFieldInfo.GetCustomAttributes( typeof( DatabaseParameterAttribute ) , false );
			if( FieldAttributes.Length == 0 )
			{
				return( false );
			}
			DatabaseParameterAttribute currentAttribute = FieldAttributes[ 0 ] as DatabaseParameterAttribute;
			{
				// Only the first DatabaseParameterAttribute on the field is consulted.
				foreach( DatabaseSchemeVersion schemeVersion in currentAttribute.DatabaseSchemeVersions )
				{
					if( schemeVersion == m_nDatabaseSchemeVersion )
					{
						return( true );
					}
				}
				return( false );
			}
		}
		#endregion Private Methods
	}
}
