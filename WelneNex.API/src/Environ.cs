using System;
using System.Collections.Specialized;
using System.Data;
using System.Reflection;

namespace WelneNex.API
{
	/// <summary>
	/// Summary description for Environ.
	/// </summary>
	[Serializable]
	[DatabaseTable("bf_env")]
	public sealed class Environ : WelneNexObject
	{
		#region public properties

		/// <summary>
		/// Gets the Access for the Environ.
		/// </summary>
		public Access Access
		{
			get 
			{				
				if (!m_bSynched)
				{
					Sync();
				}
				
				if (m_Access == null
					|| m_Access.DatabaseID != m_nAccessID)
				{					
					m_Access = m_ManagementConsole.GetCachedAccess(m_nAccessID);
				}
				return m_Access;
			}
		}
		
		/// <summary>
		/// Gets the name of the Environ.
		/// </summary>
		public string Name
		{
			get
			{				
				return m_sName;
			}
		}

		/// <summary>
		/// Gets an array of Variable objects that are part of the Environ.
		/// </summary>
		public Variable[] Variables
		{
			get
			{
				if (!m_bSynched)
				{
					Sync();
				}

				// Variable rows share the environment table; rows with a positive bf_eid belong to
				// this environment's id. The list is queried on every read, never cached.
				string strFilterClause = "WHERE bf_bid = " + m_nDatabaseID.ToString() + " AND bf_eid > 0";

				Variable[] variables = (Variable[])
					m_ManagementConsole.WelneNexObjectList(typeof(Variable), strFilterClause);

				return variables;
			}
		}

		/// <summary>
		/// Gets the database id for the Environ.
		/// </summary>
		/// <remarks>
		/// This property is internal because database ids should be unknown
		/// at the user level.
		/// </remarks>
		internal uint DatabaseID
		{
			get 
			{				
				if (!m_bSynched)
				{
					Sync();
				}
				return m_nDatabaseID;
			}
		}

		#endregion public properties

		#region	internal methods
		internal Environ()
		{
		}

		#endregion internal methods

		#region public methods

		/// <summary>
		/// Creates a new environment variable for use by WelneNex.  
		/// </summary>
		/// <param name="managementConsole">A ManagementConsole instance.</param>
		/// <param name="name">A unique name for the environment variable.</param>
		public Environ(ManagementConsole managementConsole, string name):base (managementConsole)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			m_sName = name;	
			m_nAccessID = InvalidIDValue;
		}
		
		/// <summary>
		/// Creates a new environment to use for WelneNex configuration.
		/// </summary>
		/// <param name="managementConsole">A ManagementConsole instance.</param>
		/// <param name="name">A unique name for the Environ.</param>
		/// <param name="access">An Access instance.</param>
		/// <param name="environFrom">An Environ instance from which to copy values.</param>
		/// <returns>A newly created Environ instance.</returns>
		/// <remarks>
		/// This method adds a new Environ to WelneNex with a specified Access.  If an Environ is specified for the environFrom
		/// parameter, the newly created Environ is areplica of Environ with the exception of the name and Access.
		/// </remarks>
		public static Environ Create (ManagementConsole managementConsole, string name,
			Access access, Environ environFrom)
		{

			NameValueCollection nvc = new NameValueCollection();
			nvc.Add("Command", "AddEnvGroup");
			nvc.Add("Name", name);

			if (access == null)
			{
				access = managementConsole.DefaultAccess;
			}
			// Access from another console has ids that do not apply here, so it is rejected.
			if (access.ManagementConsole != managementConsole)
			{
				throw new ArgumentException(string.Format(s_ResourceManager.GetString("MismatchedConsoles"), access.Name), "access");
			}
			
			nvc.Add("Level", access.DatabaseID.ToString());

			if (environFrom != null)
			{
				// The copy source must come from the same console, since only its database id is
				// sent.
				if (environFrom.ManagementConsole != managementConsole)
				{
					throw new ArgumentException(string.Format(s_ResourceManager.GetString("MismatchedConsoles"), environFrom.Name), "environFrom");
				}

				nvc.Add("Copy", environFrom.DatabaseID.ToString());
			}

			managementConsole.ExecuteAPICall(nvc);
			
			//Refresh the Cached Global so this new one will pop right into it.
			managementConsole.SyncEnvironList();

			Environ theNewEnviron = managementConsole.GetCachedEnviron(name);

			return theNewEnviron;
		}

		/// <summary>
		/// Deletes the environment from the WelneNex database.
		/// </summary>
		public void Delete()
		{
			// Sync first so the database id is known, because the server deletes by id.
			if (!m_bSynched)
			{
				Sync();
			}

			NameValueCollection nvc = new NameValueCollection();
			nvc.Add("Command", "DeleteEnvGroup");
			nvc.Add("Group", m_nDatabaseID.ToString());

			m_ManagementConsole.ExecuteAPICall(nvc);
		}

		/// <summary>
		/// Adds a Variable to the environment.
		/// </summary>
		/// <param name="name">Variable name.</param>
		/// <param name="value">Variable value.</param>
		/// <param name="action">Variable action.</param>
		/// <param name="onProject">Variable runtime project mode.</param>
		/// <returns>New Variable object.</returns>
		public Variable AddVariable (
			string name,
			string value, 
			Variable.Action action,
			Variable.OnProject onProject)
		{
			// Sync first so the group id sent to the server is set.
			if (!m_bSynched)
			{
				Sync();
			}

			NameValueCollection nvc = new NameValueCollection();
			nvc.Add("Command", "AddEnvGroupValue");
			nvc.Add("ShowGroup", m_nDatabaseID.ToString());
			nvc.Add("Variable", name);
			nvc.Add("Value", value);
			nvc.Add("Action", Variable.ActionToString(action));
			nvc.Add("Mode", Variable.OnProjectToString(onProject));

			m_ManagementConsole.ExecuteAPICall(nvc);

			// The returned Variable holds only this environment and the name; its other data comes
			// from the database later.
			Variable variable = new Variable(ManagementConsole, this, name);
			return variable;
		}

		/// <summary>
		/// Removes a Variable from the environment.
		/// </summary>
		/// <param name="variable">A Variable object.</param>
		private void DeleteVariable (Variable variable)
		{
			if (variable == null)
			{
				// The name given here does not match this method's parameter, variable.
				throw new ArgumentNullException("build");
			}
			else if (variable.ManagementConsole != ManagementConsole)
			{
				throw new ArgumentException(string.Format(s_ResourceManager.GetString("MismatchedConsoles"), variable.Name), "variable");
			}

			if (!m_bSynched)
			{
				Sync();
			}

			NameValueCollection nvc = new NameValueCollection();
			nvc.Add("Command", "DeleteEnvGroupValue");
			nvc.Add("ShowGroup", m_nDatabaseID.ToString());
			nvc.Add("EID", variable.DatabaseID.ToString());
			m_ManagementConsole.ExecuteAPICall(nvc);
		}

		/// <summary>
		/// Synchronizes the current in-memory environment data with the WelneNex database.
		/// </summary>
		public void Sync()	
		{			
			string strFilterClause = null;

			// Without a name the row is found by id, otherwise by name; bf_eid=0 selects the
			// environment row, not its variables.
			if (m_sName == null)
			{
				strFilterClause = "WHERE bf_bid = " + m_nDatabaseID.ToString() + " AND bf_eid=0";
			}
			else
			{
				// Quotes are doubled so the name stays one SQL literal; for example O'Neil is sent
				// as O''Neil.
				strFilterClause = "WHERE bf_param = '" + m_sName.Replace("'", "''") + "' AND bf_eid=0";
			}

			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, strFilterClause);
		}

		#endregion public methods

		#region private  members

		[DatabaseParameter("bf_param")]
		private string m_sName = null;

		[DatabaseParameter("bf_bid")]
		private uint m_nDatabaseID = InvalidIDValue;

		[DatabaseParameter("bf_level")]
		private uint m_nAccessID = InvalidIDValue;

		private Access m_Access;

		#endregion private  members

		#region static  members

		private static readonly NameValueCollection classMemberToDBName = null;
		private static readonly string validFields = null;
		private static readonly FieldInfo[] databaseKeyFields = null;
		private static readonly string tableName = null;
		private static readonly bool staticsInitialized = InitializeStatics(typeof(Environ));
		#endregion	
	}
}
