using System;
using System.Collections.Specialized;
using System.Reflection;

namespace WelneNex.API {
  /// <summary>
  /// This class represents a WelneNex step object.
  /// It provides all the data and methods needed to retreive and manipulate a WelneNex step.
  /// </summary>
  [Serializable]
  [DatabaseTable("bf_steps")]
  public sealed partial class Step : WelneNexObject {

    #region Static Members

    #region DatabaseParameter Members

    /// <summary>
    /// bf_uid is mapped only for the Scheme70 database scheme, so on other schemes m_sUniqueID
    /// keeps its empty-string default after Sync.
    /// </summary>
    [DatabaseParameter("bf_uid", DatabaseSchemeVersions = new ManagementConsole.DatabaseSchemeVersion[] { ManagementConsole.DatabaseSchemeVersion.Scheme70 })]
    private string m_sUniqueID = string.Empty;
    [DatabaseParameter("bf_pid")]
    private uint m_nProjectID = InvalidIDValue;
    /// <summary>
    /// bf_sid is the key column for this table; Update can reassign it to the step's new location,
    /// so every later command and Sync uses the moved ID.
    /// </summary>
    [DatabaseParameter("bf_sid", DatabaseKey=true)]
    private uint m_nDatabaseID = InvalidIDValue;
    [DatabaseParameter("bf_description")]
    private string m_sName = null;
    [DatabaseParameter("bf_dir")]
    private string m_sDirectory = null;
    [DatabaseParameter("bf_absolute")]
    private bool m_bAbsolutePath = false;
    [DatabaseParameter("bf_timeout")]
    private uint m_nTimeout = 0;
    [DatabaseParameter("bf_dist")]
    private bool m_bBroadcast = false;
    [DatabaseParameter("bf_command")]
    private string m_sCommand = null;
    /// <summary>
    /// Mapped only under Scheme37. On other schemes this field stays null after Sync.
    /// </summary>
    [DatabaseParameter("bf_nchange", DatabaseSchemeVersions = new ManagementConsole.DatabaseSchemeVersion[] { ManagementConsole.DatabaseSchemeVersion.Scheme37 })]
    private string m_sNotifyChangers = null;
    [DatabaseParameter("bf_active")]
    private bool m_bActive = false;
    [DatabaseParameter("bf_eid")]
    private uint m_nEnvironID = InvalidIDValue;
    [DatabaseParameter("bf_did")]
    private uint m_nFilterID = InvalidIDValue;
    [DatabaseParameter("bf_cid")]
    private uint m_nProjectIDInline = InvalidIDValue;
    /// <summary>
    /// The group fields start as Group.UninitializedGroupName; the notify getters treat only the
    /// literal "None" as no group.
    /// </summary>
    [DatabaseParameter("bf_pnotify")]
    private string m_sGroupNamePassNotify = Group.UninitializedGroupName;
    [DatabaseParameter("bf_fnotify")]
    private string m_sGroupNameFailNotify = Group.UninitializedGroupName;
    [DatabaseParameter("bf_resource")]
    private string m_sServerName = null;
    [DatabaseParameter("bf_level")]
    private uint m_nAccessID = InvalidIDValue;
    /// <summary>
    /// Mapped only under Scheme37, like bf_nchange. Otherwise Inline stays null.
    /// </summary>
    [DatabaseParameter("bf_inline", DatabaseSchemeVersions = new ManagementConsole.DatabaseSchemeVersion[] { ManagementConsole.DatabaseSchemeVersion.Scheme37 })]
    private string m_sInline = null;
    /// <summary>
    /// The sign of this value carries extra information beside the chained project ID. The getter
    /// takes Math.Abs before looking up the project, so -12 and 12 both resolve to project 12.
    /// </summary>
    [DatabaseParameter("bf_pcid")]
    private int m_nProjectIDPassChainAndWaitInfo = (int)InvalidIDValue;
    [DatabaseParameter("bf_fcid")]
    private int m_nProjectIDFailChainAndWaitInfo = (int)InvalidIDValue;
    [DatabaseParameter("bf_onfail")]
    private string m_sOnFailAction = null;
    [DatabaseParameter("bf_canbg")]
    private string m_sThreadableProperty = null;

    #endregion DatabaseParameter Members

    #region Constant Members

    /// <summary>
    /// Specifies what WelneNex should do with targeted changers on a step that passed or failed.
    /// </summary>
    public enum NotifyChangers {
      /// <summary>
      /// Changers will be notified on step pass.
      /// </summary>
      Pass,
      /// <summary>
      /// Changers will be notified on step fail.
      /// </summary>
      Fail,
      /// <summary>
      /// Changers will be notified neither on step pass nor on step fail.
      /// </summary>
      Neither,
      /// <summary>
      /// Changers will be notified on step pass and on step fail.
      /// </summary>
      Both
    }

    /// <summary>
    /// Specifies what WelneNex should do if the step fails.
    /// </summary>
    public enum OnFailAction {
      /// <summary>
      /// Project execution will halt if step failed.
      /// </summary>
      Halt,
      /// <summary>
      /// Project execution will continue if step failed.
      /// </summary>
      Continue
    };


    /// <summary>
    /// Specifies if the step may run threaded.
    /// </summary>
    public enum ThreadableProperty {
      /// <summary>
      /// Step is not threadable.
      /// </summary>
      NotThreadable,
      /// <summary>
      /// Step is threadable.
      /// </summary>
      Threadable,
      /// <summary>
      /// Step is threadable, but should stop the project and run sequentially if it fails.
      /// </summary>
      Join
    };

    /// <summary>
    /// Gives the one-letter code that UpdateProjectStep expects as "OnFail". Any other enum value,
    /// such as a cast integer, throws ArgumentException.
    /// </summary>
    static internal string OnFailActionToString(OnFailAction onFailAction) {
      switch(onFailAction) {
        case OnFailAction.Halt:
          return "H";
        case OnFailAction.Continue:
          return "C";
      }

      throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "onFailAction: " + onFailAction, "onFailAction");
    }

    /// <summary>
    /// Reverse of OnFailActionToString. Input is trimmed first, and blank or whitespace-only input
    /// maps to Halt, so an unset column reads as Halt; null throws ArgumentNullException.
    /// </summary>
    static internal OnFailAction StringToOnFailAction(string onFailAction) {
      if(onFailAction == null) {
        throw new ArgumentNullException("onFailAction");
      }

      onFailAction = onFailAction.Trim();

      switch(onFailAction) {
        case "":
        case "H":
          return OnFailAction.Halt;
        case "C":
          return OnFailAction.Continue;
      }

      throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "onFailAction: " + onFailAction, "onFailAction");
    }

    static internal string ThreadablePropertyToString(ThreadableProperty threadableProperty) {
      switch(threadableProperty) {
        case ThreadableProperty.NotThreadable:
          return "N";
        case ThreadableProperty.Threadable:
          return "Y";
        case ThreadableProperty.Join:
          return "J";
      }

      throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "threadableProperty: " + threadableProperty, "threadableProperty");
    }

    /// <summary>
    /// Unlike StringToOnFailAction, this does no trimming and has no default, so null, "" or " Y"
    /// all throw ArgumentException.
    /// </summary>
    static internal ThreadableProperty StringToThreadableProperty(string threadableProperty) {
      switch(threadableProperty) {
        case "N":
          return ThreadableProperty.NotThreadable;
        case "Y":
          return ThreadableProperty.Threadable;
        case "J":
          return ThreadableProperty.Join;
      }

      throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "threadableProperty: " + threadableProperty, "threadableProperty");
    }

    /// <summary>
    /// The only caller is Update, and it sends pchange/fchange flags rather than this code. The
    /// string form matters only on the read side.
    /// </summary>
    static private string NotifyChangersToString(NotifyChangers notifyChangers) {
      switch(notifyChangers) {
        case NotifyChangers.Both:
          return "B";
        case NotifyChangers.Fail:
          return "F";
        case NotifyChangers.Neither:
          return "N";
        case NotifyChangers.Pass:
          return "P";
      }

      throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "notifyChangers: " + notifyChangers, "notifyChangers");
    }

    /// <summary>
    /// The match is exact and case-sensitive, and null throws ArgumentException through the
    /// fall-through.
    /// </summary>
    static internal NotifyChangers StringToNotifyChangers(string notifyChangers) {
      switch(notifyChangers) {
        case "B":
          return NotifyChangers.Both;
        case "F":
          return NotifyChangers.Fail;
        case "N":
          return NotifyChangers.Neither;
        case "P":
          return NotifyChangers.Pass;
      }

      throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "notifyChangers: " + notifyChangers, "notifyChangers");
    }

    #endregion

    #region Initialization Members

    static private readonly NameValueCollection classMemberToDBName = null;
    static private readonly string validFields = null;
    static private readonly FieldInfo[] databaseKeyFields = null;
    static private readonly string tableName = null;
    /// <summary>
    /// Initializing this field runs InitializeStatics while the type is set up, so the readonly
    /// fields above are filled before any instance can Sync. The declaration order keeps those
    /// fields from being reset to null afterwards.
    /// </summary>
    static private readonly bool staticsInitialized = InitializeStatics(typeof(Step));

    #endregion Initialization Members

    #endregion Static Members
    #region Member Variables

    private Project m_Project;
    private Environ m_Environ;
    private Filter m_Filter;
    private Project m_ProjectInline;
    private Group m_GroupPassNotify;
    private Group m_GroupFailNotify;
    private TimeSpan m_Timeout;
    private OnFailAction m_nOnFailAction;
    private Server m_Server;
    private ThreadableProperty m_nThreadableProperty;
    private Access m_Access;
    private NotifyChangers m_nNotifyChangers;
    private Project m_ProjectPassChain;
    private bool m_bProjectPassChainWait;
    private Project m_ProjectFailChain;
    private bool m_bProjectFailChainWait;

    #endregion

    #region Member Properties

    /// <summary>
    /// Returns the field without Sync because it is the key used to find the record.
    /// </summary>
    internal uint DatabaseID {
      get { return m_nDatabaseID; }
    }

    internal string UniqueID {
      get { return m_sUniqueID; }
    }

    /// <summary>
    /// The Project associated with this Step.
    /// </summary>
    public Project Project {
      get {
        if(!m_bSynched) {
          Sync();
        }

        // Filled once and never compared against m_nProjectID again, unlike the other lookups.
        if(m_Project == null) {
          m_Project = m_ManagementConsole.GetCachedProject(m_nProjectID);
        }

        return m_Project;
      }
    }

    /// <summary>
    /// External <see cref="API.Environ"/> associated with this Step.
    /// <b>Null</b> if the Step has no Environ.
    /// </summary>
    public Environ Environ {
      get {
        if(!m_bSynched) {
          Sync();
        }

        // The other lookup getters re-fetch when the cached object's ID no longer matches, so a
        // later Sync that changes the ID is picked up.
        if(m_nEnvironID == InvalidIDValue) {
          m_Environ = null;
        }
        else if(m_Environ == null || m_Environ.DatabaseID != m_nEnvironID) {
          m_Environ = m_ManagementConsole.GetCachedEnviron(m_nEnvironID);
        }

        return m_Environ;
      }
    }

    /// <summary>
    /// Filter associated with this Step.
    /// <b>Null</b> if the Step has no Filter.
    /// </summary>
    public Filter Filter {
      get {
        if(!m_bSynched) {
          Sync();
        }

        if(m_nFilterID == InvalidIDValue) {
          m_Filter = null;
        }
        else if(m_Filter == null || m_Filter.DatabaseID != m_nFilterID) {
          m_Filter = m_ManagementConsole.GetCachedFilter(m_nFilterID);
        }

        return m_Filter;
      }
    }

    /// <summary>
    /// <see cref="Project"/> inlined by this Step.
    /// <b>Null</b> if the Step has no inline project.
    /// </summary>
    public Project ProjectInline {
      get {
        if(!m_bSynched) {
          Sync();
        }

        if(m_nProjectIDInline == InvalidIDValue) {
          m_ProjectInline = null;
        }
        else if(m_ProjectInline == null || m_ProjectInline.DatabaseID != m_nProjectIDInline) {
          m_ProjectInline = m_ManagementConsole.GetCachedProject(m_nProjectIDInline);
        }

        return m_ProjectInline;
      }
    }

    internal string Inline {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_sInline;
      }
    }

    /// <summary>
    /// Name of this Step.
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
    /// Step working directory.
    /// </summary>
    public string Directory {
      get {
        if(!m_bSynched) {
          Sync();
        }
        return m_sDirectory;
      }
    }

    /// <summary>
    /// Group to email if the project passes.
    /// </summary>
    public Group GroupPassNotify {
      get {
        if(!m_bSynched) {
          Sync();
        }

        // "None" is the stored value meaning no group. Any other name, including the uninitialized
        // default, goes to the group cache.
        if(m_sGroupNamePassNotify == "None") {
          m_GroupPassNotify = null;
        }
        else if(m_GroupPassNotify == null || m_GroupPassNotify.Name != m_sGroupNamePassNotify) {
          m_GroupPassNotify = m_ManagementConsole.GetCachedGroup(m_sGroupNamePassNotify);
        }

        return m_GroupPassNotify;
      }
    }

    /// <summary>
    /// Group to email if the project fails.
    /// </summary>
    public Group GroupFailNotify {
      get {
        if(!m_bSynched) {
          Sync();
        }

        if(m_sGroupNameFailNotify == "None") {
          m_GroupFailNotify = null;
        }
        else if(m_GroupFailNotify == null || m_GroupFailNotify.Name != m_sGroupNameFailNotify) {
          m_GroupFailNotify = m_ManagementConsole.GetCachedGroup(m_sGroupNameFailNotify);
        }

        return m_GroupFailNotify;
      }
    }

    /// <summary>
    /// Specifies what WelneNex should do if the Step fails.
    /// </summary>
    public OnFailAction StepOnFailAction {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_nOnFailAction;
      }
    }

    /// <summary>
    /// The server assigned to this step.
    /// This is to state an explicit server by name.
    /// It will override any dynamic load balancing.
    /// Null if no specific server is assigned.
    /// </summary>
    public Server Server {
      get {
        if(!m_bSynched) {
          Sync();
        }

        // Only an empty string means no server. A null name falls through to the cache lookup with
        // null.
        if(m_sServerName == string.Empty) {
          m_Server = null;
        }
        else if(m_Server == null || m_Server.Name != m_sServerName) {
          m_Server = m_ManagementConsole.GetCachedServer(m_sServerName);
        }

        return m_Server;
      }
    }

    /// <summary>
    /// Gets the threadable state of this Step.
    /// </summary>
    public ThreadableProperty StepThreadableProperty {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_nThreadableProperty;
      }
    }

    /// <summary>
    /// Specifies if the step directory is absolute.
    /// </summary>
    public bool AbsolutePath {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_bAbsolutePath;
      }
    }

    /// <summary>
    /// Specifies the timeout for this step. The step will be timed out if it is taking more than the timeout.
    /// </summary>
    public TimeSpan Timeout {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_Timeout;
      }
    }

    /// <summary>
    /// Gets the Access for this Step.
    /// </summary>
    public Access Access {
      get {
        if(!m_bSynched) {
          Sync();
        }

        // There is no invalid-ID check here, unlike the other lookups, so an unset access ID is
        // still passed to GetCachedAccess.
        if(m_Access == null || m_Access.DatabaseID != m_nAccessID) {
          m_Access = m_ManagementConsole.GetCachedAccess(m_nAccessID);
        }

        return m_Access;
      }
    }

    /// <summary>
    /// Specifies if the step will be teleported via a broadcast.
    /// </summary>
    public bool Broadcast {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_bBroadcast;
      }
    }

    /// <summary>
    /// The executable command run by this step.
    /// </summary>
    public string Command {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_sCommand;
      }
    }

    /// <summary>
    /// Specifies what to do with the targeted changers on a step that passed.
    /// </summary>
    public NotifyChangers StepNotifyChangers {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_nNotifyChangers;
      }
    }

    /// <summary>
    /// Gets the project that will be spawned on step pass.
    /// Null if there is no chain project on pass.
    /// </summary>
    public Project ProjectPassChain {
      get {
        if(!m_bSynched) {
          Sync();
        }

        // The comparison is against the signed value, so only exactly InvalidIDValue cast to int
        // means no chain project. Negative IDs still resolve through Math.Abs.
        if(m_nProjectIDPassChainAndWaitInfo == InvalidIDValue) {
          m_ProjectPassChain = null;
        }
        else if(m_ProjectPassChain == null || m_ProjectPassChain.DatabaseID != Math.Abs(m_nProjectIDPassChainAndWaitInfo)) {
          m_ProjectPassChain = m_ManagementConsole.GetCachedProject((uint)Math.Abs(m_nProjectIDPassChainAndWaitInfo));
        }

        return m_ProjectPassChain;
      }
    }

    /// <summary>
    /// Gets if the step will wait for the chained project on pass to complete before continuing.
    /// </summary>
    public bool ProjectPassChainWait {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_bProjectPassChainWait;
      }
    }

    /// <summary>
    /// Gets the project that will be spawned on step fail.
    /// Null if there is no chain project on fail.
    /// </summary>
    public Project ProjectFailChain {
      get {
        if(!m_bSynched) {
          Sync();
        }

        if(m_nProjectIDFailChainAndWaitInfo == InvalidIDValue) {
          m_ProjectFailChain = null;
        }
        else if(m_ProjectFailChain == null || m_ProjectFailChain.DatabaseID != Math.Abs(m_nProjectIDFailChainAndWaitInfo)) {
          m_ProjectFailChain = m_ManagementConsole.GetCachedProject((uint)Math.Abs(m_nProjectIDFailChainAndWaitInfo));
        }

        return m_ProjectFailChain;
      }
    }

    /// <summary>
    /// Gets if the step will wait for the chained project on fail to complete before continuing.
    /// </summary>
    public bool ProjectFailChainWait {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_bProjectFailChainWait;
      }
    }

    /// <summary>
    /// Gets if the step is currently active.
    /// </summary>
    public bool Active {
      get {
        if(!m_bSynched) {
          Sync();
        }

        return m_bActive;
      }
    }

    #endregion Member Properties

    #region Constructors/Destructors

    internal Step() : base() { }

    #endregion Constructors/Destructors

    #region Public Member Functions

    /// <summary>
    /// Clone the Step.
    /// </summary>
    private void Clone() {
      // This method is private and nothing here calls it. LastInfoMessage is read into a local
      // that is then discarded.
      NameValueCollection colParams = new NameValueCollection();
      colParams.Add("Command", "CloneStep");
      colParams.Add("ShowProject", m_nProjectID.ToString());
      colParams.Add("CloneStep", m_nDatabaseID.ToString());

      m_ManagementConsole.ExecuteAPICall(colParams);
    }

    /// <summary>
    /// Disable this step.
    /// </summary>
    private void Disable() {
      // Private and not called from this class. EnableStep uses the same PID/SID parameter names.
      NameValueCollection colParams = new NameValueCollection();
      colParams.Add("Command", "DisableStep");
      colParams.Add("PID", m_nProjectID.ToString());
      colParams.Add("SID", m_nDatabaseID.ToString());

      m_ManagementConsole.ExecuteAPICall(colParams);
    }

    /// <summary>
    /// Updates this Step.
    /// </summary>
    /// <param name="name">Name of step.</param>
    /// <param name="command">Command.</param>
    /// <param name="directory">Working directory.</param>
    /// <param name="absolute">Specifies whether directory is absolute.</param>
    /// <param name="access">Access for this Step. null for default.</param>
    /// <param name="environ">External Environment. null for none.</param>
    /// <param name="onFailAction">What to do if this Step fails.</param>
    /// <param name="filter">Filter. null for none.</param>
    /// <param name="threadableProperty">How to execute this step.</param>
    /// <param name="groupPassNotify">Group to email if the project passes.</param>
    /// <param name="groupFailNotify">Group to email if the project fails.</param>
    /// <param name="server">The server to assign to this step. null means use dynamic load balancing.</param>
    /// <param name="projectInline">Become a project step.</param>
    /// <param name="broadcast">Specifies if the step will be teleported via a broadcast.</param>
    /// <param name="projectPassChain">The project that will be spawned on step pass. null if there is no chain project on pass.</param>
    /// <param name="projectFailChain">The project that will be spawned on step fail. null if there is no chain project on fail.</param>
    /// <param name="projectPassChainWait">Specifies whether the step will wait for the chained project on pass to complete before continuing.</param>
    /// <param name="projectFailChainWait">Specifies whether the step will wait for the chained project on fail to complete before continuing.</param>
    /// <param name="notifyChangers">Specifies what to do with the targeted changers on a step that passed.</param>
    /// <param name="timeout">The step will be timed out if it is taking more than the timeout.</param>
    /// <param name="moveTo">Specifies the new relative position to move the step to. 0 to keep same location in list of steps for the project.</param>
    public void Update(string name, string command, string directory, bool absolute, Access access, Environ environ, OnFailAction onFailAction, Filter filter, ThreadableProperty threadableProperty, Group groupPassNotify, Group groupFailNotify, Server server, Project projectInline, bool broadcast, Project projectPassChain, Project projectFailChain, bool projectPassChainWait, bool projectFailChainWait, NotifyChangers notifyChangers, TimeSpan timeout, uint moveTo) {
      // The step's own project ID and step ID identify the record. The name, command and directory
      // are sent even when null.
      NameValueCollection colParams = new NameValueCollection();
      colParams.Add("Command", "UpdateProjectStep");
      colParams.Add("ShowProject", m_nProjectID.ToString());
      colParams.Add("EditStep", m_nDatabaseID.ToString());
      colParams.Add("Description", name);
      colParams.Add("Dir", directory);
      colParams.Add("Cmd", command);
      colParams.Add("PSync", projectPassChainWait == true ? "on" : "off");
      colParams.Add("FSync", projectFailChainWait == true ? "on" : "off");
      // Both turns on both flags and Neither turns on none. For example, Fail gives pchange=off
      // and fchange=on.
      bool bNotifyPass = (notifyChangers == NotifyChangers.Pass || notifyChangers == NotifyChangers.Both);
      bool bNotifyFail = (notifyChangers == NotifyChangers.Fail || notifyChangers == NotifyChangers.Both);
      colParams.Add("pchange", bNotifyPass == true ? "on" : "off");
      colParams.Add("fchange", bNotifyFail == true ? "on" : "off");
      colParams.Add("CID", (projectInline == null ? InvalidIDValue : projectInline.DatabaseID).ToString());
      colParams.Add("absolute", absolute == true ? "on" : "off");
      // A null access is replaced by the console default, so Level is always present in the call.
      if(access == null) {
        access = m_ManagementConsole.DefaultAccess;
      }
      colParams.Add("Level", access.DatabaseID.ToString());
      // Optional references are left out entirely when null, rather than being sent as an empty
      // value.
      if(environ != null) {
        colParams.Add("EID", environ.DatabaseID.ToString());
      }
      if(filter != null) {
        colParams.Add("DID", filter.DatabaseID.ToString());
      }
      colParams.Add("Dist", broadcast == true ? "on" : "off");
      if(projectPassChain != null) {
        colParams.Add("PCID", projectPassChain.DatabaseID.ToString());
      }
      if(projectFailChain != null) {
        colParams.Add("FCID", projectFailChain.DatabaseID.ToString());
      }
      colParams.Add("OnFail", OnFailActionToString(onFailAction));
      if(groupPassNotify != null) {
        colParams.Add("PNotify", groupPassNotify.Name);
      }
      if(groupFailNotify != null) {
        colParams.Add("FNotify", groupFailNotify.Name);
      }
      if(server != null) {
        colParams.Add("Server", server.Name);
      }
      colParams.Add("Thread", ThreadablePropertyToString(threadableProperty));
      // Fractional seconds are truncated, so 90.9 s is sent as 90. A negative TimeSpan wraps when
      // cast to uint.
      uint nSeconds = (uint)timeout.TotalSeconds;
      colParams.Add("timeout", nSeconds.ToString());
      // 0 means keep the current position, which is expressed by sending the step's own ID as
      // Location.
      if(moveTo == 0) {
        moveTo = m_nDatabaseID;
      }
      colParams.Add("Location", moveTo.ToString());
      m_ManagementConsole.ExecuteAPICall(colParams);

      // The local key is updated only after the call returns without throwing. Cached fields are
      // not refreshed and m_bSynched is left unchanged.
      m_nDatabaseID = moveTo;
    }

    /// <summary>
    /// Enable this step.
    /// </summary>
    public void Enable() {
      NameValueCollection colParams = new NameValueCollection();
      colParams.Add("Command", "EnableStep");
      colParams.Add("PID", m_nProjectID.ToString());
      colParams.Add("SID", m_nDatabaseID.ToString());

      m_ManagementConsole.ExecuteAPICall(colParams);
    }

    /// <summary>
    /// Delete this Step.
    /// </summary>
    public void Delete() {
      NameValueCollection colParams = new NameValueCollection();
      colParams.Add("Command", "DeleteProjectStep");
      colParams.Add("ShowProject", m_nProjectID.ToString());
      colParams.Add("SID", m_nDatabaseID.ToString());

      m_ManagementConsole.ExecuteAPICall(colParams);
    }

    /// <summary>
    /// Sync state of this Step with the server.
    /// </summary>
    /// <exception cref="WebException">Web exception or no response was received.</exception>
    /// <exception cref="WelneNexResponseException">API exception.</exception>
    public void Sync() {
      // The record is matched on both project ID and step ID.
      string whereClause = string.Format("WHERE bf_pid={0} AND bf_sid={1}", m_nProjectID, m_nDatabaseID);

      Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, whereClause);

      // PostSync runs after the raw columns are loaded. Properties such as Timeout and the enum
      // states are read from fields that only it can set here.
      PostSync();
    }

    #endregion Public Member Functions
  }
}
