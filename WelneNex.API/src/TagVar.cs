using System;
using System.Collections.Specialized;
using System.Reflection;

namespace WelneNex.API {
  /// <summary>
  /// This class represents a WelneNex tags object.
  /// It provides all the data and methods needed to retreive and manipulate a WelneNex tag.
  /// </summary>
  [Serializable]
  [DatabaseTable("bf_tags")]
  public sealed class TagVar : WelneNexObject {

    #region Static Members

    #region DatabaseParameter Members

    /// <summary>
    /// ID of project this TagVar is associated with.
    /// </summary>
    [DatabaseParameter("bf_pid")]
    private uint m_nProjectID = InvalidIDValue;
    /// <summary>
    /// Unique identifier for this TagVar.
    /// </summary>
    [DatabaseParameter("bf_tid")]
    private uint m_nTagVarID = InvalidIDValue;
    /// <summary>
    /// Name of this TagVar.
    /// </summary>
    [DatabaseParameter("bf_name")]
    private string m_sName = null;
    /// <summary>
    /// Value of this TagVar.
    /// </summary>
    [DatabaseParameter("bf_value")]
    private int m_nValue = 0;
    /// <summary>
    /// Padding for TagVar Value.
    /// Example: for a Value of 5 and Width of 3, the Value displays as "005".
    /// </summary>
    [DatabaseParameter("bf_parent")]
    private uint m_nWidth = 0;
    /// <summary>
    /// Specifies whether to auto increment this TagVar's value.
    /// </summary>
    [DatabaseParameter("bf_autoinc")]
    private bool m_bAutoIncrement = false;

    #endregion DatabaseParameter Members

    #region Initialization Members

    static private readonly NameValueCollection classMemberToDBName = null;
    static private readonly string validFields = null;
    static private readonly FieldInfo[] databaseKeyFields = null;
    /// <summary>
    /// Must be declared after the fields it fills so that field initializers do not overwrite them.
    /// </summary>
    static private readonly string tableName = null;
    static private readonly bool staticsInitialized = InitializeStatics(typeof(TagVar));

    #endregion Initialization Members

    #endregion Static Members

    #region Member Variables

    private Project m_Project;

    #endregion Member Variables

    #region Member Properties

    /// <summary>
    /// Name of this TagVar.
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
    /// Internal unique identifier of this TagVar.
    /// </summary>
    internal uint DatabaseID {
      // Returns the key without Sync so that Delete and Sync can use it before any data is loaded.
      get { return m_nTagVarID; }
    }

    /// <summary>
    /// Project that this TagVar belongs to.
    /// </summary>
    public Project Project {
      // This getter never calls Sync. It relies on m_nProjectID being set when the object is
      // created, and it caches the first result.
      get {
        if(m_Project == null) {
          m_Project = m_ManagementConsole.GetCachedProject(m_nProjectID);
        }

        return m_Project;
      }
    }

    /// <summary>
    /// Value of this TagVar.
    /// </summary>
    public int Value {
      get {
        if(!m_bSynched) {
          Sync();
        }
        return m_nValue;
      }
    }

    /// <summary>
    /// Padding for <see cref="Value"/>.
    /// Example: for a Value of 5 and Width of 3, <see cref="Value"/> displays as "005".
    /// </summary>
    public uint Width {
      get {
        if(!m_bSynched) {
          Sync();
        }
        return m_nWidth;
      }
    }

    /// <summary>
    /// Specifies whether to auto increment this TagVar's value.
    /// </summary>
    public bool AutoIncrement {
      get {
        if(!m_bSynched) {
          Sync();
        }
        return m_bAutoIncrement;
      }
    }

    #endregion Member Properties

    #region Constructors/Destructors

    internal TagVar() : base() { }

    #endregion Constructors/Destructors

    #region Public Member Functions

    /// <summary>
    /// Syncs the state of this TagVar with the WelneNex server.
    /// </summary>
    /// <exception cref="WebException">Web exception or no response was received.</exception>
    /// <exception cref="WelneNexResponseException">API exception.</exception>
    public void Sync() {
      // Both project ID and tag ID select the row.
      string whereClause = string.Format("WHERE bf_pid={0} AND bf_tid={1}", m_nProjectID, m_nTagVarID);

      Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, whereClause);
    }

    /// <summary>
    /// Delete this TagVar.
    /// </summary>
    public void Delete() {
      NameValueCollection colParams = new NameValueCollection();
      colParams.Add("Command", "DeleteProjectTagVar");
      colParams.Add("ShowProject", m_nProjectID.ToString());
      colParams.Add("TID", m_nTagVarID.ToString());

      m_ManagementConsole.ExecuteAPICall(colParams);
    }

    #endregion Public Member Functions
  }
}
