using System;

namespace WelneNex.API {

	/// <summary>
	/// This class is used to decorate the objects that define database tables
	/// containing information the API can retrieve. It stores the name of the table
	/// in the database.
	/// </summary>
	/// 
	[ AttributeUsage(AttributeTargets.Class, AllowMultiple=false) ]
	internal class DatabaseTableAttribute : Attribute
	{
		/// <summary>
		/// The table name may be null when the attribute is given null. InitializeStatics then
		/// stores null as the class's tableName.
		/// </summary>
		string	m_sDatabaseTableName = null;
        
		/// <summary>
		/// Default constructor.
		///
		/// param@ sDatabaseTableName The name of the database table this field is marked as being
		/// mapped to.
		/// </summary>
		///
		internal DatabaseTableAttribute(string sDatabaseTableName) {
			m_sDatabaseTableName = sDatabaseTableName;
		}

		/// <summary>
		/// Returns the name of the database table this attribute is marked as being mapped to.
		/// </summary>
		///
		internal string DatabaseTableName {
			get {
				return m_sDatabaseTableName;
			}
		}
	}
}
