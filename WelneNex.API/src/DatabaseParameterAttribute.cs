using System;

namespace WelneNex.API {

	/// <summary>
	/// This class is used to decorate the fields of classes to associate each field with
	/// a database table column name.
	/// </summary>
	/// 
	[ AttributeUsage(AttributeTargets.Field, AllowMultiple=false) ]
	internal class DatabaseParameterAttribute : Attribute
	{
		string							m_sDatabaseName;
		bool							m_bDatabaseKey;
		/// <summary>
		/// The default list is the enum's default value plus Scheme70. Fields that set
		/// DatabaseSchemeVersions replace this whole array instead of adding to it.
		/// </summary>
		ManagementConsole.DatabaseSchemeVersion[] databaseSchemeVersions = {
									default(ManagementConsole.DatabaseSchemeVersion),
									ManagementConsole.DatabaseSchemeVersion.Scheme70 };

		/// <summary>
		/// Default constructor.
		///
		/// param@ sDatabaseName The database column that this field maps to
		/// </summary>
		///
		internal DatabaseParameterAttribute(string sDatabaseName) {
			m_sDatabaseName = sDatabaseName;
			// A field is not part of the key unless the attribute sets DatabaseKey=true
			// explicitly.
			m_bDatabaseKey = false;
		}

		/// <summary>
		/// Returns the database column this field maps to
		/// </summary>
		///
		internal string DatabaseName {
			get {
				return m_sDatabaseName;
			}
		}

		/// <summary>
		/// A flag to indicate whether this database parameter is considered part of the
		/// key used to look up the object it categorizes in the database table.
		/// </summary>
		/// 
		public bool DatabaseKey {
			get {
				return m_bDatabaseKey;
			}

			set {
				m_bDatabaseKey = value;
			}
		}

		/// <summary>
		/// A flag to indicate whether this database parameter is supported in specified database schemes.
		/// </summary>
		/// 
		public ManagementConsole.DatabaseSchemeVersion[] DatabaseSchemeVersions {
			get {
				return databaseSchemeVersions;
			}

			set {
				databaseSchemeVersions = value;
			}
		}
	}
}
