/*
 * Represents one row of the bf_env table, a named variable with a value that belongs to an
 * Environ, and loads it from the database lazily. Each property calls Sync on first read while
 * m_bSynched is false. Sync builds a WHERE clause and passes it, with the static table metadata,
 * to the base class loader. PostSync then turns the one-letter codes read from bf_action and
 * bf_mode into the Action and OnProject enums. ActionToString and OnProjectToString map the enums
 * back to those stored letters.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Resources;

namespace WelneNex.API
{
    [Serializable, DatabaseTable("bf_env")]
    public sealed class Variable : WelneNexObject
    {
        #region Enumerations

        /// <summary>
        /// Stored in bf_action as a one-letter code, not as these numbers; ActionToString gives the
        /// letters.
        /// </summary>
        public enum Action
        {
            AssignAs = 0,
            AssignIfNotAssigned = 1,
            AppendExisting = 2,
            PrependExisting = 3,
            ClearExisting = 4,
            DeleteVariable = 5,
            AssignHidden = 6
        }

        /// <summary>
        /// Stored in bf_mode as a one-letter code. Several letters repeat the Action codes with
        /// other meanings, so a code only has meaning together with its column.
        /// </summary>
        public enum OnProject
        {
            Normal = 0,
            Required = 1,
            ReadOnly = 2,
            SuppressDisplay = 3,
            MustChange = 4
        }

        #endregion

        #region Member Varariables

        [DatabaseParameter("bf_eid")]
        uint m_nDatabaseID = InvalidIDValue;

        [DatabaseParameter("bf_bid")]
        uint m_nEnvironID = InvalidIDValue;

        [DatabaseParameter("bf_param")]
        string m_sName = null;

        [DatabaseParameter("bf_value")]
        string m_sValue = null;

        [DatabaseParameter("bf_action")]
        string m_sAction = null;

        [DatabaseParameter("bf_mode")]
        string m_sOnProject = null;

        /// <summary>
        /// Cached parent, set by the constructor or, on the first read of the Environ property,
        /// fetched from the console's cache by m_nEnvironID.
        /// </summary>
        Environ m_Environ = null;

        /// <summary>
        /// Parsed forms of m_sAction and m_sOnProject, refreshed only by PostSync; until a sync
        /// they keep these defaults.
        /// </summary>
        Action m_nAction = Action.AssignAs;

        OnProject m_nOnProject = OnProject.Normal;

        #endregion

        #region Properties

        internal uint DatabaseID {get {if (!m_bSynched) Sync(); return m_nDatabaseID;}}

        public string Name {get {if (!m_bSynched) Sync(); return m_sName;}}
        
        public string Value {get {if (!m_bSynched) Sync(); return m_sValue;}}
        
        public Action VariableAction {get {if (!m_bSynched) Sync(); return m_nAction;}}
        
        public OnProject VariableOnProject {get {if (!m_bSynched) Sync(); return m_nOnProject;}}
        
        public Environ Environ
        {
            get
            {
                if (!m_bSynched) Sync();
                // Fetched only once: later reads reuse the cached instance, even if a later sync
                // changes m_nEnvironID.
                if (m_Environ == null) m_Environ = m_ManagementConsole.GetCachedEnviron(m_nEnvironID);
                return m_Environ;
            }
        }

        #endregion

        #region Member Functions

        internal Variable() {}

        /// <summary>
        /// The parent's DatabaseID is copied now so that Sync can find the row by parent and name;
        /// m_nDatabaseID is left at InvalidIDValue here.
        /// </summary>
        public Variable(ManagementConsole managementConsole, Environ environParent, string variableName) : base(managementConsole)
        {
            if (variableName == null) throw new ArgumentNullException("variableName");

            m_sName = variableName;
            m_Environ = environParent;
            m_nEnvironID = environParent.DatabaseID;
        }

        public void Sync()
        {
            string whereClause = null;

            // With no name, the row is found by its own id within the environ. With a name, it is
            // found by name within the environ, among rows whose bf_eid is above zero. Single
            // quotes are doubled, so a'b becomes a''b inside the SQL string literal.
            if (m_sName == null)
                whereClause = "WHERE bf_bid = " + m_nEnvironID + " AND bf_eid = " + m_nDatabaseID;
            else
                whereClause = "WHERE bf_bid = " + m_nEnvironID + " AND bf_eid > 0 AND bf_param = '" + m_sName.Replace("'", "''") + "'";

            Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, whereClause);

            // Must come after the load, because the enum fields are derived from the raw strings
            // just read.
            PostSync();
        }

        internal void PostSync()
        {
            m_nAction = StringToAction(m_sAction);
            m_nOnProject = StringToOnProject(m_sOnProject);
        }

        /// <summary>
        /// Inverse of StringToAction: AppendExisting gives "A", and "A" parses back to
        /// AppendExisting.
        /// </summary>
        internal static string ActionToString(Action action)
        {
            switch (action)
            {
                case Action.AssignAs: return "S";
                case Action.AssignIfNotAssigned: return "N";
                case Action.AppendExisting: return "A";
                case Action.PrependExisting: return "P";
                case Action.ClearExisting: return "C";
                case Action.DeleteVariable: return "U";
                case Action.AssignHidden: return "H";
                default: throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "action: " + action.ToString(), "action");
            }
        }

        /// <summary>
        /// Maps an OnProject to its bf_mode letter and is the inverse of StringToOnProject.
        /// </summary>
        internal static string OnProjectToString(OnProject onProject)
        {
            switch (onProject)
            {
                case OnProject.Normal          : return "N";
                case OnProject.Required        : return "R";
                case OnProject.ReadOnly        : return "O";
                case OnProject.SuppressDisplay : return "S";
                case OnProject.MustChange      : return "C";
                default: throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "onProject: " + onProject.ToString(), "onProject");
            }
        }

        /// <summary>
        /// A null or unknown code matches no case and falls to default, so a row with an unexpected
        /// bf_action makes Sync throw ArgumentException.
        /// </summary>
        private static Action StringToAction(string action)
        {
            switch (action)
            {
                case "S": return Action.AssignAs;
                case "N": return Action.AssignIfNotAssigned;
                case "A": return Action.AppendExisting;
                case "P": return Action.PrependExisting;
                case "C": return Action.ClearExisting;
                case "U": return Action.DeleteVariable;
                case "H": return Action.AssignHidden;
                default : throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "action: " + action, "action");
            }
        }

        /// <summary>
        /// Some letters match the Action codes: "N" here is Normal, but in bf_action it is
        /// AssignIfNotAssigned. A null or unknown code throws.
        /// </summary>
        private static OnProject StringToOnProject(string onProject)
        {
            switch (onProject)
            {
                case "N": return OnProject.Normal;
                case "R": return OnProject.Required;
                case "O": return OnProject.ReadOnly;
                case "S": return OnProject.SuppressDisplay;
                case "C": return OnProject.MustChange;
                default : throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "onProject: " + onProject, "onProject");
            }
        }

        #endregion

        #region Static Stuff

        /// <summary>
        /// Table metadata shared by all instances and handed to the base Sync; none of these fields
        /// gets a value of its own here.
        /// </summary>
        static readonly string validFields = null;

        static readonly NameValueCollection classMemberToDBName = null;

        static readonly FieldInfo[] databaseKeyFields = null;

        static readonly string tableName = null;

        /// <summary>
        /// Static initializers run in textual order, so this call runs after the null initializers
        /// above and before Sync first reads them. The bool result is only stored.
        /// </summary>
        private static readonly bool staticsInitialized = WelneNexObject.InitializeStatics(typeof(Variable));

        #endregion
    }
}
