using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using WelneNex.API;
using WelneNex.Plugins.VSNET;
using Xunit;
using static WelneNex.Tests.AddinHost;

namespace WelneNex.Tests
{
	/// <summary>
	/// The add-in's tool windows and options page in DevEnv's main window, against the console
	/// stand-in, driven through the handlers a user's clicks and keys run.
	/// </summary>
	[Collection("DevEnv")]
	public class AddinWindowsTests : IClassFixture<ConsoleServerFixture>
	{
		readonly ConsoleServerFixture m_Server;
		/// <summary>
		/// xUnit builds a new class instance for each test, so every test starts with a fresh,
		/// empty settings folder. Both hosts within one test share that folder.
		/// </summary>
		readonly string m_Home = AddinSettingsHome.NewFolder();

		public AddinWindowsTests(ConsoleServerFixture server)
		{
			m_Server = server;
		}

		/// <summary>
		/// Used as the host's stored callback. The Local console is already in the settings when
		/// the host starts, so the Console Explorer loads it at startup and no dialog is needed.
		/// </summary>
		Action<Settings> WithConsole()
		{
			return settings => AddLocalConsole(settings, m_Server.Url);
		}

		/// <summary>Right-click on white space, New Console, and the properties dialog filled in and OK'd.</summary>
		static void AddConsole(ConsoleExplorer explorer, string name, string url, string password)
		{
			// WithDialog starts its timer before ClickMenu opens the modal dialog. A timer tick
			// then fills the dialog and presses OK, and the menu click returns once the dialog
			// closes.
			WithDialog(f => f is EditConsolePropertiesForm, dialog =>
			{
				Fill(dialog, "m_textBoxConsoleName", name);
				Fill(dialog, "m_textBoxConsoleURL", url);
				Fill(dialog, "m_textBoxUserName", ConsoleServerFixture.Login);
				Fill(dialog, "m_textBoxPassword", password);
				// Press matches a button's Name as well as its Text. Here the match is by control
				// name.
				Press(dialog, "m_buttonOK");
			}, () => ClickMenu(explorer, "menuItemNewConsole"));
		}

		/// <summary>Selects the project in the Console Explorer, as a click on it does; Build Info loads its builds.</summary>
		static TreeNode SelectProject(AddinHost host, string project)
		{
			TreeView tree = Tree(host.Explorer);
			// Node uses Single, so this throws unless there is exactly one "Local" console node
			// holding exactly one node with the project's name.
			TreeNode node = Node(Node(tree.Nodes, "Local").Nodes, project);
			// Setting SelectedNode raises the TreeView's AfterSelect, the event a click raises.
			// Build Info reacts to it.
			tree.SelectedNode = node;
			return node;
		}

		static string[] States(BuildInfo info)
		{
			// Column 1 holds the build state text, such as "Waiting". The tests compare these
			// values sorted or in the list's own order.
			return List(info).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
		}

		[Fact]
		public void V2_ShowWelneNexWindowsCreatesAndShowsTheThreeWindowsAndRemembersThem()
		{
			// All three Show flags start false, so no window is shown and AddinHost skips waiting
			// for the Console Explorer to load.
			using (AddinHost host = new AddinHost(m_Home, s => s.ShowConsoleExplorerWindow = s.ShowBuildInfoWindow = s.ShowBuildLogWindow = false))
			{
				Assert.False(Shown(host.Explorer) || Shown(host.Info) || Shown(host.Log));

				// The last menu text is read from the add-in's resources, the same place the
				// add-in gets it, so the path still matches if the wording changes.
				host.ClickMainMenu("&View", "Oth&er Windows", Settings.ResourceManager.GetString("MenuText"));

				Assert.True(Shown(host.Explorer) && Shown(host.Info) && Shown(host.Log));
				// The explorer fills itself on a worker thread. Until keeps the message loop
				// running until that work has been marshalled back; with no consoles, the only
				// node is the NoConsoleNodes text.
				Until(() => Tree(host.Explorer).Nodes.Count == 1);
				Assert.Equal(Settings.ResourceManager.GetString("NoConsoleNodes"), Tree(host.Explorer).Nodes[0].Text);
			}
			// Read after the using block, so Dispose has already written the settings. The new
			// instance has no path set and reads from the add-in's own location, which
			// XDG_DATA_HOME, still set to m_Home, points at.
			Settings saved = new Settings();
			saved.ReadFromDisk();
			Assert.True(saved.ShowConsoleExplorerWindow && saved.ShowBuildInfoWindow && saved.ShowBuildLogWindow);
		}

		[Fact]
		public void V3_AConsoleIsAddedEditedRefreshedAndRemoved_AndKeptAcrossARestart()
		{
			// The project is created through the API before the host starts, so it is already on
			// the console when the dialog adds that console.
			ManagementConsole console = m_Server.Connect();
			NewProject(console, "V3 first");
			using (AddinHost host = new AddinHost(m_Home))
			{
				ConsoleExplorer explorer = host.Explorer;
				TreeView tree = Tree(explorer);
				// Adds the console through the New Console menu and the properties dialog, not
				// through the stored settings.
				AddConsole(explorer, "Local", m_Server.Url.ToString(), ConsoleServerFixture.Password);

				TreeNode node = Node(tree.Nodes, "Local");
				// Node uses Single, so this line also asserts that the project was loaded under
				// the new console.
				Node(node.Nodes, "V3 first");
				Assert.Equal("Local", Settings.StaticSettings.ManagementConsoleList.Single().Name);

				// RightClick sets the private m_CurrentlySelectedNode that the context menu
				// handlers act on. For a console node, it leaves the tree's selection unchanged.
				RightClick(explorer, node);
				WithDialog(f => f is EditConsolePropertiesForm, dialog =>
				{
					// The dialog opens filled in with the stored login, so editing starts from the
					// saved values.
					Assert.Equal(ConsoleServerFixture.Login, Find<TextBox>(dialog, "m_textBoxUserName").Text);
					Fill(dialog, "m_textBoxConsoleName", "Renamed");
					Press(dialog, "m_buttonOK");
				}, () => ClickMenu(explorer, "menuItemEditConsoleSettings"));
				// The console node is renamed in place: it is the same object, and it still holds
				// its project.
				Assert.Same(node, Node(tree.Nodes, "Renamed"));
				Node(node.Nodes, "V3 first");

				// Refresh reads the console on the UI thread; a library shows with the library icon, as at load.
				NewProject(console, "V3 second");
				// No server is given, so this project is a library.
				WelneNex.API.Project.Create(console, "V3 library", null, "%b%", null, false, null, null, null, null, null, null,
					Class.Create(console, "V3 library class", null, 0, Class.BuildKeepType.AnyBuild, 0, Class.BuildPurgeType.Everything, null), 1, false);
				RightClick(explorer, node);
				ClickMenu(explorer, "menuItemRefreshData");
				Node(node.Nodes, "V3 second");
				Assert.Equal(6, Node(node.Nodes, "V3 library").ImageIndex);
				Assert.Equal("", host.Dte.StatusBar.Text);
			}

			// A second host over the same folder reads what the first one's Dispose wrote. It
			// finds the renamed console and the project that the refresh picked up.
			using (AddinHost host = new AddinHost(m_Home))
			{
				ConsoleExplorer explorer = host.Explorer;
				TreeView tree = Tree(explorer);
				TreeNode node = Node(tree.Nodes, "Renamed");
				Node(node.Nodes, "V3 second");

				RightClick(explorer, node);
				// Removing the last console leaves only the NoConsoleNodes node. The settings list
				// is emptied at once, without waiting for Dispose.
				ClickMenu(explorer, "menuItemRemoveConsole");
				Assert.Equal(Settings.ResourceManager.GetString("NoConsoleNodes"), tree.Nodes.Cast<TreeNode>().Single().Text);
				Assert.Empty(Settings.StaticSettings.ManagementConsoleList);
			}
		}

		[Fact]
		public void V3_AnErrorOnOkIsShownAndTheConsoleDialogStaysOpenWithNothingSaved()
		{
			// A console with no address, as a hand-edited Settings.xml leaves it: OK's duplicate check fails on it.
			NewProject(m_Server.Connect(), "V3 shown");
			// The stored callback adds two consoles; the second has a null address.
			using (AddinHost host = new AddinHost(m_Home, settings => { AddLocalConsole(settings, m_Server.Url); AddLocalConsole(settings, null); }))
			{
				bool open = false;
				WithDialog(f => f is EditConsolePropertiesForm, dialog =>
				{
					Fill(dialog, "m_textBoxConsoleName", "Other");
					Fill(dialog, "m_textBoxConsoleURL", "http://127.0.0.1:1/other");
					// ReflectionTests.MessageBoxesOf collects the message boxes shown while OK
					// runs. Exactly one error box must appear.
					Assert.Single(ReflectionTests.MessageBoxesOf(() => Press(dialog, "m_buttonOK")));
					// Captured before Cancel closes the dialog. True means the failed OK did not
					// close it.
					open = dialog.Visible;
					Press(dialog, "m_buttonCancel");
				}, () => ClickMenu(host.Explorer, "menuItemNewConsole"));
				Assert.True(open);
				// Only the two stored consoles remain, so "Other" was not saved by the failed OK.
				Assert.Equal(2, Settings.StaticSettings.ManagementConsoleList.Length);
			}
		}

		[Fact]
		public void V3_AWrongPasswordOrAConsoleThatDoesNotAnswerGetsAConsoleNodeThatTellsWhy()
		{
			// Port 0 lets the system pick a free port. After Stop, the address points at a port
			// nothing was listening on at that moment.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string closed = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/console";
			probe.Stop();
			using (AddinHost host = new AddinHost(m_Home))
			{
				ConsoleExplorer explorer = host.Explorer;
				AddConsole(explorer, "Wrong", m_Server.Url.ToString(), "not the password");
				AddConsole(explorer, "Gone", closed, ConsoleServerFixture.Password);

				TreeNode wrong = Node(Tree(explorer).Nodes, "Wrong");
				TreeNode gone = Node(Tree(explorer).Nodes, "Gone");
				// Neither failing console gets child nodes. The reason is kept in ToolTipText of
				// the ManagementConsoleSettings stored in the node's Tag.
				Assert.Empty(wrong.Nodes);
				Assert.Empty(gone.Nodes);
				Assert.Equal("The server answered the login with no session token.", ((ManagementConsoleSettings)wrong.Tag).ToolTipText);
				// For the closed port, the text is only checked to be non-empty; its exact wording
				// is not asserted.
				Assert.NotEmpty(((ManagementConsoleSettings)gone.Tag).ToolTipText);
				// Both failing consoles are still kept in the settings.
				Assert.Equal(2, Settings.StaticSettings.ManagementConsoleList.Length);
			}
		}

		[Fact]
		public void V4_RunningAProjectQueuesABuildThatShowsInBuildInfoAndBuildLog()
		{
			WelneNex.API.Project project = NewProject(m_Server.Connect(), "V4 project", "compile", "test");
			using (AddinHost host = new AddinHost(m_Home, WithConsole()))
			{
				TreeNode node = SelectProject(host, "V4 project");
				// The project has no builds yet, so the list starts empty.
				Assert.Empty(List(host.Info).Items);

				RightClick(host.Explorer, node);
				ClickMenu(host.Explorer, "menuItemRunProject");

				// SyncAllBuilds reads the console again, so exactly one build there means Run
				// queued exactly one.
				Assert.Single(project.SyncAllBuilds());
				ListViewItem item = Assert.Single(List(host.Info).Items.Cast<ListViewItem>());
				// The new build is in Build Info without any refresh, with the state Waiting.
				Assert.Equal("Waiting", item.SubItems[1].Text);
				// Selecting the build fills Build Log with the build's steps in their project
				// order.
				item.Selected = true;
				Assert.Equal(new[] { "compile", "test" }, Tree(host.Log).Nodes.Cast<TreeNode>().Select(n => n.Text));
			}
		}

		[Fact]
		public void V5_BuildInfoListsTheProjectsBuilds_TheTogglesHideAndShowThemAndAreKept_AColumnClickSorts()
		{
			WelneNex.API.Project project = NewProject(m_Server.Connect(), "V5 project", "compile");
			Step step = project.Steps.Single();
			// Five builds, one for each state: cancelled gives Complete; run step gives Running;
			// left alone gives Waiting; cancelled then locked gives Locked; cancelled then purged
			// gives Archived.
			project.FireBuild().CancelRunning();
			project.FireBuild().RunStep(step);
			project.FireBuild();
			Build locked = project.FireBuild();
			locked.CancelRunning();
			locked.Lock();
			Build archived = project.FireBuild();
			archived.CancelRunning();
			archived.Purge();
			using (AddinHost host = new AddinHost(m_Home, WithConsole()))
			{
				SelectProject(host, "V5 project");
				// At first the locked and archived builds are hidden. OrderBy makes the check
				// independent of the list's order.
				Assert.Equal(new[] { "Complete", "Running", "Waiting" }, States(host.Info).OrderBy(s => s));

				Raise(Find<PictureBox>(host.Info, "pictureBoxLocked"), "OnClick", EventArgs.Empty);
				// The two toggles swap what is hidden: locked builds now show and completed builds
				// do not. The archived build stays hidden throughout.
				Raise(Find<PictureBox>(host.Info, "pictureBoxCompleted"), "OnClick", EventArgs.Empty);
				Assert.Equal(new[] { "Locked", "Running", "Waiting" }, States(host.Info).OrderBy(s => s));

				ListView list = List(host.Info);
				Raise(list, "OnColumnClick", new ColumnClickEventArgs(1));
				// The first click on column 1 sorts by state ascending, and the second click
				// reverses the order.
				Assert.Equal(new[] { "Locked", "Running", "Waiting" }, States(host.Info));
				Raise(list, "OnColumnClick", new ColumnClickEventArgs(1));
				Assert.Equal(new[] { "Waiting", "Running", "Locked" }, States(host.Info));
			}
			// No callback this time: both the console and the toggle choices must come from what
			// the first host saved.
			using (AddinHost host = new AddinHost(m_Home))
			{
				SelectProject(host, "V5 project");
				Assert.Equal(new[] { "Locked", "Running", "Waiting" }, States(host.Info).OrderBy(s => s));
			}
		}

		[Fact]
		public void V5_AnEmptyProjectAndTogglesThatHideEveryBuildLeaveTheListEmpty()
		{
			NewProject(m_Server.Connect(), "V5 empty");
			NewProject(m_Server.Connect(), "V5 waiting", "compile").FireBuild();
			using (AddinHost host = new AddinHost(m_Home, WithConsole()))
			{
				SelectProject(host, "V5 waiting");
				ListViewItem item = Assert.Single(List(host.Info).Items.Cast<ListViewItem>());
				item.Selected = true;
				Assert.Equal("compile", Tree(host.Log).Nodes.Cast<TreeNode>().Single().Text);

				PictureBox waiting = Find<PictureBox>(host.Info, "pictureBoxWaiting");
				// The Waiting toggle hides the project's only build, and a second click shows it
				// again.
				Raise(waiting, "OnClick", EventArgs.Empty);
				Assert.Empty(List(host.Info).Items);
				Raise(waiting, "OnClick", EventArgs.Empty);
				Assert.Single(List(host.Info).Items);

				SelectProject(host, "V5 empty");
				// Switching to a project with no builds empties Build Info and also clears the
				// steps of the build Build Log showed before.
				Assert.Empty(List(host.Info).Items);
				Assert.Empty(Tree(host.Log).Nodes);
			}
		}

		[Fact]
		public void V5_F5AndTheTimedRefreshReReadTheShownProjectsBuildsFromTheConsole()
		{
			WelneNex.API.Project project = NewProject(m_Server.Connect(), "V5 refresh", "compile");
			using (AddinHost host = new AddinHost(m_Home, WithConsole()))
			{
				SelectProject(host, "V5 refresh");
				Assert.Empty(List(host.Info).Items);

				// Builds fired elsewhere, as another user fires them.
				project.FireBuild();
				// Raises OnKeyUp with F5, as the key does, which re-reads the builds from the
				// console.
				Raise(List(host.Info), "OnKeyUp", new KeyEventArgs(Keys.F5));
				Assert.Single(List(host.Info).Items);
				project.FireBuild();
				Timer timer = (Timer)typeof(BuildInfo).GetField("timerBuildInfoRefresh", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(host.Info);
				// Calls the timer's protected OnTick, which raises Tick as an elapsed interval
				// does, so the test does not wait out the interval.
				typeof(Timer).GetMethod("OnTick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(timer, new object[] { EventArgs.Empty });
				Assert.Equal(2, List(host.Info).Items.Count);
			}
		}

		[Fact]
		public void V6_BuildLogShowsTheBuildsSteps_ExpandingAStepShowsItsLogLines_RefreshReloadsThem()
		{
			WelneNex.API.Project project = NewProject(m_Server.Connect(), "V6 project", "compile", "test");
			Build build = project.FireBuild();
			using (AddinHost host = new AddinHost(m_Home, WithConsole()))
			{
				SelectProject(host, "V6 project");
				// Selecting the first build loads its steps into Build Log.
				List(host.Info).Items[0].Selected = true;
				TreeView log = Tree(host.Log);
				TreeNode compile = Node(log.Nodes, "compile");
				Node(log.Nodes, "test");

				compile.Expand();
				compile.Collapse();
				compile.Expand();
				// The expand, collapse and expand sequence must leave a single details node, so
				// the second expand did not add the log lines again.
				TreeNode details = Assert.Single(compile.Nodes.Cast<TreeNode>());
				Assert.Equal(new[] { "FireBuild by admin: step compile queued to run 'make compile' in src" },
					details.Nodes.Cast<TreeNode>().Select(n => n.Text));

				build.RunStep(project.Steps.First());
				// RunStep adds a log line on the console. Refresh Build reloads the steps and
				// leaves compile collapsed; the next expand shows both lines, with the new one
				// last.
				ClickMenu(host.Log, "menuItemRefreshBuild");
				Assert.False(compile.IsExpanded);
				compile.Expand();
				Assert.Equal(2, compile.Nodes[0].Nodes.Count);
				Assert.Equal("run requested by admin: step compile", compile.Nodes[0].Nodes[1].Text);
			}
		}

		[Fact]
		public void V7_OptionsOkSavesTheRefreshAndSetsBuildInfosTimer_CancelKeepsTheOldValues()
		{
			using (AddinHost host = new AddinHost(m_Home))
			{
				// The Options dialog is found by its title and opened through the Tools menu.
				WithDialog(f => f.Text == "Options", dialog =>
				{
					Find<CheckBox>(dialog, "checkBoxTurnOnRefresh").Checked = true;
					Fill(dialog, "textBoxMinutes", "5");
					// Press by button text, since these buttons are matched by "OK" and "Cancel".
					Press(dialog, "OK");
				}, () => host.ClickMainMenu("&Tools", "&Options..."));
				Timer timer = (Timer)typeof(BuildInfo).GetField("timerBuildInfoRefresh", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(host.Info);
				Assert.True(timer.Enabled);
				// 5 minutes gives 5 × 60000 = 300000 ms.
				Assert.Equal(5 * 60000, timer.Interval);
				// OK writes the settings to disk straight away, not only at Dispose.
				Settings saved = new Settings();
				saved.ReadFromDisk();
				Assert.True(saved.BuildRefreshEnabled);
				Assert.Equal(5u, saved.BuildRefreshMinutes);

				WithDialog(f => f.Text == "Options", dialog =>
				{
					Assert.True(Find<CheckBox>(dialog, "checkBoxTurnOnRefresh").Checked);
					Find<CheckBox>(dialog, "checkBoxTurnOnRefresh").Checked = false;
					Fill(dialog, "textBoxMinutes", "7");
					Press(dialog, "Cancel");
				}, () => host.ClickMainMenu("&Tools", "&Options..."));
				// Cancel discards both the cleared check box and the 7: the settings and the timer
				// keep 5 minutes.
				Assert.True(Settings.StaticSettings.BuildRefreshEnabled);
				Assert.Equal(5u, Settings.StaticSettings.BuildRefreshMinutes);
				Assert.True(timer.Enabled);
				Assert.Equal(5 * 60000, timer.Interval);

				// 0 minutes stops the timer; an empty box keeps the minutes, and the rest is saved.
				WithDialog(f => f.Text == "Options", dialog =>
				{
					Fill(dialog, "textBoxMinutes", "0");
					Press(dialog, "OK");
				}, () => host.ClickMainMenu("&Tools", "&Options..."));
				// A value of 0 minutes disables the timer.
				Assert.False(timer.Enabled);
				WithDialog(f => f.Text == "Options", dialog =>
				{
					Fill(dialog, "textBoxMinutes", "");
					Find<CheckBox>(dialog, "checkBoxShowBuildLog").Checked = false;
					Press(dialog, "OK");
				}, () => host.ClickMainMenu("&Tools", "&Options..."));
				saved = new Settings();
				saved.ReadFromDisk();
				// The empty box keeps the 0 from the previous OK, while the Build Log toggle from
				// the same OK is saved.
				Assert.Equal(0u, saved.BuildRefreshMinutes);
				Assert.False(saved.ShowBuildLogWindow);
			}
		}
	}
}
