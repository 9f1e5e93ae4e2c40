using System;
using System.Linq;
using System.Threading;
using System.Xml;
using WelneNex.API;
using Xunit;

namespace WelneNex.Tests
{
	/// <summary>The API library's jobs (issue 3, A1..A12) against the console stand-in.</summary>
	public class ApiJobsTests : IClassFixture<ConsoleServerFixture>
	{
		readonly ConsoleServerFixture m_Server;

		public ApiJobsTests(ConsoleServerFixture server)
		{
			m_Server = server;
		}

		/// <summary>
		/// A project with no server, in a class of its own, with tag format "1.0.%b%".
		/// </summary>
		static Project NewProject(ManagementConsole console, string name)
		{
			Class projectClass = Class.Create(console, name + " class", null, 0, Class.BuildKeepType.AnyBuild, 0, Class.BuildPurgeType.Everything, null);
			return Project.Create(console, name, null, "1.0.%b%", null, false, null, null, null, null, null, null, projectClass, 1, false);
		}

		[Fact]
		public void A1_ConnectsBothWaysAndReadsEveryList()
		{
			ManagementConsole console = new ManagementConsole();
			console.Login = ConsoleServerFixture.Login;
			console.Password = ConsoleServerFixture.Password;
			console.WelneNexConsoleURL = m_Server.Url;
			// First connection path: the properties are set first, and Refresh logs in and reads
			// the scheme version.
			console.Refresh();
			Assert.Equal(ManagementConsole.DatabaseSchemeVersion.Scheme70, console.SchemeVersion);

			// Second connection path: the fixture's Connect returns an already connected console.
			console = m_Server.Connect();
			User admin = console.Users.Single(u => u.Login == ConsoleServerFixture.Login);
			// Assert.Same shows that the user's allowed access is the same object as the console's
			// first access, not a separate copy.
			Assert.Same(console.Accesses[0], admin.AllowedAccessIDs.Single());
			Assert.Equal("Administrators", console.Accesses[0].Name);
			NewProject(console, "A1 project").FireBuild();
			Assert.Contains(console.Projects, p => p.Name == "A1 project");
			Assert.Contains(console.AllBuilds, b => b.Project.Name == "A1 project");
			Assert.Contains(console.WaitingBuilds, b => b.Project.Name == "A1 project");
			Assert.Contains(console.Classes, c => c.Name == "A1 project class");
			foreach (Array list in new Array[] { console.CompletedBuilds, console.LockedBuilds, console.RunningBuilds, console.Environs, console.Filters,
				console.Groups, console.Interfaces, console.Schedules, console.Servers })
			{
				Assert.NotNull(list);
			}
		}

		[Fact]
		public void A2_ProjectCreateFireClobberAndChildren()
		{
			ManagementConsole console = m_Server.Connect();
			Class projectClass = Class.Create(console, "A2 class", null, 0, Class.BuildKeepType.AnyBuild, 0, Class.BuildPurgeType.Everything, null);
			Project project = Project.Create(console, "A2 project", null, "2.%b%", null, true, null, null, null, null, null, null, projectClass, 3, true);
			Assert.Equal("2.%b%", project.TagFormat);
			// Every flag read back is true.
			Assert.True(project.Sticky && project.Exclusive && project.IsLibrary);
			Assert.Same(projectClass, project.Class);

			Step step = project.AddStep("compile", "make all", "src");
			Assert.Equal("make all", step.Command);
			TagVar tagVar = project.AddTagVar("build", 5, true, 3);
			Assert.Equal(3u, tagVar.Width);
			Register register = project.AddRegister("last", "42");
			Assert.Equal("42", register.Data);
			project.DeleteRegister(register);
			Assert.Empty(project.Registers);

			project.FireBuild();
			project.Clobber();
			// Clobber leaves the waiting build in place: after it there is one build in all and
			// none completed.
			Build build = project.WaitingBuilds.Single();
			Assert.Same(project, build.Project);
			Assert.Equal("compile", build.StepResults.Single().Name);
			// The project's lists hold the same instances that AddStep and AddTagVar returned.
			Assert.Same(step, project.Steps.Single());
			Assert.Same(tagVar, project.TagVars.Single());
			Assert.Single(project.AllBuilds);
			Assert.Empty(project.CompletedBuilds);
		}

		[Fact]
		public void A3_StepUpdateEnableDelete()
		{
			ManagementConsole console = m_Server.Connect();
			Project project = NewProject(console, "A3 project");
			project.AddStep("one", "echo 1", ".");
			Step step = project.AddStep("two", "echo 2", ".");

			// Renames the step to "second" and sets Continue on failure, Threadable and a 5-minute
			// timeout. The long argument list is positional.
			step.Update("second", "echo two", "out", true, null, null, Step.OnFailAction.Continue, null, Step.ThreadableProperty.Threadable,
				null, null, null, null, false, null, null, false, false, Step.NotifyChangers.Both, TimeSpan.FromMinutes(5), 1);
			step.Enable();
			step.Sync();
			Assert.Equal("echo two", step.Command);
			Assert.Equal(TimeSpan.FromMinutes(5), step.Timeout);
			Assert.Equal(Step.OnFailAction.Continue, step.StepOnFailAction);
			Assert.Equal(Step.ThreadableProperty.Threadable, step.StepThreadableProperty);
			Assert.True(step.Active);

			project.Sync();
			// After the update, the renamed step lists before "one", so Steps[1] is "one", which
			// the delete removes.
			Assert.Equal(new[] { "second", "one" }, project.Steps.Select(s => s.Name));
			project.Steps[1].Delete();
			project.Sync();
			Assert.Equal("second", project.Steps.Single().Name);
		}

		[Fact]
		public void A4_BuildCommandsStepResultsAndLogs()
		{
			ManagementConsole console = m_Server.Connect();
			Project project = NewProject(console, "A4 project");
			Step step = project.AddStep("compile", "make", "src");
			Build build = project.FireBuild();
			BuildStepResult result = build.StepResults.Single();
			// The result state moves Queued, then Running after RunStep, Queued again after
			// PauseStep, and Stop after CancelStep. Sync is needed before each read.
			Assert.Equal(Build.Result.Queued, result.Result);

			build.RunStep(step);
			result.Sync();
			build.Sync();
			Assert.Equal(Build.Result.Running, result.Result);
			Assert.Equal(Build.State.Running, build.BuildState);
			build.PauseStep(step);
			result.Sync();
			Assert.Equal(Build.Result.Queued, result.Result);
			build.CancelStep(step);
			result.Sync();
			Assert.Equal(Build.Result.Stop, result.Result);
			// Four commands have acted on the step so far (fire, run, pause, cancel), and there
			// are four log lines. The first line names the make command.
			Assert.Equal(4, result.BuildLogDataList.Length);
			Assert.Contains("make", result.BuildLogDataList[0].Message);

			build.CancelRunning();
			build.Sync();
			// CancelRunning completes the build. Locking and unlocking keep it Complete, and Purge
			// archives it.
			Assert.Equal(Build.State.Complete, build.BuildState);
			build.Lock();
			Assert.Contains(console.LockedBuilds, b => b.Project == project);
			build.Unlock();
			build.Sync();
			Assert.Equal(Build.State.Complete, build.BuildState);
			build.Purge();
			build.Sync();
			Assert.Equal(Build.State.Archived, build.BuildState);

			project.FireBuild().DeleteBuildWaiting();
			// A second build is fired and deleted while waiting, so the purged first build is the
			// only one left.
			Assert.Single(project.SyncAllBuilds());
		}

		[Fact]
		public void A5_UserCreateDeleteAndAllowedAccesses()
		{
			ManagementConsole console = m_Server.Connect();
			Access access = console.Accesses[0];
			User user = User.Create(console, "Bob Builder", "bob", "pw", null, 3, "bob@example.com", "UTC", User.Theme.Blue, "Y-m-d", false, true,
				new Access[] { access });
			Assert.Equal("bob@example.com", user.EmailAddress);
			Assert.True(user.PriorityLogin);
			Assert.Same(access, user.AllowedAccessIDs.Single());
			// The new user can log in with its own credentials and sees itself in the user list.
			Assert.Equal("bob", new ManagementConsole("bob", "pw", null, m_Server.Url).Users.Single(u => u.Name == "Bob Builder").Login);

			user.Delete();
			// SyncUserList reads the list again from the console, so the deleted user is gone.
			Assert.DoesNotContain(console.SyncUserList(), u => u.Login == "bob");
		}

		[Fact]
		public void A6_ServerCreateEnableDisableDelete()
		{
			ManagementConsole console = m_Server.Connect();
			Server server = Server.Create(console, "A6 server", "buildhost", null, "linux", "/build", 80, 4, Server.TransferMode.Put, null, "agent", "pw");
			Assert.Equal(Server.TransferMode.Put, server.ServerTransferMode);
			// A new server starts active. Disable and Enable only show after Sync.
			Assert.True(server.Active);

			server.Disable();
			server.Sync();
			Assert.False(server.Active);
			server.Enable();
			server.Sync();
			Assert.True(server.Active);
			server.Delete();
			Assert.DoesNotContain(console.SyncServerList(), s => s.Name == "A6 server");
		}

		[Fact]
		public void A7_GroupsWithMembersAndEmails()
		{
			ManagementConsole console = m_Server.Connect();
			User admin = console.Users.Single(u => u.Login == ConsoleServerFixture.Login);
			Group team = Group.Create(console, "A7 team", admin);
			Assert.Same(admin, team.Users.Single());

			team.AddDirectEmail("ci@example.com");
			team.DeleteMember(admin);
			Assert.Empty(team.Users);
			// The direct email stays after the last member is removed, and removing the email
			// leaves the member.
			Assert.Contains("ci@example.com", team.EmailAddresses);
			team.AddMember(admin);
			team.DeleteDirectEmail("ci@example.com");
			Assert.DoesNotContain("ci@example.com", team.EmailAddresses);
			Assert.Same(admin, team.Users.Single());

			// This Create overload takes an address instead of a user.
			Group list = Group.Create(console, "A7 list", "list@example.com");
			Assert.Equal(new[] { "list@example.com" }, list.EmailAddresses);
			list.Delete();
			Assert.DoesNotContain(console.SyncGroupList(), g => g.Name == "A7 list");
		}

		[Fact]
		public void A8_ClassCreateReadsBackItsRulesAndDelete()
		{
			ManagementConsole console = m_Server.Connect();
			Class created = Class.Create(console, "A8 class", null, 10, Class.BuildKeepType.OnlyFailed, 30, Class.BuildPurgeType.Logs, null);
			Assert.Equal(Class.BuildKeepType.OnlyFailed, created.KeepType);
			Assert.Equal(Class.BuildPurgeType.Logs, created.PurgeType);
			// The keep count and keep days read back unsigned.
			Assert.Equal(10u, created.KeepCount);
			Assert.Equal(30u, created.KeepDays);

			created.Delete();
			Assert.DoesNotContain(console.SyncClassList(), c => c.Name == "A8 class");
		}

		[Fact]
		public void A9_EnvironmentCreateVariableDelete()
		{
			ManagementConsole console = m_Server.Connect();
			Environ environ = Environ.Create(console, "A9 env", null, null);
			Variable variable = environ.AddVariable("PATH", "/opt/bin", Variable.Action.PrependExisting, Variable.OnProject.ReadOnly);
			Assert.Equal("/opt/bin", variable.Value);
			Assert.Equal(Variable.Action.PrependExisting, variable.VariableAction);
			Assert.Equal(Variable.OnProject.ReadOnly, environ.Variables.Single().VariableOnProject);
			// The fourth argument copies an existing environment, found here by name, and the copy
			// gets its variable.
			Assert.Equal("/opt/bin", Environ.Create(console, "A9 copy", null, new Environ(console, "A9 env")).Variables.Single().Value);

			environ.Delete();
			Assert.DoesNotContain(console.SyncEnvironList(), e => e.Name == "A9 env");
		}

		[Fact]
		public void A10_ScheduleCreateResetDelete()
		{
			ManagementConsole console = m_Server.Connect();
			Project project = NewProject(console, "A10 project");
			User admin = console.Users.Single(u => u.Login == ConsoleServerFixture.Login);
			Server server = Server.Create(console, "A10 server", "buildhost", null, "linux", "/build", 80, 4, Server.TransferMode.None, null, "", "");
			Schedule schedule = Schedule.Create(console, "A10 nightly", project, admin, null, null, "30", "2", "*", "*", "1-5", server, null);
			Assert.Same(project, schedule.Project);
			Assert.Equal("1-5", schedule.DayOfWeek);
			// NextRun is seconds since the Unix epoch in UTC. The cron fields "30", "2" and "1-5"
			// mean 02:30, Monday to Friday, so the local time must be in the future and on a
			// weekday.
			DateTime next = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(schedule.NextRun).ToLocalTime();
			Assert.True(next > DateTime.Now && next.Hour == 2 && next.Minute == 30 && next.DayOfWeek != DayOfWeek.Sunday && next.DayOfWeek != DayOfWeek.Saturday);

			schedule.Reset();
			schedule.Delete();
			Assert.DoesNotContain(console.SyncScheduleList(), s => s.Name == "A10 nightly");
		}

		[Fact]
		public void A11_InterfaceCreateEdit()
		{
			ManagementConsole console = m_Server.Connect();
			Interface created = Interface.Create(console, "A11 svn", Interface.Mode.Source, Interface.Template.SubVersion);
			Assert.Equal(Interface.Template.SubVersion, created.InterfaceTemplate);

			XmlDocument content = new XmlDocument();
			content.LoadXml("<interface kind=\"svn\"><url>svn://host/repo</url></interface>");
			created.Edit("A11 svn", content, Interface.Mode.Test, Interface.Template.CVSv2);
			// Read from a fresh list, so the new mode, template and XML content must come from the
			// console.
			Interface edited = console.SyncInterfaceList().Single(i => i.Name == "A11 svn");
			Assert.Equal(Interface.Mode.Test, edited.InterfaceMode);
			Assert.Equal(Interface.Template.CVSv2, edited.InterfaceTemplate);
			Assert.Equal("svn://host/repo", edited.Content.SelectSingleNode("/interface/url").InnerText);
		}

		[Fact]
		public void A12_TagVarDelete()
		{
			ManagementConsole console = m_Server.Connect();
			Project project = NewProject(console, "A12 project");
			project.AddTagVar("minor", 1, false, 2).Delete();
			// Sync re-reads the project, so the deleted tag variable is gone from TagVars.
			project.Sync();
			Assert.Empty(project.TagVars);
		}

		[Fact]
		public void NullArguments_LookupsByName_AndReReadListsKeepEveryValue()
		{
			ManagementConsole console = m_Server.Connect();
			User admin = console.Users.Single(u => u.Login == ConsoleServerFixture.Login);
			// A null email address reads back as "".
			Assert.Equal("", User.Create(console, "No Mail", "nomail", "pw", null, 0, null, "UTC", User.Theme.Default, "", false, false, new Access[0]).EmailAddress);

			Project project = NewProject(console, "R project");
			Register register = project.AddRegister("last", "1");
			Step step = project.AddStep("compile", "make", "src");
			Project inline = NewProject(console, "R inline");
			project.DeleteRegister(register);
			Assert.Empty(project.Registers);
			// Null name, command and directory, with an inline project. The command reads back "",
			// and the next update, with no inline project, clears it again.
			step.Update(null, null, null, false, null, null, Step.OnFailAction.Halt, null, Step.ThreadableProperty.NotThreadable,
				null, null, null, inline, false, null, null, false, false, Step.NotifyChangers.Neither, TimeSpan.Zero, 0);
			step.Sync();
			Assert.Equal("", step.Command);
			Assert.Equal("R inline", step.ProjectInline.Name);
			step.Update("compile", "make", "src", false, null, null, Step.OnFailAction.Halt, null, Step.ThreadableProperty.NotThreadable,
				null, null, null, null, false, null, null, false, false, Step.NotifyChangers.Neither, TimeSpan.Zero, 0);
			step.Sync();
			Assert.Null(step.ProjectInline);

			Server server = Server.Create(console, "R server", "buildhost", null, "linux", "/build", 80, 4, Server.TransferMode.None, null, "", "");
			Assert.Equal("CONFIG=Release", Schedule.Create(console, "R nightly", project, admin, null, "CONFIG=Release", "0", "3", "*", "*", "*", server, null).CustomEnviron);

			Class.Create(console, "R class", null, 10, Class.BuildKeepType.OnlyPassed, 30, Class.BuildPurgeType.Logs, null);
			// The constructor by name looks the class up on the console and reads every rule back.
			Class byName = new Class(console, "R class");
			Assert.Equal(new object[] { 10u, Class.BuildKeepType.OnlyPassed, 30u, Class.BuildPurgeType.Logs },
				new object[] { byName.KeepCount, byName.KeepType, byName.KeepDays, byName.PurgeType });

			Environ.Create(console, "R env", null, null).AddVariable("PATH", "/opt/bin", Variable.Action.PrependExisting, Variable.OnProject.ReadOnly);
			Assert.Equal("/opt/bin", new Environ(console, "R env").Variables.Single().Value);

			Group team = Group.Create(console, "R team", admin);
			team.AddDirectEmail("ci@example.com");
			Assert.Equal(new[] { "ci@example.com" }, team.EmailAddresses);
			team.DeleteDirectEmail("ci@example.com");
			team.DeleteMember(admin);
			Assert.Empty(team.Users);
			// Removing the email and then the member leaves the group with neither.
			Assert.Empty(team.EmailAddresses);
		}

		[Fact]
		public void WrongPasswordThrowsAuthenticationException()
		{
			// The constructor logs in straight away, so a wrong password fails there.
			Assert.Throws<AuthenticationException>(() => new ManagementConsole(ConsoleServerFixture.Login, "wrong", null, m_Server.Url));
		}

		[Fact]
		public void ExpiredSessionLogsInAgainAndRetries()
		{
			using (ConsoleServerFixture shortSessions = new ConsoleServerFixture(1))
			{
				ManagementConsole console = shortSessions.Connect();
				Thread.Sleep(2500);
				Assert.Contains(console.SyncUserList(), u => u.Login == ConsoleServerFixture.Login);
			}
		}

		[Fact]
		public void ServerErrorThrowsWelneNexResponseException()
		{
			ManagementConsole console = m_Server.Connect();
			WelneNexResponseException error = Assert.Throws<WelneNexResponseException>(() => User.Create(console, "Again", ConsoleServerFixture.Login, "pw",
				null, 0, "", "", User.Theme.Default, "", false, false, new Access[0]));
			// A login that already exists makes the console answer with an error, which arrives as
			// WelneNexResponseException.
			Assert.Contains("already exists", error.Message);
		}

		[Fact]
		public void SyncWithoutTheRowsColumnsThrowsSyncException()
		{
			ManagementConsole console = m_Server.Connect();
			// Reading Active syncs a project the console does not have. The answer has no rows,
			// and that throws SyncException.
			Assert.Throws<SyncException>(() => new Project(console, "no such project").Active);
		}
	}
}
