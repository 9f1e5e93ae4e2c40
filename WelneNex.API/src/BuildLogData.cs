using System;
using System.Reflection;
using System.Collections.Specialized;

namespace WelneNex.API
{
	/// <summary>
	/// BuildLogData is a class used to process the data stored in a build's
	/// log files. Each instance retains a single row of the log table and
	/// gives access to its message, time stamp and log type.
	/// </summary>
	///
	[ Serializable, DatabaseTable("bf_logs") ]
	public sealed class BuildLogData : WelneNexObject
	{
		/// <summary>
		/// This class has no key field, so Sync() with a null where clause always throws. Instances
		/// have to be filled through a caller that supplies its own where clause.
		/// </summary>
		[ DatabaseParameter("bf_bid", DatabaseSchemeVersions=new ManagementConsole.DatabaseSchemeVersion[]{ManagementConsole.DatabaseSchemeVersion.Scheme37}) ]
		private uint m_nBuildID = WelneNexObject.InvalidIDValue;

		[ DatabaseParameter("bf_sid", DatabaseSchemeVersions=new ManagementConsole.DatabaseSchemeVersion[]{ManagementConsole.DatabaseSchemeVersion.Scheme37}) ]
		private uint m_nStepID = WelneNexObject.InvalidIDValue;

		[ DatabaseParameter("bf_uid", DatabaseSchemeVersions=new ManagementConsole.DatabaseSchemeVersion[]{ManagementConsole.DatabaseSchemeVersion.Scheme70}) ]
		private string m_sUniqueID = string.Empty;

		[ DatabaseParameter("bf_type", DatabaseSchemeVersions=new ManagementConsole.DatabaseSchemeVersion[]{ManagementConsole.DatabaseSchemeVersion.Scheme70}) ]
		private string m_sLogType = LogType.UNKNOWN.ToString();

		[ DatabaseParameter("bf_lid") ]
		private uint m_nLineID = WelneNexObject.InvalidIDValue;

		[ DatabaseParameter("bf_stamp") ]
		private uint m_nTimeStamp = 0;

		[ DatabaseParameter("bf_message") ]
		private string m_sMessage = null;

		// The actual time this log line was encoded
		private DateTime m_TimeStamp;
		/// <summary>
		/// This stays UNKNOWN, the enum's zero value, until PostSync runs.
		/// </summary>
		private LogType m_LogType;

		/// <summary>
		/// Gets the log message for this line
		/// </summary>
		public string Message {
			get {
				// These getters never sync, so they return initializer values until the object is
				// filled and PostSync is called.
				return m_sMessage;
			}
		}

		/// <summary>
		/// Returns the time stamp of this log entry as a <code>DateTime</code> object
		/// </summary>
		public DateTime TimeStamp {
			get {
				return m_TimeStamp;
			}
		}

		/// <summary>
		/// Gets a value that represents the type of this log entry. The API defines
		/// an eumeration of known values. Unknown values are reported as
		/// <code>LogType.UNKNOWN</code>.
		/// </summary>
		public LogType MessageLogType {
			get {
				return m_LogType;
			}
		}

		/// <summary>
		/// The internal ID in the database server for this step.
		/// This value is used in sending the commands to the server.
		/// Users just need to pass this object to the appropriate
		/// methods and it will be done automatically. Higher level
		/// APIs (like jave) may choose not to expose this property at
		/// all.
		/// </summary>
		///
		internal uint StepID {
			get {
				return m_nStepID;
			}
		}

		internal string UniqueID {
			get {
				return m_sUniqueID;
			}
		}

		/// <summary>
		/// The ID of this log line.
		/// </summary>
        internal uint LineID {
			get {
				return m_nLineID;
			}
		}

		/// <summary>
		/// The build this log messages belongs to
		/// </summary>
		///
		internal uint BuildID {
			get {
				return m_nBuildID;
			}
		}


		/// <summary>
		/// Default constructor for BuildLogData object.
		/// </summary>
		internal BuildLogData() {
		}

		/// <summary>
		/// Synchronization method for this class.
		/// </summary>
		///
		public void Sync() {
			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, null);
		}

		internal void PostSync() {
			// postprocess the timestamp field
			m_TimeStamp = DateTime.FromFileTime(Build.ConvertUnixTimeToFileTime(m_nTimeStamp));

			if (m_sMessage != null) {
				// This removes only the platform newline sequence, so on Windows a lone "\n" stays
				// in the message.
				m_sMessage = m_sMessage.Replace(Environment.NewLine, string.Empty);
			}
			m_LogType = StringToLogType(m_sLogType);
		}

		/// <summary>
		/// Converts the LogType string (from the database) into a enumeration
		/// </summary>
		///
		/// <param name="logType">   LogType as string e.g. "Step" </param>
		///
		/// <returns>   LogType enumeration e.g. LogType.STEP </returns>
		///
		internal static LogType StringToLogType(string logType) {
			// The field starts out as "UNKNOWN". It is null only when the server sent nothing, and
			// a column the server left out already throws during Sync.
			if (logType == null) {
				throw new ArgumentNullException("logType");
			}
			logType = logType.Trim();
			LogType result = LogType.UNKNOWN;
			try {
				// The parse ignores case, so "Step" becomes STEP. Unrecognised text becomes
				// UNKNOWN. A numeric string is accepted by Enum.Parse even when no member has that
				// number.
				result = (LogType) Enum.Parse(typeof(LogType), logType, true);
			} catch(Exception) {
			}
			return result;
		}

		/// <summary>
		/// Kinds of log entries
		/// </summary>
		///
		public enum LogType {	UNKNOWN, EXEC, AUTH, ENV, SET, MANIFEST, MKDIR,
								SELECTOR, STEP, ERROR };

		private static readonly NameValueCollection classMemberToDBName = null;
		private static readonly string validFields = null;
		private static readonly FieldInfo[] databaseKeyFields = null;
		private static readonly string tableName = null;
		/// <summary>
		/// This initializer must stay after the four static fields it fills.
		/// </summary>
		private static readonly bool staticsInitialized = InitializeStatics(typeof(BuildLogData));
	}
}
