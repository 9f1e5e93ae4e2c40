using System;
using System.Collections.Specialized;
using System.Reflection;

namespace WelneNex.API {
  /// <summary>
  /// This class represents a WelneNex user object.
  /// It provides all the data and methods needed to retreive and manipulate a WelneNex user.
  /// </summary>
  [Serializable]
  [DatabaseTable("bf_users")]
  public sealed class User : WelneNexObject {

    #region Static Members

    #region DatabaseParameter Members

    [DatabaseParameter("bf_userid", DatabaseKey=true)]
    private uint m_nDatabaseID = InvalidIDValue;
    [DatabaseParameter("bf_login", DatabaseKey=true)]
    private string m_sLogin = null;
    [DatabaseParameter("bf_email")]
    private string m_sEmailAddress = null;
    [DatabaseParameter("bf_name")]
    private string m_sName = null;
    [DatabaseParameter("bf_maxbuilds")]
    private uint m_nBuildLimit = NoBuildLimit;
    [DatabaseParameter("bf_tzone")]
    private string m_sTimeZoneCode = null;
    [DatabaseParameter("bf_level")]
    private uint m_nAccessID = InvalidIDValue;
    [DatabaseParameter("bf_pexpire")]
    private bool m_bPasswordExpires = false;
    [DatabaseParameter("bf_pwexpired")]
    private bool m_bPasswordExpired = false;
    [DatabaseParameter("bf_datefmt")]
    private string m_sDateFormat = null;
    [DatabaseParameter("bf_priority")]
    private bool m_bPriorityLogin = false;
    [DatabaseParameter("bf_lang")]
    private string m_sLanguage = null;
    /// <summary>
    /// Loaded by Sync like the other columns and exposed only internally through Password.
    /// </summary>
    [DatabaseParameter("bf_password")]
    private string m_sPassword = null;

    #endregion DatabaseParameter Members

    #region Constant Members

    /// <summary>
    /// The member names are sent verbatim by ThemeToString, so renaming one changes what the server
    /// receives.
    /// </summary>
    public enum Theme {
      Default,
      Blue,
      Green,
      Red,
      Brown,
    };

    static public uint NoBuildLimit {
      get { return noBuildLimit; }
    }

    #endregion Constant Members
    #region Initialization Members

    /// <summary>
    /// 0 means no limit. m_nBuildLimit uses NoBuildLimit as its default.
    /// </summary>
    static private readonly uint noBuildLimit = 0;

    static private readonly NameValueCollection classMemberToDBName = null;
    static private readonly string validFields = null;
    static private readonly FieldInfo[] databaseKeyFields = null;
    static private readonly string tableName = null;
    /// <summary>
    /// Initializing this field runs InitializeStatics after the fields above, which fills them
    /// before the first Sync.
    /// </summary>
    static private readonly bool staticsInitialized = InitializeStatics(typeof(User));

    #endregion Initialization Members

    #endregion Static Members

    #region Member Properties

    internal uint DatabaseID {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_nDatabaseID;
      }
    }

    internal string Password {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_sPassword;
      }
    }

    /// <summary>
    /// E-mail address associated with this user.
    /// </summary>
    public string EmailAddress {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_sEmailAddress;
      }
    }

    /// <summary>
    /// Real name associated with this user.
    /// </summary>
    public string Name {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_sName;
      }
    }
    /// <summary>
    /// Login for this user.
    /// </summary>
    public string Login {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_sLogin;
      }
    }

    /// <summary>
    /// Maximum builds this user is allowed to run. 0 for no limit.
    /// </summary>
    public uint BuildLimit {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_nBuildLimit;
      }
    }

    /// <summary>
    /// Whether the password for this user will expire.
    /// </summary>
    public bool PasswordExpires {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_bPasswordExpires;
      }
    }

    /// <summary>
    /// Whether the password for this user is expired.
    /// </summary>
    public bool PasswordExpired {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_bPasswordExpired;
      }
    }

    /// <summary>
    /// Time zone for this user.
    /// </summary>
    public string TimeZoneCode {
      get {
        if(!m_bSynched) {
          Sync();
        }
        return m_sTimeZoneCode;
      }
    }

    /// <summary>
    /// Date format for this user.
    /// </summary>
    public string DateFormat {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_sDateFormat;
      }
    }

    private Access[] m_AllowedAccessIDs;

    /// <summary>
    /// AccessIDs which this user is allowed to have.
    /// </summary>
    public Access[] AllowedAccessIDs {
      // Each read queries the server again and rebuilds the array; m_AllowedAccessIDs is only the
      // last result and is never reused.
      get {
        if(!m_bSynched) {
          Sync();
        }

        // Results come back ordered by level descending.
        string clause = string.Format("WHERE bf_userid={0} order by bf_level desc", m_nDatabaseID);

        NameValueCollection colParams = new NameValueCollection();
        colParams.Add("Command", "APIQueryRecords");
        colParams.Add("Table", "bf_access");
        colParams.Add("Fields", "bf_level");
        colParams.Add("Clause", clause);
        NameValueCollection colRet = m_ManagementConsole.ExecuteAPICall(colParams);

        string[] levelIDs = colRet.GetValues("bf_level");

        // When no rows come back, GetValues returns null and the result is an empty array rather
        // than null.
        int numItems = 0;
        if(levelIDs != null) {
          numItems = levelIDs.Length;
        }

        m_AllowedAccessIDs = new Access[numItems];
        for(uint i = 0; i < numItems; i++) {
          // uint.Parse throws if the server returns a value that is not a non-negative integer.
          m_AllowedAccessIDs[i] = m_ManagementConsole.GetCachedAccess(uint.Parse(levelIDs[i]));
        }

        return m_AllowedAccessIDs;
      }
    }

    /// <summary>
    /// Whether the user have priority. Users who have priority are at the top of a group build queue.
    /// </summary>
    public bool PriorityLogin {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_bPriorityLogin;
      }
    }

    /// <summary>
    /// The language used by this user.
    /// </summary>
    public string Language {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_sLanguage;
      }
    }

    #endregion Member Properties

    #region Constructors/Destructors

    internal User() : base() { }

    /// <summary>
    /// Only the login is required. DatabaseID and the other fields are loaded through Sync on first
    /// use.
    /// </summary>
    public User(ManagementConsole managementConsole, string login) : base(managementConsole) {
      if(login == null) {
        throw new ArgumentNullException("login");
      }

      m_sLogin = login;
    }

    #endregion Constructors/Destructors
    #region Public Static Functions

    ///<summary>
    ///Create a new WelneNex user.
    ///</summary>
    ///<param name="managementConsole">Connection to the management console where this user will be created.</param>
    ///<param name="name">Real name for user.</param>
    ///<param name="login">Login name.</param>
    ///<param name="password">Password for this user.</param>
    ///<param name="access">Access for this user. null for default.</param>
    ///<param name="buildLimit">Number of builds this user is allowed run. 0 for no limit.</param>
    ///<param name="emailAddress">E-mail address for this user. null for no email address.</param>
    ///<param name="timeZoneCode">Time zone for this user.</param>
    ///<param name="theme">Color theme for this user's WelneNex console.</param>
    ///<param name="dateFormat">Date format for this user.</param>
    ///<param name="passwordExpires">Whether the password for this user will expire.</param>
    ///<param name="priorityLogin">Whether this user will have priority. Users with priority are at the top of group build queues.</param>
    ///<param name="allowedAccessArray">Valid Accesses that this user can use to run WelneNex jobs.</param>
    static public User Create(ManagementConsole managementConsole, string name, string login, string password, Access access, uint buildLimit, string emailAddress, string timeZoneCode, Theme theme, string dateFormat, bool passwordExpires, bool priorityLogin, Access[] allowedAccessArray) {
      NameValueCollection colParams = new NameValueCollection();
      colParams.Add("Command", "AddUser");
      colParams.Add("name", name);
      colParams.Add("account", login);
      // The password is sent twice, in the apikey and confirm fields.
      colParams.Add("apikey", password);
      colParams.Add("confirm", password);
      colParams.Add("maxbuilds", buildLimit.ToString());
      colParams.Add("email", emailAddress);
      colParams.Add("tzone", timeZoneCode);
      colParams.Add("Theme", ThemeToString(theme));
      colParams.Add("dfmt", dateFormat);
      colParams.Add("doexpire", passwordExpires == true ? "on" : "off");
      colParams.Add("pri", priorityLogin == true ? "on" : "off");
      // A null access falls back to the console default before its ID is sent.
      if(access == null) {
        access = managementConsole.DefaultAccess;
      }
      colParams.Add("access_group_id", access.DatabaseID.ToString());

      // allowedAccessArray must not be null, or foreach throws. Each entry adds another "Access[]"
      // value under the same key.
      foreach(Access allowedAccess in allowedAccessArray) {
        colParams.Add("Access[]", allowedAccess.DatabaseID.ToString());
      }

      managementConsole.ExecuteAPICall(colParams);
      // The user list is refreshed before the lookup, so GetCachedUser can find the login that was
      // just added.
      managementConsole.SyncUserList();

      User user = managementConsole.GetCachedUser(login);
      return user;
    }

    #endregion Public Static Functions
    #region Public Member Functions

    /// <summary>
    /// Syncs the state of this User with the WelneNex server.
    /// </summary>
    /// <exception cref="WebException">Web exception or no response was received.</exception>
    /// <exception cref="WelneNexResponseException">API exception.</exception>
    public void Sync() {
      // A null where clause means the row is selected by the database key fields: the user ID and
      // the login.
      Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, null);

      PostSync();
    }

    internal void PostSync() {
    }

    /// <summary>
    /// Delete this User.
    /// </summary>
    public void Delete() {
      // Sync runs first because the delete call needs the name and user ID, which a login-only
      // instance does not have yet.
      if(!m_bSynched) {
        Sync();
      }

      NameValueCollection colParams = new NameValueCollection();
      colParams.Add("Command", "DeleteUser");
      colParams.Add("Name", m_sName);
      colParams.Add("UID", m_nDatabaseID.ToString());

      m_ManagementConsole.ExecuteAPICall(colParams);
    }

    #endregion Public Member Functions

    private static string ThemeToString(Theme theme) {
      switch(theme) {
        case Theme.Default:
          return "Default";
        case Theme.Blue:
          return "Blue";
        case Theme.Green:
          return "Green";
        case Theme.Red:
          return "Red";
        case Theme.Brown:
          return "Brown";
      }

      throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "theme: " + theme, "theme");
    }

    /// <summary>
    /// The match is exact and case-sensitive. Null throws ArgumentNullException, and any other
    /// unknown text throws ArgumentException.
    /// </summary>
    private static Theme StringToTheme(string theme) {
      if(theme == null) {
        throw new ArgumentNullException("theme");
      }

      switch(theme) {
        case "Default":
          return Theme.Default;
        case "Blue":
          return Theme.Blue;
        case "Green":
          return Theme.Green;
        case "Red":
          return Theme.Red;
        case "Brown":
          return Theme.Brown;
      }

      throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "theme: " + theme, "theme");
    }
  }
}
