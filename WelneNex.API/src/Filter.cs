using System;
using System.Collections.Specialized;
using System.Reflection;

namespace WelneNex.API
{
	/// <summary>
	/// Summary description for Filter.
	/// </summary>
	[Serializable]
	[DatabaseTable("bf_filters")]
	public sealed class Filter : WelneNexObject
	{
		#region public properties

		/// <summary>
		/// Gets the database id for the Filter.
		/// </summary>
		/// <remarks>
		/// This property is internal because database ids should be unknown
		/// at the user level.
		/// </remarks>
		internal uint DatabaseID
		{
			get 
			{				
				return m_nDatabaseID;
			}
		}

		/// <summary>
		/// Gets the filter name.
		/// </summary>
		public string Name
		{
			get
			{				
				return m_sName;
			}
		}
		#endregion public properties

		#region	internal methods

		internal Filter()
		{
		}

		#endregion internal methods

		#region public methods

		/// <summary>
		/// Synchronizes the current in-memory filter data with the WelneNex database.
		/// </summary>
		public void Sync()	
		{			
			// bf_fid=0 selects the filter's own row among the rows sharing its id.
			string strFilterClause = String.Format("WHERE bf_did={0} AND bf_fid=0",
				m_nDatabaseID);

			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, strFilterClause);
		}

		#endregion public methods

		#region private  members

		[DatabaseParameter("bf_did")]
		private uint m_nDatabaseID = InvalidIDValue;
		/// <summary>
		/// The pattern column serves as the filter's name.
		/// </summary>
		[DatabaseParameter("bf_pattern")]
		private string m_sName = null;

		#endregion private  members

		#region static  members

		private static readonly NameValueCollection classMemberToDBName = null;
		private static readonly string validFields = null;
		private static readonly FieldInfo[] databaseKeyFields = null;
		private static readonly string tableName = null;
		private static readonly bool staticsInitialized = InitializeStatics(typeof(Filter));
		#endregion
	}
}
