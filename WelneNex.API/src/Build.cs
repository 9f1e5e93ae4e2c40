using System;
using System.Text;
using System.Reflection;
using System.Collections.Specialized;
using WelneNex.API;

namespace WelneNex.API {
	/// <summary>
	/// This class represents a build completed using the target WelneNex server.
	/// It is used as the central point of reference for all functionality relating
	/// to managed build objects on the server. 
	/// </summary>
	///
	/// <remarks>
	/// The constructors for this class are "internal", because it is essential
	/// that objects of this class hold references to an appropriate connection
	/// object to contact the DB. (Technically you can create the object through
	/// der'ing MemberWiseClone on another object, but if you do so you must
	/// make sure that the copy is initialized properly.)
	/// 
	/// In order to ensure strict conformance to the database, BuildObjects are
	/// never actually directly instantiated, only demand-instantiated when a
	/// (potentially expensive) network synchronization step is requested through
	/// the <code>Sync()</code> method.
	/// </remarks>
	///
	[ Serializable, DatabaseTable("bf_builds") ]
	public sealed partial class Build : WelneNexObject
	{
		// Groups of static values that describe the odd groups of static
		// configuration items related to builds.

		// Private values used to decode the fields in the database in a more useful fashion.
		[ DatabaseParameter("bf_bid", DatabaseKey=true) ]
		private uint		m_nDatabaseID = WelneNexObject.InvalidIDValue;

		// Values tagged with "DatabaseParameter" are the first-pass values to load from the
		// database. Information is normalized, usually in the "PostSync" function.

		// Tells whether the build has been requested to cancel
		[ DatabaseParameter("bf_can", DatabaseSchemeVersions=new ManagementConsole.DatabaseSchemeVersion[]{ManagementConsole.DatabaseSchemeVersion.Scheme37}) ]
		private string m_sCancellationState = CancellationStateToString(CancellationState.None);

		// The project that was built by this instance.
		[ DatabaseParameter("bf_pid") ]
		private uint m_nProjectID = WelneNexObject.InvalidIDValue;

		// The time at which this build took place.
		[ DatabaseParameter("bf_start") ]
		private uint m_nStartTime = 0;

		// The current state of the build as a string that should be later mapped to an enumeration
		[ DatabaseParameter("bf_state") ]
		private string m_sState = StateToString(State.NoData);

		// The name of the server this build happened on. (Doesn't need to be
		// normalized, maps directly to a private variable.)
		[ DatabaseParameter("bf_resource") ]
		private string m_sServerName = null;

		// A freeform tag stored with the build.
		[ DatabaseParameter("bf_tag") ]
		private string m_sTag = null;

		// The ID of the user who ran this build. This ID should be
		// un-normalized to a User object while initializing the values in this build.
		[ DatabaseParameter("bf_userid") ]
		private uint m_nUserID = WelneNexObject.InvalidIDValue;

		// The ID of the access level this build is members of.
		[ DatabaseParameter("bf_level") ]
		private uint m_nAccessID = WelneNexObject.InvalidIDValue;

		// The result of performing the build.
		[ DatabaseParameter("bf_result") ]
		private string m_sResult = ResultToString(Result.NoData);

		// Duration of the build in seconds
		[ DatabaseParameter("bf_duration") ]
		private int m_nDuration = 0;

		// Name of the user activity that ran this build
		[ DatabaseParameter("bf_stage") ]
		private string m_sStage = null;

		// Name of the class this build belongs to (if any)
		[ DatabaseParameter("bf_class") ]
		private string m_sClassName = null;

		// The process made to the source tree before attempting this build.
		[ DatabaseParameter("bf_process") ]
		private string m_sProcess = null;

		// Size of what this build built
		[ DatabaseParameter("bf_size", DatabaseSchemeVersions=new ManagementConsole.DatabaseSchemeVersion[]{ManagementConsole.DatabaseSchemeVersion.Scheme37}) ]
		private string m_sSize = null;

		// The time this build was first submited to the queue.
		[ DatabaseParameter("bf_fired", DatabaseSchemeVersions=new ManagementConsole.DatabaseSchemeVersion[]{ManagementConsole.DatabaseSchemeVersion.Scheme37}) ]
		private uint m_nFiredTime = 0;

		// The value of all the environment variables used when this build
		// was run.
		[ DatabaseParameter("bf_env") ]
		private string m_sEnvBlock = null;

		// These values are "normalized" to objects appropriate to the
		// extracted virtue of the build during load.

		// The current state of the build.
		private State m_nState = State.NoData;

		// The result of performing the build.
		private Result m_nResult = Result.NoData;

		// Whether the process for the build was a clobber,
		// purge or an update.
		private Process m_nProcess = Process.Unknown;

		// Tells whether the build has been requested to cancel
		private CancellationState m_nCancellationState = CancellationState.None;

		// The project that was built.
		private Project	m_Project = null;

		// The time at which this build took place.
		private DateTime m_StartTime;

		// The time at which this build was first submited
		private DateTime m_FiredTime;

		// The server where this build happened.
		private Server m_Server = null;

		// The user that ran this build.
		private User m_User = null;

		// The access level the build was run with
		private Access m_Access = null;

		// The class this build belonged to (if any)
		private Class m_Class = null;
		
		// Build duration
		private TimeSpan m_Duration = TimeSpan.Zero;

		// Collection of step results that are a part of this build
		private BuildStepResult[] m_StepResults = null;

		/// <summary>
		/// The database ID of the bid field corresponding to this
		/// instance.
		/// </summary>
		internal uint DatabaseID {
			get {
				// This property does not sync, because the ID is always set at construction and is
				// the only key available.
				return m_nDatabaseID;
			}
		}

		/// <summary>
		/// The values of the Environment variables that supplied
		/// when the build was run. Can be null, in which case the
		/// build was run without supplying any environment variables. If
		/// multiple environment variables are supplied, each variable appears
		/// on a single line of the string.
		/// </summary>
		///
		internal string EnvBlock {
			get {
				if (!m_bSynched) {
					Sync();
				}
				return m_sEnvBlock;
			}
		}

		/// <summary>
		/// The amount of data deployed as a result of which this build was started
		/// </summary>
		internal string Size {
			get {
				if (!m_bSynched) {
					Sync();
				}
				return m_sSize;
			}
		}

		/// <summary>
		/// The project that was built this build instance.
		/// </summary>
		///
		public Project Project {
			get {
				if (!m_bSynched) {
					Sync();
				}

				if (m_Project == null) {
					// Each related object is looked up from the console's cache on first access
					// and then kept. A later Sync does not clear it, so it may stay out of step
					// with a changed ID.
					m_Project = m_ManagementConsole.GetCachedProject(m_nProjectID);
				}
				return m_Project;
			}
		}

		/// <summary>
		/// The time at which this build took place.
		/// </summary>
		///
		public DateTime StartTime {
			get {
				if (!m_bSynched) {
					Sync();
				}

				return m_StartTime;
			}
		}

		/// <summary>
		/// The state of the build (e.g. running, locked, archived, etc.)
		/// </summary>
		///
		public State BuildState {
			get {
				if (!m_bSynched) {
					Sync();
				}
				return m_nState;
			}
		}

		/// <summary>
		/// The server where this build took place.
		/// </summary>
		///
		public Server Server {
			get {
				if (!m_bSynched) {
					Sync();
				}

				if (m_Server == null) {
					m_Server = m_ManagementConsole.GetCachedServer(m_sServerName);
				}
				return m_Server;
			}
		}

		/// <summary>
		/// A user-settable informative tag for this particular build instance
		/// </summary>
		///
		public string Tag {
			get {
				if (!m_bSynched) {
					Sync();
				}
				
				return m_sTag;
			}
		}

		/// <summary>
		/// The user that started this build instance.
		/// </summary>
		///
		public User User {
			get {
				if (!m_bSynched) {
					Sync();
				}

				if (m_User == null) {
					m_User = m_ManagementConsole.GetCachedUser(m_nUserID);
				}
				return m_User;
			}
		}

		/// <summary>
		/// The access level the build was associated with when it was built.
		/// </summary>
		///
		public Access Access {
			get {
				if (!m_bSynched) {
					Sync();
				}

				if (m_Access == null) {
					m_Access = m_ManagementConsole.GetCachedAccess(m_nAccessID);
				}
				return m_Access;
			}
		}

		/// <summary>
		/// Total duration of this particular build.
		/// </summary>
		///
		public TimeSpan Duration {
			get {
				if (!m_bSynched) {
					Sync();
				}

				return m_Duration;
			}
		}

		/// <summary>
		/// Name of the activity that was used to run this build.
		/// </summary>
		///
		public string BuildStage {
			get {
				if (!m_bSynched) {
					Sync();
				}
				return m_sStage;
			}
		}

		/// <summary>
		/// This build's build class. This will be null if this build was not
		/// part of a build class.
		/// </summary>
		///
		public Class Class {
			get {
				if (!m_bSynched) {
					Sync();
				}
				if (m_Class == null) {
					m_Class = m_ManagementConsole.GetCachedClass(m_sClassName);
				}
				return m_Class;
			}
		}

		/// <summary>
		/// Returns an array of step results belonging to this build
		/// </summary>
		///
		public BuildStepResult[] StepResults {
			get {
				if (!m_bSynched) {
					Sync();
				}
				// An empty array counts the same as nothing cached, so a build with no steps
				// queries the server again on every read.
				if ((m_StepResults != null) && (m_StepResults.Length > 0)) {
					return m_StepResults;
				}

				// No cached copy, create a new set
				string whereClause = string.Format("WHERE bf_bid={0} ORDER by bf_sid", m_nDatabaseID);
				m_StepResults = (BuildStepResult[])m_ManagementConsole.WelneNexObjectList(typeof(BuildStepResult), whereClause);
				return m_StepResults;
			}
		}

		/// <summary>
		/// Default constructor for Build object.
		/// </summary>
		internal Build() {}

		/// <summary>
		/// Constructor for a build object. Since build objects can not be created
		/// on the server from the client side, the databaseID value passed to this
		/// constructor must be a valid databaseID (not InvalidIDValue).
		/// </summary>
		///
		internal Build(ManagementConsole managementConsole, uint databaseID) : base(managementConsole) {
			// Builds cannot be created from the client, so a real server ID is required; zero is
			// the unset marker.
			if (databaseID == WelneNexObject.InvalidIDValue) {
				throw new ArgumentOutOfRangeException("databaseID", databaseID, WelneNexObject.s_ResourceManager.GetString("InvalidDatabaseIDEText"));
			}
			m_nDatabaseID = databaseID;
		}

		private void ExecuteBuildAPICall(string command) {
			// Build up the name-value pairs needed to issue the API call
			NameValueCollection parameters = new NameValueCollection();
			parameters.Add("Command", command);
			parameters.Add("BID", m_nDatabaseID.ToString());

			// Attempt to execute call
			m_ManagementConsole.ExecuteAPICall(parameters);
		}

		/// <summary>
		/// Issue a request to the server to purge this build.
		/// </summary>
		///
		public void Purge() {
			ExecuteBuildAPICall("PurgeBuild");
		}

		/// <summary>
		/// Request the server to label this build as locked.
		/// </summary>
		///
		public void Lock() {
			ExecuteBuildAPICall("LockBuild");
		}

		/// <summary>
		/// Request the server to unlock this build.
		/// </summary>
		///
		public void Unlock() {
			ExecuteBuildAPICall("UnlockBuild");
		}

		/// <summary>
		/// Request the server to delete this build. Build should be in Waiting state.
		/// </summary>
		///
		public void DeleteBuildWaiting() {
			ExecuteBuildAPICall("DeleteBuildWaiting");
		}

		/// <summary>
		/// Request the server to cancel the running build. Build should be in Running state.
		/// </summary>
		///
		public void CancelRunning() {
			ExecuteBuildAPICall("CancelRunning");
		}

		private void ExecuteBuildStepAPICall(Step step, string command) {
			if (step == null) {
				throw new ArgumentNullException("step");
			} else if (step.ManagementConsole != this.ManagementConsole) {
				// A step from another console is rejected because its ID belongs to a different
				// server's database.
				throw new ArgumentException(string.Format(WelneNexObject.s_ResourceManager.GetString("MismatchedConsoles"), step.Name), "step");
			}
			// Build up the name-value pairs needed to issue the API call
			NameValueCollection parameters = new NameValueCollection();
			parameters.Add("Command", command);
			parameters.Add("BID", m_nDatabaseID.ToString());
			parameters.Add("ID", step.DatabaseID.ToString());

			// Attempt to execute call
			m_ManagementConsole.ExecuteAPICall(parameters);
		}

		/// <summary>
		/// Request the server to cancel this build step.
		/// </summary>
		///
		public void CancelStep(Step step) {
			ExecuteBuildStepAPICall(step, "CancelStep");
		}

		/// <summary>
		/// Request the server to pause this build step.
		/// </summary>
		///
		public void PauseStep(Step step) {
			ExecuteBuildStepAPICall(step, "PauseStep");
		}

		/// <summary>
		/// Request the server to run this build step.
		/// </summary>
		///
		public void RunStep(Step step) {
			ExecuteBuildStepAPICall(step, "RunStep");
		}

		internal static long ConvertUnixTimeToFileTime(uint unixTime) {
			// 116444736000000000 is the number of 100 ns ticks between 1601 and 1970. The
			// multiplication is done in long, so no Unix time overflows.
			return unixTime * TimeSpan.TicksPerSecond + 116444736000000000L;
		}

		/// <summary>
		/// Synchronization method for this class. Build objects can only use the database ID for
		/// synchronization
		/// </summary>
		///
		public void Sync() {
			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, null);
			// PostSync must run after the raw fields are loaded, since it turns the raw strings
			// into the enum and object fields.
			PostSync();
		}

		private static State StringToState(string state) {
			switch (state) {
				case "W":
				// Both "W" and "F" map to Waiting, so turning the state back into a string gives
				// "W" and does not round-trip "F".
				case "F":	/* Forced */
					return State.Waiting;
				case "R":
					return State.Running;
				case "L":
					return State.Locked;
				case "A":
					return State.Archived;
				case "C":
					return State.Complete;
				case "P":
					return State.PreProcessing;
				case "N":
					return State.NukeIt;
				case "":
					return State.NoData;
				default:
					// An unknown state letter becomes Unknown without failing. An unknown result,
					// process or cancellation letter throws instead.
					return State.Unknown;
			}
		}

		internal static string StateToString(State state) {
			switch (state) {
				case State.Waiting:
					return "W";
				case State.Running:
					return "R";
				case State.Locked:
					return "L";
				case State.Archived:
					return "A";
				case State.Complete:
					return "C";
				case State.PreProcessing:
					return "P";
				case State.NukeIt:
					return "N";
				case State.NoData:
					return "";
				case State.Unknown:
					// NoData and Unknown both map to an empty string, which reads back as NoData.
					return "";
				default:
					throw new ArgumentException(WelneNexObject.s_ResourceManager.GetString("UnrecognizedValue") + "state: " + state, "state");
			}
		}

		internal static Result StringToResult(string result) {
			switch (result) {
				case "P":
					return Result.Pass;
				case "F":
					return Result.Failure;
				case "B":
					return Result.Stop;
				case "Q":
					return Result.Queued;
				case "N":
					return Result.FilterWarn;
				case "S":
					return Result.Skip;
				case "W":
					return Result.Warning;
				case "R":
					return Result.Running;
				case "":
					return Result.NoData;
				// A single space is treated the same as an empty result.
				case " ":	// bug 34089
					return Result.NoData;
				default:
					throw new ArgumentException(WelneNexObject.s_ResourceManager.GetString("UnrecognizedValue") + "result: " + result, "result");
			}
		}

		internal static string ResultToString(Result result) {
			switch (result) {
				case Result.Pass:
					return "P";
				case Result.Failure:
					return "F";
				case Result.Stop:
					return "B";
				case Result.Queued:
					return "Q";
				case Result.FilterWarn:
					return "N";
				case Result.Skip:
					return "S";
				case Result.Warning:
					return "W";
				case Result.Running:
					return "R";
				case Result.NoData:
					return "";
				default:
					throw new ArgumentException(WelneNexObject.s_ResourceManager.GetString("UnrecognizedValue") + "result: " + result, "result");
			}
		}

		private static Process StringToProcess(string process) {
			switch (process) {
				case "P":
					return Process.Purge;
				case "B":
					return Process.Build;
				case "U":
					// "U" is the only letter that maps to Unknown; any other unlisted letter
					// throws.
					return Process.Unknown;
				case "N":
					return Process.Clobber;
				default:
					throw new ArgumentException(WelneNexObject.s_ResourceManager.GetString("UnrecognizedValue") + "process: " + process, "process");
			}
		}

		private static CancellationState StringToCancellationState(string cancellationState) {
			switch (cancellationState) {
				case "N":
					return CancellationState.None;
				case "Y":
					return CancellationState.Cancelled;
				case "Z":
					return CancellationState.Terminated;
				default:
					throw new ArgumentException(WelneNexObject.s_ResourceManager.GetString("UnrecognizedValue") + "cancellationState: " + cancellationState, "cancellationState");
			}
		}

		private static string CancellationStateToString(CancellationState cancellationState) {
			switch (cancellationState) {
				case CancellationState.None:
					return "N";
				case CancellationState.Cancelled:
					return "Y";
				case CancellationState.Terminated:
					return "Z";
				default:
					throw new ArgumentException(WelneNexObject.s_ResourceManager.GetString("UnrecognizedValue") + "cancellationState: " + cancellationState, "cancellationState");
			}
		}

		private static readonly NameValueCollection classMemberToDBName = null;
		private static readonly string validFields = null;
		private static readonly FieldInfo[] databaseKeyFields = null;
		private static readonly string tableName = null;
		/// <summary>
		/// This initializer must stay after the four static fields it fills, since static
		/// initializers run in declaration order.
		/// </summary>
		private static readonly bool staticsInitialized = InitializeStatics(typeof(Build));

		/// <summary>
		/// Tells whether the build has been requested to cancel.
		/// </summary>
		public enum CancellationState {	None, Cancelled, Terminated }

		/// <summary>
		/// Process is what the SCM did during a build.
		/// </summary>
		public enum Process {	Purge, Build, Unknown, Clobber }

		/// <summary>
		/// Represents the overall result of the build
		/// </summary>
		public enum Result {	Pass, Failure, Stop, Queued, FilterWarn, Skip, Warning, Running, NoData }

		/// <summary>
		/// Represents the current state of the build
		/// </summary>
		public enum State {	Waiting, Running, Locked, Archived, Complete,
			PreProcessing,	NukeIt,	NoData, Unknown}
	}
}
