using System;
using System.Reflection;
using System.Collections.Specialized;
using System.Security.Principal;

namespace WelneNex.API {
	/// <summary>
	/// This class represes an access level that a build can
	/// be attached to. Access levels are used to control which
	/// users can view or interact with a build. When a build is submitted
	/// through WelneNex, the access level of the submitting user
	/// is used as the initial access level for the build. When a build
	/// with a particular level is viewed from the user console
	/// it is only visible if the logged in user shares membership
	/// of an access level group with the build. If a build is attached
	/// to more than one level, it is visible to all users who
	/// are members of any of the levels the build has been attached to.
	/// </summary>
	[ Serializable, DatabaseTable("bf_levels") ]
	public sealed class Access : WelneNexObject
	{
		/// <summary>
		/// Both the ID and the name are key fields. The order of the field declarations decides
		/// which one is tried first, so an Access object with both set looks itself up by whichever
		/// key reflection lists first.
		/// </summary>
		[ DatabaseParameter("bf_level", DatabaseKey=true) ]
		private uint m_nDatabaseID = WelneNexObject.InvalidIDValue;

		[ DatabaseParameter("bf_name", DatabaseKey=true) ]
		private	string m_sName = null;

		[ DatabaseParameter("bf_def") ]
		private bool m_bIsADefaultGroup = false;

		[ DatabaseParameter("bf_dn") ]
		private string m_sLDAPGroupName = null;

		/// <summary>
		/// The databaseID of the bf_level field corresponding to this
		/// instance.
		/// </summary>
		internal uint DatabaseID {
			get {
				if (!m_bSynched) {
					Sync();
				}
				return m_nDatabaseID;
			}
		}

		/// <summary>
		/// The name of the bf_level field corresponding to this
		/// instance.
		/// </summary>
		public string Name {
			get {
				if (!m_bSynched) {
					Sync();
				}
				
				return m_sName;
			}
		}

		/// <summary>
		/// Is this access level specified to be one of the default groups for builds?
		/// Default groups are automatically assigned to every build.
		/// </summary>
		///
		public bool IsADefaultGroup {
			get {
				if (!m_bSynched) {
					Sync();
				}

				return m_bIsADefaultGroup;
			}
		}

		/// <summary>
		/// Name of the LDAP group if this levels is an LDAP group
		/// </summary>
		internal string LDAPGroupName {
			get {
				if (!m_bSynched) {
					Sync();
				}

				return m_sLDAPGroupName;
			}
		}

		/// <summary>
		/// Default constructor for Level object.
		/// </summary>
		/// 
		internal Access() {}
		
		/// <summary>
		/// Constructor that allows the caller to label the object with a name and
		/// bind it to the given database connection.
		/// 
		/// Note that the new object is NOT added to the database. You must call
		/// <code>Create()</code> for this to happen.
		/// 
		/// param@ databaseConnection The database connection to use
		/// param@ name Name of the new level
		/// </summary>
		///
		public Access(ManagementConsole managementConsole, string name) : base(managementConsole) {
			// An empty name is rejected because it could never be used as a lookup key.
			if (name == null) {
				throw new ArgumentNullException("name");
			}
			if (name == string.Empty) {
				throw new ArgumentException("name");
			}
			
			// Only the name is set, so the first property read syncs the object by name.
			m_sName = name;
		}

		/// <summary>
		/// Synchronization method for this class. For Level objects, synchronization can happen
		/// only by either specifying a valid level name or database ID.
		/// </summary>
		///
		public void Sync() {
			// A null where clause makes the base class build one from the first key field that is
			// set.
			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, null);
		}

		private static readonly NameValueCollection classMemberToDBName = null;
		private static readonly string validFields = null;
		private static readonly FieldInfo[] databaseKeyFields = null;
		private static readonly string tableName = null;
		/// <summary>
		/// This initializer must come after the four fields above. Static initializers run in text
		/// order, so placing it earlier would let those fields' null initializers overwrite the
		/// values it writes.
		/// </summary>
		private static readonly bool staticsInitialized = InitializeStatics(typeof(Access));
	}
}
