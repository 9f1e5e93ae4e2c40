/*
 * Represents one project row of bf_projects as a lazily loaded client object that reads its fields
 * through Sync and changes the server through API calls on the ManagementConsole. Getters call
 * Sync first when the object is not marked synced. They then either return a field or turn a
 * stored name or ID into a related object through the console's cached lookups, fetching again
 * only when the held object no longer matches. Step, register, tag-variable and build lists are
 * queried once and kept until Sync, SyncAllBuilds or a changing method clears them. Changing
 * methods fill a NameValueCollection whose Command entry names the operation, pass it to
 * ExecuteAPICall, then clear the matching cache and re-read the list to return the new item by
 * name.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Resources;
using System.Xml.Serialization;

namespace WelneNex.API
{
	/// <summary>
	/// The DatabaseTable attribute and the DatabaseParameter attributes on the private fields
	/// describe the bf_projects row. InitializeStatics is handed this type, and the static mapping
	/// fields are passed to the base Sync.
	/// </summary>
	[Serializable()]
	[DatabaseTable("bf_projects")]
	public sealed class Project : WelneNexObject
	{
		#region Public properties

		/// <summary>
		/// Comes from bf_description, one of the two key fields; Create and the list searches match
		/// projects by this exact text.
		/// </summary>
		public string Name
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				return m_sName;
			}
		}

		public bool IsLibrary
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				// A project counts as a library only when bf_platform is the empty string; a null
				// server name, as before Sync loads one, gives false.
				return m_sServerName == string.Empty;
			}
		}

		public Server Server
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				// The held Server is reused while its Name still equals bf_platform; after a Sync
				// changes that column, the next read fetches the matching server from the
				// console's cache.
				if ((m_Server == null) || (m_Server.Name != m_sServerName))
					m_Server = m_ManagementConsole.GetCachedServer(m_sServerName);
				return m_Server;
			}
		}

		public Access Access
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				// Matched by DatabaseID against bf_level, so a changed access level after Sync
				// swaps in the new cached Access on the next read.
				if ((m_Access == null) || (m_Access.DatabaseID != m_nAccessID))
					m_Access = m_ManagementConsole.GetCachedAccess(m_nAccessID);
				return m_Access;
			}
		}

		public Class Class
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				// Matched by Name against bf_class, in the same way as Server.
				if ((m_Class == null) || (m_Class.Name != m_sClassName))
					m_Class = m_ManagementConsole.GetCachedClass(m_sClassName);
				return m_Class;
			}
		}

		public string TagFormat
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				return m_sTagFormat;
			}
		}

		public Environ Environ
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				// An environment ID equal to InvalidIDValue means no environment, so the getter
				// returns null and drops any held object instead of asking the console.
				if (m_nEnvironID == WelneNexObject.InvalidIDValue)
					m_Environ = null;
				else if ((m_Environ == null) || (m_Environ.DatabaseID != m_nEnvironID))
					m_Environ = m_ManagementConsole.GetCachedEnviron(m_nEnvironID);
				return m_Environ;
			}
		}

		public bool Active
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				return m_bActive;
			}
		}

		public Group StartNotifyGroup
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				// The three notify groups are looked up by name, so a group name loaded by Sync
				// that differs from the held object's Name triggers a fresh cache lookup.
				if ((m_startNotifyGroup == null) || (m_startNotifyGroup.Name != m_sStartNotifyGroupName))
					m_startNotifyGroup = m_ManagementConsole.GetCachedGroup(m_sStartNotifyGroupName);
				return m_startNotifyGroup;
			}
		}

		public Group PassNotifyGroup
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				if ((m_passNotifyGroup == null) || (m_passNotifyGroup.Name != m_sPassNotifyGroupName))
					m_passNotifyGroup = m_ManagementConsole.GetCachedGroup(m_sPassNotifyGroupName);
				return m_passNotifyGroup;
			}
		}

		public Group FailNotifyGroup
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				if ((m_failNotifyGroup == null) || (m_failNotifyGroup.Name != m_sFailNotifyGroupName))
					m_failNotifyGroup = m_ManagementConsole.GetCachedGroup(m_sFailNotifyGroupName);
				return m_failNotifyGroup;
			}
		}

		public uint MaxThreads
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				return m_nMaxThreads;
			}
		}

		public bool Exclusive
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				return m_bExclusive;
			}
		}

		public Project TagSyncProject
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				// As with Environ, InvalidIDValue in bf_tagsync means no tag-sync project and
				// yields null.
				if (m_nProjectIDTagSync == WelneNexObject.InvalidIDValue)
					m_TagSyncProject = null;
				else if ((m_TagSyncProject == null) || (m_TagSyncProject.DatabaseID != m_nProjectIDTagSync))
					m_TagSyncProject = m_ManagementConsole.GetCachedProject(m_nProjectIDTagSync);
				return m_TagSyncProject;
			}
		}

		public bool Sticky
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				return m_bSticky;
			}
		}

		/// <summary>
		/// Unlike the scalar getters, the cached-list check comes before the Sync test, so a kept
		/// list returns without syncing; Sync itself clears the list, which makes the next read
		/// query again.
		/// </summary>
		public Step[] Steps
		{
			get
			{
				if (m_StepList != null)
					return m_StepList;

				if (!m_bSynched) { Sync(); }

				// Rows are limited to this project's bf_pid and ordered by bf_sid, so the array
				// follows step ID order.
				string sWhere = string.Format("WHERE bf_pid={0} ORDER BY bf_sid", m_nDatabaseID);
				// The cast relies on the console returning an array of the type passed in, here
				// Step.
				m_StepList = (Step[])m_ManagementConsole.WelneNexObjectList(typeof(Step), sWhere);
				return m_StepList;
			}
		}

		public Register[] Registers
		{
			get
			{
				if (m_RegisterList != null)
					return m_RegisterList;

				if (!m_bSynched) { Sync(); }

				// Without ORDER BY, register order is whatever the query returns.
				string sWhere = string.Format("WHERE bf_pid={0}", m_nDatabaseID);
				m_RegisterList = (Register[])m_ManagementConsole.WelneNexObjectList(typeof(Register), sWhere);
				return m_RegisterList;
			}
		}

		public TagVar[] TagVars
		{
			get
			{
				if (m_TagVarList != null)
					return m_TagVarList;

				if (!m_bSynched) { Sync(); }

				string sWhere = string.Format("WHERE bf_pid={0}", m_nDatabaseID);
				m_TagVarList = (TagVar[])m_ManagementConsole.WelneNexObjectList(typeof(TagVar), sWhere);
				return m_TagVarList;
			}
		}

		/// <summary>
		/// XmlIgnore keeps the build lists out of XML serialization, so serializing a project does
		/// not run build queries.
		/// </summary>
		[XmlIgnore()]
		public Build[] AllBuilds
		{
			get
			{
				// This passes Waiting with bAllStates true, so the state is ignored and every build
				// of the project is listed; the state lists below pass false.
				if (m_AllBuilds == null)
					m_AllBuilds = GetBuildList(Build.State.Waiting, true);
				return m_AllBuilds;
			}
		}

		/// <summary>
		/// Each state list is cached separately, so one being refreshed does not refresh the
		/// others.
		/// </summary>
		[XmlIgnore()]
		public Build[] CompletedBuilds
		{
			get
			{
				if (m_CompletedBuilds == null)
					m_CompletedBuilds = GetBuildList(Build.State.Complete, false);
				return m_CompletedBuilds;
			}
		}

		[XmlIgnore()]
		public Build[] LockedBuilds
		{
			get
			{
				if (m_LockedBuilds == null)
					m_LockedBuilds = GetBuildList(Build.State.Locked, false);
				return m_LockedBuilds;
			}
		}

		[XmlIgnore()]
		public Build[] RunningBuilds
		{
			get
			{
				if (m_RunningBuilds == null)
					m_RunningBuilds = GetBuildList(Build.State.Running, false);
				return m_RunningBuilds;
			}
		}

		[XmlIgnore()]
		public Build[] WaitingBuilds
		{
			get
			{
				if (m_WaitingBuilds == null)
					m_WaitingBuilds = GetBuildList(Build.State.Waiting, false);
				return m_WaitingBuilds;
			}
		}
		#endregion

		#region Internal properties

		/// <summary>
		/// Syncs first because a project made from a name alone holds InvalidIDValue until the
		/// first Sync; Create and AddStep read this ID from other projects to send in their calls.
		/// </summary>
		internal uint DatabaseID
		{
			get
			{
				if (!m_bSynched) { Sync(); }
				return m_nDatabaseID;
			}
		}
		#endregion

		#region NET serialization helpers

		/// <summary>
		/// Required by .NET serialization. Should never be called.
		/// </summary>
		internal Project()
		{
		}
		#endregion

		#region Constructors

		public Project(ManagementConsole managementConsole, string projectName) : base(managementConsole)
		{
            // The name is rejected when null because it is the only key known before Sync.
            if (null == projectName)
                throw new ArgumentNullException("projectName");

			// The ID starts unset and only the name is known. The first Sync fills in the rest
			// from the row matched on the key fields (bf_pid and bf_description).
			this.m_nDatabaseID = WelneNexObject.InvalidIDValue;
			this.m_sName = projectName;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Clears only the all-builds cache and reads it again; the per-state lists keep whatever
		/// they held.
		/// </summary>
		public Build[] SyncAllBuilds()
		{
			m_AllBuilds = null;
			return AllBuilds;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Sync must run first so m_nDatabaseID holds the real bf_pid rather than InvalidIDValue
		/// before the console filters builds by it.
		/// </summary>
		private Build[] GetBuildList(Build.State state, bool bAllStates)
		{
			if (!m_bSynched) { Sync(); }
			return m_ManagementConsole.GetBuildList(state, bAllStates, m_nDatabaseID);
		}
		#endregion

		#region Static methods

		/// <summary>
		/// Sends an AddProject call built from the arguments, then reloads the console's project
		/// list and returns the first project whose Name equals projectName, or null if none
		/// matches. A null access becomes the console's DefaultAccess, a null server or projectFrom
		/// leaves out the Server or Copy entry, and a null environ or projectTagSync sends
		/// InvalidIDValue.
		/// </summary>
		public static Project Create(ManagementConsole managementConsole, string projectName, 
			Project projectFrom , string tagFormat, Server server, bool sticky, Environ environ,
			Group startNotifyGroup, Group passNotifyGroup, Group failNotifyGroup, Project projectTagSync,
			Access access, Class classProject, uint maxThreads, bool exclusive )
		{
			// classProject is the one object argument with no default, since its Name is sent in
			// every call.
			if (null == classProject)
                throw new ArgumentNullException("classProject");

			NameValueCollection nvcArgs = new NameValueCollection();
			nvcArgs.Add("Command", "AddProject");
			nvcArgs.Add("Desc", projectName);
			nvcArgs.Add("Tag", tagFormat);
			if (null == access)
				access = managementConsole.DefaultAccess;
			// Read after the default is applied, so a null access argument sends DefaultAccess's
			// ID.
			nvcArgs.Add("Level", access.DatabaseID.ToString());
			if (null != server)
				nvcArgs.Add("Server", server.Name);
			// Flags use differing encodings by field: Sticky sends on or off while excl sends 1 or
			// 0.
			nvcArgs.Add("Sticky", sticky ? "on" : "off");
			if (null != projectFrom)
				nvcArgs.Add("Copy", projectFrom.DatabaseID.ToString());
			nvcArgs.Add("Class", classProject.Name);
			uint nEnvironID = (null == environ) ? WelneNexObject.InvalidIDValue : environ.DatabaseID;
			nvcArgs.Add("EID", nEnvironID.ToString());
			nvcArgs.Add("Maxthread", maxThreads.ToString());
			nvcArgs.Add("excl", exclusive ? "1" : "0");
			// Absent notify groups are sent as the text None here, whereas AddStep sends an empty
			// string for them.
			nvcArgs.Add("Snotify", startNotifyGroup == null ? "None" : startNotifyGroup.Name);
			nvcArgs.Add("Pnotify", passNotifyGroup == null ? "None" : passNotifyGroup.Name);
			nvcArgs.Add("Fnotify", failNotifyGroup == null ? "None" : failNotifyGroup.Name);
			uint nProjectIDTagSync = (null == projectTagSync) ? 
				WelneNexObject.InvalidIDValue : projectTagSync.DatabaseID;
			nvcArgs.Add("TagSync", nProjectIDTagSync.ToString());

			managementConsole.ExecuteAPICall(nvcArgs);

			// Re-reading the list is how the new project object is obtained; nothing returned from
			// the API call is used.
			Project[] projectList = managementConsole.SyncProjectList();
			foreach (Project project in projectList)
			{
				if (project.Name == projectName)
					return project;
			}
			return null;
		}

		/// <summary>
		/// Asks the server to queue a build and reads the new build ID from the console's
		/// LastInfoMessage text after the "Build ID: " marker.
		/// </summary>
		public Build FireBuild()
		{
			if (!m_bSynched) { Sync(); }

			NameValueCollection nvcArgs = new NameValueCollection();
			nvcArgs.Add("Command", "FireBuild");
			nvcArgs.Add("Project", m_nDatabaseID.ToString());

			m_ManagementConsole.ExecuteAPICall(nvcArgs);

			string sInfoMessage = m_ManagementConsole.LastInfoMessage;
			const string InfoTagString = "Build ID: ";
			// If the marker is missing, the method throws ApplicationException with the
			// NoBuildIDTag text from the resource manager.
			int nInfoTagIndex = sInfoMessage.IndexOf(InfoTagString);
			if (nInfoTagIndex == -1)
			{
				throw new ApplicationException(s_ResourceManager.GetString( "NoBuildIDTag" ) );
			}
			int nBuildIDIndex = nInfoTagIndex + InfoTagString.Length;
			// Everything from just after the marker to the end is taken; for "Queued. Build ID:
			// 42" the marker index is 8, the start is 8 + 10 = 18, and the substring is "42".
			string sBuildID = sInfoMessage.Substring(nBuildIDIndex, sInfoMessage.Length - nBuildIDIndex);

			// uint.Parse accepts surrounding whitespace but throws FormatException on other
			// trailing text and OverflowException above uint.MaxValue.
			uint nBuildID = uint.Parse(sBuildID);

			// The new build changes what each build list would contain, so all five caches are
			// cleared and requery on their next read.
			m_AllBuilds = null;
			m_CompletedBuilds = null;
			m_LockedBuilds = null;
			m_RunningBuilds = null;
			m_WaitingBuilds = null;

			// The Build is made from the ID alone; its data is not fetched here.
			Build newBuild = new Build(m_ManagementConsole, nBuildID);
			return newBuild;
		}

		public void Clobber()
		{
			// Sync runs first so PID carries the real project ID rather than InvalidIDValue.
			if (!m_bSynched) { Sync(); }

			NameValueCollection nvcArgs = new NameValueCollection();
			nvcArgs.Add("Command", "ClobberProject");
			nvcArgs.Add("PID", m_nDatabaseID.ToString());

			m_ManagementConsole.ExecuteAPICall(nvcArgs);
		}
		#endregion

		#region Syncronization methods

		/// <summary>
		/// Reloads the fields through the base Sync with this type's static mapping and a null
		/// where clause, so the row is found by the key fields. Afterwards it drops the cached
		/// lists so later reads requery against the fresh ID.
		/// </summary>
		public void Sync()
		{
			Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, null);

			// The resolved objects such as m_Server are not cleared; their getters compare them
			// against the fresh name or ID instead.
			m_StepList = null;
			m_RegisterList = null;
			m_TagVarList = null;

			m_AllBuilds = null;
			m_CompletedBuilds = null;
			m_LockedBuilds = null;
			m_RunningBuilds = null;
			m_WaitingBuilds = null;
		}
		#endregion

		#region AddStep permutations

		/// <summary>
		/// The full form that the shorter overloads call, filling omitted arguments with null
		/// objects, false flags, Halt, NotThreadable and NotifyChangers.Neither. It sends
		/// AddProjectStep, clears the step cache and returns the first step of the re-read Steps
		/// whose Name equals stepName, or null.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory,
			bool absolute, Access access, Environ environ, Step.OnFailAction onFailAction, Filter filter,
			Step.ThreadableProperty threadableProperty, Group groupPassNotify, Group groupFailNotify, Server server,
			Project projectInline, bool broadcast, Project projectPassChain, Project projectFailChain,
			bool projectPassChainWait, bool projectFailChainWait, Step.NotifyChangers notifyChangers)
		{
			if (!m_bSynched) { Sync(); }

			NameValueCollection nvcArgs = new NameValueCollection();
			nvcArgs.Add("Command", "AddProjectStep");
			nvcArgs.Add("ShowProject", m_nDatabaseID.ToString());
			nvcArgs.Add("Description", stepName);
			nvcArgs.Add("Dir", directory);
			nvcArgs.Add("Cmd", stepCommand);
			nvcArgs.Add("PSync", projectPassChainWait ? "on" : "off");
			nvcArgs.Add("FSync", projectFailChainWait ? "on" : "off");
			// Both sets both flags; for example Pass sends pchange on and fchange off, and Neither
			// sends both off.
			bool notifyPassChange = (notifyChangers == Step.NotifyChangers.Pass || 
				notifyChangers == Step.NotifyChangers.Both);
			bool notifyFailChange = (notifyChangers == Step.NotifyChangers.Fail || 
				notifyChangers == Step.NotifyChangers.Both);
			nvcArgs.Add( "pchange", notifyPassChange ? "on" : "off" );
			nvcArgs.Add( "fchange", notifyFailChange ? "on" : "off" );
			// Absent inline, chain, environment and filter objects are sent as InvalidIDValue.
			uint nProjectInlineID = (null == projectInline) ? WelneNexObject.InvalidIDValue : projectInline.DatabaseID;
			nvcArgs.Add("CID", nProjectInlineID.ToString());
			nvcArgs.Add("absolute", absolute ? "on" : "off");
			// A null access becomes the console's DefaultAccess before its ID is sent.
			if (null == access)
				access = m_ManagementConsole.DefaultAccess;
			nvcArgs.Add("Level", access.DatabaseID.ToString());
			uint nEnvironID = (null == environ) ? WelneNexObject.InvalidIDValue : environ.DatabaseID;
			nvcArgs.Add("EID", nEnvironID.ToString());
			uint nFilterID = (null == filter) ? WelneNexObject.InvalidIDValue : filter.DatabaseID;
			nvcArgs.Add("DID", nFilterID.ToString());
			nvcArgs.Add("Dist", broadcast ? "on" : "off");
			uint nPassProjectID = (null == projectPassChain) ? WelneNexObject.InvalidIDValue : projectPassChain.DatabaseID;
			nvcArgs.Add("PCID", nPassProjectID.ToString());
			uint nFailProjectID = (null == projectFailChain) ? WelneNexObject.InvalidIDValue : projectFailChain.DatabaseID;
			nvcArgs.Add("FCID", nFailProjectID.ToString());
			// Only Halt and Continue are mapped, to off and on; any other value throws
			// ArgumentException before any call is sent.
			string sOnFailAction = null;
			if (Step.OnFailAction.Halt == onFailAction)
				sOnFailAction = "off";
			else if (Step.OnFailAction.Continue == onFailAction)
				sOnFailAction = "on";
			else
				throw new ArgumentException("Invalid value for onFailAction: " + onFailAction.ToString(), "onFailAction");
			nvcArgs.Add("OnFail", sOnFailAction);
			// Absent notify groups and server are sent as empty strings.
			string sPassNotifyGroup = (null == groupPassNotify) ? string.Empty : groupPassNotify.Name;
			nvcArgs.Add("PNotify", sPassNotifyGroup);
			string sFailNotifyGroup = (null == groupFailNotify) ? string.Empty : groupFailNotify.Name;
			nvcArgs.Add("FNotify", sFailNotifyGroup);
			string sServerName = (null == server) ? string.Empty : server.Name;
			nvcArgs.Add("Server", sServerName);
			nvcArgs.Add("Thread", Step.ThreadablePropertyToString(threadableProperty));

			m_ManagementConsole.ExecuteAPICall(nvcArgs);
			// Clearing m_StepList makes Steps query the server again so the new step can be found.
			m_StepList = null;
			foreach (Step step in Steps)
			{
				if (step.Name == stepName)
					return step;
			}
			return null;
		}

		/// <summary>
		/// Omits notifyChangers, which is sent as Neither.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory,
			bool absolute, Access access, Environ environ, Step.OnFailAction onFailAction, Filter filter,
			Step.ThreadableProperty threadableProperty, Group groupPassNotify, Group groupFailNotify, Server server,
			Project projectInline, bool broadcast, Project projectPassChain, Project projectFailChain,
			bool projectPassChainWait, bool projectFailChainWait)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, environ, onFailAction,
				filter, threadableProperty, groupPassNotify, groupFailNotify, server,
				projectInline, broadcast, projectPassChain, projectFailChain,
				projectPassChainWait, projectFailChainWait, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// Also omits the chain-wait flags, which are sent as off.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory,
			bool absolute, Access access, Environ environ, Step.OnFailAction onFailAction, Filter filter,
			Step.ThreadableProperty threadableProperty, Group groupPassNotify, Group groupFailNotify, Server server,
			Project projectInline, bool broadcast, Project projectPassChain, Project projectFailChain)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, environ, onFailAction,
				filter, threadableProperty, groupPassNotify, groupFailNotify, server,
				projectInline, broadcast, projectPassChain, projectFailChain,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// Without chain projects, PCID and FCID carry InvalidIDValue.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory,
			bool absolute, Access access, Environ environ, Step.OnFailAction onFailAction, Filter filter,
			Step.ThreadableProperty threadableProperty, Group groupPassNotify,
			Group groupFailNotify, Server server, Project projectInline, bool broadcast)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, environ, onFailAction,
				filter, threadableProperty, groupPassNotify, groupFailNotify, server,
				projectInline, broadcast, null, null,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// broadcast is sent as off.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory,
			bool absolute, Access access, Environ environ, Step.OnFailAction onFailAction, Filter filter,
			Step.ThreadableProperty threadableProperty, Group groupPassNotify,
			Group groupFailNotify, Server server, Project projectInline)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, environ, onFailAction,
				filter, threadableProperty, groupPassNotify, groupFailNotify, server,
				projectInline, false, null, null,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// No inline project, so CID carries InvalidIDValue.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory,
			bool absolute, Access access, Environ environ, Step.OnFailAction onFailAction,
			Filter filter, Step.ThreadableProperty threadableProperty, Group groupPassNotify,
			Group groupFailNotify, Server server)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, environ, onFailAction,
				filter, threadableProperty, groupPassNotify, groupFailNotify, server,
				null, false, null, null,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// No server, so Server is sent as an empty string.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory, bool absolute,
			Access access, Environ environ, Step.OnFailAction onFailAction, Filter filter, 
			Step.ThreadableProperty threadableProperty, Group groupPassNotify, Group groupFailNotify)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, environ, onFailAction,
				filter, threadableProperty, groupPassNotify, groupFailNotify, null,
				null, false, null, null,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// No pass or fail notify groups, so both are sent empty.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory,
			bool absolute, Access access, Environ environ, Step.OnFailAction onFailAction, Filter filter,
			Step.ThreadableProperty threadableProperty)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, environ, onFailAction,
				filter, threadableProperty, null, null, null,
				null, false, null, null,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// The threadable setting is NotThreadable.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory,
			bool absolute, Access access, Environ environ, Step.OnFailAction onFailAction,
			Filter filter)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, environ, onFailAction,
				filter, Step.ThreadableProperty.NotThreadable,
				null, null, null, null,
				false, null, null,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// No filter, so DID carries InvalidIDValue.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory,
			bool absolute, Access access, Environ environ, Step.OnFailAction onFailAction)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, environ,
				onFailAction, null, Step.ThreadableProperty.NotThreadable,
				null, null, null, null,
				false, null, null,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// OnFail is Halt, which is sent as off.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory,
			bool absolute, Access access, Environ environ)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, environ,
				Step.OnFailAction.Halt, null, Step.ThreadableProperty.NotThreadable,
				null, null, null, null,
				false, null, null,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// No environment, so EID carries InvalidIDValue.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory, bool absolute, Access access)
		{
			return AddStep(stepName, stepCommand, directory, absolute, access, null,
				Step.OnFailAction.Halt, null, Step.ThreadableProperty.NotThreadable,
				null, null, null, null,
				false, null, null,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// No access, so the full form substitutes the console's DefaultAccess.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory, bool absolute)
		{
			return AddStep(stepName, stepCommand, directory, absolute, null, null, Step.OnFailAction.Halt,
				null, Step.ThreadableProperty.NotThreadable, null, null,
				null, null, false, null, null,
				false, false, Step.NotifyChangers.Neither );
		}

		/// <summary>
		/// absolute is sent as off.
		/// </summary>
		public Step AddStep(string stepName, string stepCommand, string directory)
		{
			return AddStep(stepName, stepCommand, directory, false, null, null, Step.OnFailAction.Halt,
				null, Step.ThreadableProperty.NotThreadable, null, null,
				null, null, false, null, null,
				false, false, Step.NotifyChangers.Neither );
		}
		#endregion

		#region TagVar AddTagVar

		/// <summary>
		/// Sends AddProjectTagVar, clears the tag-variable cache and returns the first re-read
		/// variable with the given name, or null.
		/// </summary>
		public TagVar AddTagVar(string tagVarName, int initialValue, bool autoIncrement, uint width)
		{
			if (!m_bSynched) { Sync(); }

			// Width is checked before any call; 0 through 8 pass and 9 or more throw
			// ArgumentOutOfRangeException.
			if (width > 8)
				throw new ArgumentOutOfRangeException("width", width, "nWidth can not be greater than 8");

			NameValueCollection nvcArgs = new NameValueCollection();
			nvcArgs.Add("Command", "AddProjectTagVar");
			nvcArgs.Add("ShowProject", m_nDatabaseID.ToString());
			nvcArgs.Add("Name", tagVarName);
			nvcArgs.Add("Initial", initialValue.ToString() );
			// Auto is encoded as Y or N, unlike the on/off flags elsewhere.
			nvcArgs.Add("Auto", autoIncrement ? "Y" : "N");
			nvcArgs.Add("Width", width.ToString());

			m_ManagementConsole.ExecuteAPICall(nvcArgs);
			m_TagVarList = null;

			foreach (TagVar tagVar in TagVars)
			{
				if (tagVar.Name == tagVarName)
					return tagVar;
			}
			return null;
		}
		#endregion

		#region Register AddRegister, DeleteRegister

		/// <summary>
		/// Sends AddProjectReg, clears the register cache and returns the first re-read register
		/// whose Name equals registerName, or null.
		/// </summary>
		public Register AddRegister(string registerName, string registerData)
		{
			if (!m_bSynched) { Sync(); }

			NameValueCollection nvcArgs = new NameValueCollection();
			nvcArgs.Add("Command", "AddProjectReg");
			nvcArgs.Add("ShowProject", m_nDatabaseID.ToString());
			nvcArgs.Add("Register", registerName);
			nvcArgs.Add("Data", registerData);

			m_ManagementConsole.ExecuteAPICall(nvcArgs);
			m_RegisterList = null;
			foreach (Register register in Registers)
			{
				if (register.Name == registerName)
					return register;
			}
			return null;
		}

		public void DeleteRegister(Register register)
		{
			if (!m_bSynched) { Sync(); }

			if (null == register)
				throw new ArgumentNullException("register");
			// Compared by database ID: a re-read project list holds another object for this project.
			if (register.Project == null || register.Project.DatabaseID != m_nDatabaseID)
				throw new ArgumentException(register.Name + " is not in this project");

			NameValueCollection nvcArgs = new NameValueCollection();
			nvcArgs.Add("Command", "DelProjectReg");
			nvcArgs.Add("ShowProject", m_nDatabaseID.ToString());
			nvcArgs.Add("Register", register.Name);

			m_ManagementConsole.ExecuteAPICall(nvcArgs);
			// Only the project's register list is cleared; the Register object passed in is left
			// as it was.
			m_RegisterList = null;
		}
		#endregion

		#region Private Members

		// Static members, shared by all instances

		internal static readonly ResourceManager s_ResourceManager = new ResourceManager( 
			"WelneNex.API.TextResources.ProjectText", 
			System.Reflection.Assembly.GetExecutingAssembly() );

		/// <summary>
		/// These readonly fields are null in their initializers and are passed to the base Sync;
		/// staticsInitialized runs InitializeStatics(typeof(Project)) after them, as static
		/// initializers run in textual order.
		/// </summary>
		private static readonly NameValueCollection classMemberToDBName=null;
		private static readonly string validFields=null;
		private static readonly FieldInfo[] databaseKeyFields=null;
		private static readonly string tableName=null;

		// Using class introspection, Initialize the static members that manage
		// the class/database translation functions.
		private static readonly bool staticsInitialized = InitializeStatics(typeof(Project));

		// Instance members

		[DatabaseParameter("bf_pid", DatabaseKey=true)]
		private uint m_nDatabaseID = InvalidIDValue;
		/// <summary>
		/// Both bf_pid and bf_description are key fields, so a name-only project can be matched
		/// before its ID is known.
		/// </summary>
		[DatabaseParameter("bf_description", DatabaseKey=true)]
		private string m_sName = null;
		[DatabaseParameter("bf_tag")]
		private string m_sTagFormat = null;
		[DatabaseParameter("bf_active")]
		private bool m_bActive = false;
		[DatabaseParameter("bf_maxthread")]
		private uint m_nMaxThreads = 0;
		[DatabaseParameter("bf_exclusive")]
		private bool m_bExclusive = false;
		[DatabaseParameter("bf_sticky")]
		private bool m_bSticky = false;
		[DatabaseParameter("bf_level")]
		private uint m_nAccessID = InvalidIDValue;
		[DatabaseParameter("bf_class")]
		private string m_sClassName = null;
		/// <summary>
		/// bf_platform holds the server name read by both Server and IsLibrary.
		/// </summary>
		[DatabaseParameter("bf_platform")]
		private string m_sServerName = null;
		[DatabaseParameter("bf_eid")]
		private uint m_nEnvironID = InvalidIDValue;
		/// <summary>
		/// Notify group names start as Group.UninitializedGroupName rather than null until Sync
		/// loads them.
		/// </summary>
		[DatabaseParameter("bf_snotify")]
		private string m_sStartNotifyGroupName = Group.UninitializedGroupName;
		[DatabaseParameter("bf_pnotify")]
		private string m_sPassNotifyGroupName = Group.UninitializedGroupName;
		[DatabaseParameter("bf_fnotify")]
		private string m_sFailNotifyGroupName = Group.UninitializedGroupName;
		[DatabaseParameter("bf_tagsync")]
		private uint m_nProjectIDTagSync = InvalidIDValue;

		/// <summary>
		/// Objects resolved from the stored names and IDs; they survive Sync and are checked
		/// against the fields on each read.
		/// </summary>
		private Access m_Access = null;
		private Class m_Class = null;
		private Server m_Server = null;
		private Environ m_Environ = null;
		private Group m_startNotifyGroup = null;
		private Group m_passNotifyGroup = null;
		private Group m_failNotifyGroup = null;
		private Project m_TagSyncProject = null;
		/// <summary>
		/// Lazily loaded lists; null means not yet queried or cleared by Sync or by a changing
		/// method.
		/// </summary>
		private Step[] m_StepList = null;
		private Register[] m_RegisterList = null;
		private TagVar[] m_TagVarList = null;
		private Build[] m_AllBuilds = null;
		private Build[] m_CompletedBuilds = null;
		private Build[] m_LockedBuilds = null;
		private Build[] m_RunningBuilds = null;
		private Build[] m_WaitingBuilds = null;
		#endregion
	}
}
