/*
 * Holds one named register of a project from bf_data, with its text data and owning project ID.
 * Sync builds its own where clause from the project ID and register name, since bf_pid is the only
 * declared key and would not pick out one register. Project resolves the owner through the
 * console's project cache by ID.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;

namespace WelneNex.API
{
	[Serializable()]
	[DatabaseTable("bf_data")]
	public sealed class Register : WelneNexObject
	{
		#region Public properties

		/// <summary>
		/// Read without calling Sync; it is one of the values Sync matches on.
		/// </summary>
		public string Name
		{
			get { return m_sName; }
		}

		public Project Project
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				// Refetched when the held project's DatabaseID no longer equals bf_pid.
				if ((m_Project == null) || (m_Project.DatabaseID != m_nProjectID))
					m_Project = m_ManagementConsole.GetCachedProject(m_nProjectID);
				return m_Project;
			}
		}

		public string Data
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				return m_sData;
			}
		}
		#endregion

		#region NET serialization helpers

		/// <summary>
		/// Required by NET serialization. Should never be called.
		/// </summary>
		internal Register()
		{
		}
		#endregion

		#region Syncronization methods

		public void Sync()
		{
			// Single quotes are doubled to fit inside the SQL string literal, so it's becomes
			// it''s; a null name is sent as empty.
			string sSafeName = (m_sName == null) ? string.Empty : m_sName.Replace("'", "''");
			string sWhere = string.Format("WHERE bf_pid={0} AND bf_register='{1}'", m_nProjectID, sSafeName);
			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, sWhere );
		}
		#endregion

		#region Private Members

		// Static members, shared by all instances

		private static readonly NameValueCollection classMemberToDBName=null;
		private static readonly string validFields=null;
		private static readonly FieldInfo[] databaseKeyFields=null;
		private static readonly string tableName=null;

		// Using class introspection, Initialize the static members that manage
		// the class/database translation functions.
		private static readonly bool staticsInitialized = InitializeStatics(typeof(Register));

		// Instance members

		[DatabaseParameter("bf_pid", DatabaseKey=true)]
			private uint m_nProjectID = InvalidIDValue;
		[DatabaseParameter("bf_register")]
			private string m_sName = null;
		[DatabaseParameter("bf_data")]
			private string m_sData = null;

		private Project m_Project = null;
		#endregion
	}
}
