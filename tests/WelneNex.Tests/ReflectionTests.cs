using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WelneNex.API;
using WelneNex.Plugins.VSNET;
using WelneNex.Utils;
using Xunit;
using static WelneNex.Tests.AddinHost;

namespace WelneNex.Tests
{
	/// <summary>
	/// Reflection as users run it in DevEnv's main window: SetReflection's dialog, Project > Run
	/// WelneNex Reflection, and RunReflection from the command window and from `DevEnv.exe /command`,
	/// on a copy of stubs/sample (with a Lib project it depends on) and the console stand-in.
	/// </summary>
	[Collection("DevEnv")]
	public class ReflectionTests : IClassFixture<ConsoleServerFixture>, IDisposable
	{
		const string Prefix = "WelneNex.Plugins.VSNET.BFConnect.";
		const string ProblemAtCommandLine = "The reflector settings of this project no longer match the project. Open it in Visual Studio and correct its WelneNex reflector settings.";
		// What SetReflection below leaves checked: all but ReadMe.txt, the Lib dependency included.
		static readonly string[] s_Reflected = { "../Lib/Lib.csproj", "../Lib/Text.cs", "Model/Greeting.cs", "Program.cs", "Properties/AssemblyInfo.cs", "Sample.csproj" };

		readonly string m_Home = AddinSettingsHome.NewFolder();
		readonly string m_Folder = AddinSettingsHome.NewFolder();
		readonly string m_Solution;
		readonly string m_ProjectDir;
		readonly WelneNex.API.Project m_ConsoleProject;
		readonly Step m_Step;
		AddinHost m_Host;

		public ReflectionTests(ConsoleServerFixture server)
		{
			string sample = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(sample, "stubs/sample/Sample.sln")))
				sample = Path.GetDirectoryName(sample);
			sample = Path.Combine(sample, "stubs/sample");
			foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
			{
				string copy = m_Folder + file.Substring(sample.Length);
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			m_Solution = Path.Combine(m_Folder, "Sample.sln");
			m_ProjectDir = Path.Combine(m_Folder, "Sample");
			Directory.CreateDirectory(Path.Combine(m_Folder, "Lib"));
			File.WriteAllText(Path.Combine(m_Folder, "Lib/Text.cs"), "namespace Lib { public static class Text { public const string Hello = \"Hello\"; } }\n");
			File.WriteAllText(Path.Combine(m_Folder, "Lib/Lib.csproj"), "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><PropertyGroup>"
				+ "<ProjectGuid>{0B9E1C52-6A1D-4F0E-8C3B-2D7A5E4F6B11}</ProjectGuid></PropertyGroup><ItemGroup><Compile Include=\"Text.cs\" /></ItemGroup></Project>\n");
			Edit(m_Solution, "EndProject\r\n", "EndProject\r\nProject(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"Lib\", \"Lib\\Lib.csproj\", \"{0B9E1C52-6A1D-4F0E-8C3B-2D7A5E4F6B11}\"\r\nEndProject\r\n");
			Edit(Path.Combine(m_ProjectDir, "Sample.csproj"), "  <ItemGroup>\n    <None", "  <ItemGroup>\n    <ProjectReference Include=\"..\\Lib\\Lib.csproj\" />\n  </ItemGroup>\n  <ItemGroup>\n    <None");

			m_ConsoleProject = NewProject(server.Connect(), "app " + Guid.NewGuid().ToString("N"), "checkout", "compile");
			m_Step = m_ConsoleProject.Steps.Single(s => s.Name == "compile");

			// The console as the properties dialog leaves it in the settings; the Console Explorer connects it.
			m_Host = new AddinHost(m_Home, settings => AddLocalConsole(settings, server.Url));
			OpenSolution();
		}

		/// <summary>File &gt; Open Solution...; the solution view selects its first project, Sample.</summary>
		void OpenSolution()
		{
			m_Host.Ide.m_Solution.Open(m_Solution);
			Assert.Equal("Sample", m_Host.Dte.SelectedItems.Item(1).Name);
		}

		public void Dispose()
		{
			m_Host.Dispose();
			Directory.Delete(m_Folder, true);
			Directory.Delete(m_Home, true);
		}

		static void Edit(string file, string find, string replace)
		{
			string text = File.ReadAllText(file);
			Assert.Single(text.Split(new[] { find }, StringSplitOptions.None).Skip(1));
			File.WriteAllText(file, text.Replace(find, replace));
		}

		static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
		{
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
		}

		/// <summary>
		/// Runs the action; each message box it opens is answered, the first with OK if so asked, the others
		/// Cancel (by closing them), and its title kept. A settings dialog OK opens for review is OK'd.
		/// </summary>
		internal static string[] MessageBoxesOf(Action action, bool answerOk = false)
		{
			List<string> titles = new List<string>();
			using (Timer timer = new Timer())
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
					{
						if (open.GetType().Name == "MessageBoxForm")
						{
							titles.Add(open.Text);
							if (answerOk && titles.Count == 1)
								open.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
							else
								open.Close();
						}
						else if (answerOk && open is EditProjectReflectorSettingsForm && Loaded(open))
							Find<Button>(open, "buttonOK").PerformClick();
					}
				};
				timer.Start();
				action();
			}
			return titles.ToArray();
		}

		/// <summary>Whether the settings dialog's loader thread is done: it fills the tree, then puts the cursor back.</summary>
		static bool Loaded(Form form)
		{
			return Find<TreeView>(form, "treeViewWorkspaceSettings").Nodes.Count > 0 && form.Cursor != Cursors.WaitCursor;
		}

		/// <summary>The settings dialog, made as SetReflection makes it for the selected project, shown until it has loaded.</summary>
		EditProjectReflectorSettingsForm OpenSettingsDialog()
		{
			EditProjectReflectorSettingsForm form = new EditProjectReflectorSettingsForm(VisStudioUtils.GetSelectedProject(m_Host.Dte, true), false);
			form.Show();
			Until(() => Loaded(form));
			return form;
		}

		/// <summary>The Console tab as a user fills it in: active or not, console project and step, a relative path.</summary>
		void ChooseOnTheConsoleTab(Form form, bool active)
		{
			Find<CheckBox>(form, "checkBoxActive").Checked = active;
			ComboBox projects = Find<ComboBox>(form, "comboBoxProjects");
			projects.SelectedItem = projects.Items.Cast<WelneNex.API.Project>().Single(p => p.Name == m_ConsoleProject.Name);
			ComboBox steps = Find<ComboBox>(form, "comboBoxSteps");
			steps.SelectedItem = steps.Items.Cast<Step>().Single(s => s.Name == "compile");
			Find<TextBox>(form, "textBoxRelativePath").Text = "app/src";
		}

		/// <summary>SetReflection as a user does it: console project and step, a relative path, all files but ReadMe.txt, CONFIG=Release, OK.</summary>
		void SetReflection(bool active)
		{
			EditProjectReflectorSettingsForm form = OpenSettingsDialog();
			ChooseOnTheConsoleTab(form, active);
			TabControl tabs = Find<TabControl>(form, "tabControlReflectorSettings");
			tabs.SelectedTab = Find<TabPage>(form, "tabPageWorkspaceSettings");
			All(Find<TreeView>(form, "treeViewWorkspaceSettings").Nodes).Single(n => n.Text == "ReadMe.txt").Checked = false;
			tabs.SelectedTab = Find<TabPage>(form, "tabPageEnvironment");
			Find<TextBox>(form, "textBoxEnvironmentName").Text = "CONFIG";
			Find<TextBox>(form, "textBoxEnvironmentValue").Text = "Release";
			Find<Button>(form, "buttonAddEnvironment").PerformClick();
			Assert.Empty(MessageBoxesOf(Find<Button>(form, "buttonOK").PerformClick));
			Assert.True(form.IsDisposed);
		}

		/// <summary>Project &gt; Run WelneNex Reflection (the menu item runs the command when QueryStatus enables it).</summary>
		void RunSelectedReflection()
		{
			m_Host.ClickMainMenu("&Project", Settings.ResourceManager.GetString("RunReflectorMenuText"));
		}

		/// <summary>The build the console queued last for the project, with the environment, and the zip it keeps for it (entry name to bytes).</summary>
		Dictionary<string, byte[]> QueuedBuild(int expectedBuilds, string[] reflected, string environment = "S:CONFIG:Release\n")
		{
			Build[] builds = m_ConsoleProject.SyncAllBuilds();
			Assert.Equal(expectedBuilds, builds.Length);
			Build build = builds.OrderBy(b => InternalAPIAccess.GetDatabaseID(b)).Last();
			Assert.Equal(Build.State.Waiting, build.BuildState);
			Assert.Equal(environment, typeof(Build).GetProperty("EnvBlock", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(build));
			// The console logs each entry it got for the step, under the relative path, with the zip it keeps.
			string[] lines = build.StepResults.Single(r => r.Name == "compile").BuildLogDataList
				.Select(l => l.Message).Where(m => m.StartsWith("reflected ")).ToArray();
			Assert.Equal(reflected.Select(f => "reflected app/src/" + f), lines.Select(l => l.Substring(0, l.IndexOf(" ("))).OrderBy(f => f, StringComparer.Ordinal));
			string zip = lines[0].Substring(lines[0].IndexOf(" (") + 2).TrimEnd(')');
			using (ZipArchive archive = ZipFile.OpenRead(zip))
				return archive.Entries.ToDictionary(e => e.FullName, e =>
				{
					using (MemoryStream bytes = new MemoryStream())
					using (Stream entry = e.Open())
					{
						entry.CopyTo(bytes);
						return bytes.ToArray();
					}
				});
		}

		void AssertZipHolds(string[] reflected, Dictionary<string, byte[]> zip)
		{
			Assert.Equal(reflected, zip.Keys.OrderBy(k => k, StringComparer.Ordinal));
			foreach (string name in reflected)
				Assert.Equal(File.ReadAllBytes(Path.Combine(m_ProjectDir, name)), zip[name]);
		}

		/// <summary>Runs `mono DevEnv.exe /command "&lt;Prefix&gt;&lt;line&gt;"` with this test's settings and returns what it printed.</summary>
		string DevEnvCommand(string line)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono");
			start.Arguments = "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevEnv.exe") + "\" /command \"" + Prefix + line + "\"";
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.EnvironmentVariables["XDG_DATA_HOME"] = m_Home;
			using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd();
				Assert.True(process.WaitForExit(60000));
				Assert.Equal(0, process.ExitCode);
				return output.Trim();
			}
		}

		[Fact]
		public void V8_SetReflectionSavesTheChoicesBesideTheProjectAndInTheSettings_AndShowsThemAgain()
		{
			SetReflection(true);

			// OK wrote the settings (console project, step, path, the project's GUID and unique name)...
			Settings saved = new Settings();
			saved.ClassInstancePath = Settings.StaticSettings.ClassInstancePath;
			saved.ReadFromDisk();
			ProjectReflectorSettings reflector = saved.ManagementConsoleList.Single().ProjectReflectorSettingsList.Single();
			Assert.Equal(new Guid("6F1C2E3A-4B5D-4E6F-9A7B-8C9D0E1F2A3B"), reflector.GUID);
			Assert.Equal(@"Sample\Sample.csproj", reflector.UniqueName);
			Assert.Equal(InternalAPIAccess.GetDatabaseID(m_ConsoleProject), reflector.ProjectID);
			Assert.Equal(InternalAPIAccess.GetDatabaseID(m_Step), reflector.StepID);
			Assert.Equal("compile", reflector.StepName);
			Assert.Equal("app/src", reflector.RelativeReflectionPath);
			// ...and the side file: active, the files named as on disk, the environment.
			ReflectorFileData files = new ReflectorFileData();
			files.ClassInstancePath = Path.Combine(m_ProjectDir, "Sample.csproj" + ProjectReflectorSettings.ReflectorFileExtension);
			files.ReadFromDisk();
			Assert.True(files.Active);
			Assert.Equal(s_Reflected, files.DictionaryCheckedItems.Keys.Cast<string>().OrderBy(k => k, StringComparer.Ordinal));
			Assert.Equal(s_Reflected.Concat(new[] { "../Sample.sln", "ReadMe.txt" }).OrderBy(k => k, StringComparer.Ordinal),
				files.DictionaryAllFiles.Keys.Cast<string>().OrderBy(k => k, StringComparer.Ordinal));
			Assert.Equal("CONFIG", files.DictionaryEnvironment.Keys.Cast<string>().Single());
			Assert.Equal("Release", files.DictionaryEnvironment["CONFIG"]);

			EditProjectReflectorSettingsForm again = OpenSettingsDialog();
			Assert.True(Find<CheckBox>(again, "checkBoxActive").Checked);
			Assert.Equal(m_ConsoleProject.Name, ((WelneNex.API.Project)Find<ComboBox>(again, "comboBoxProjects").SelectedItem).Name);
			Assert.Equal("compile", ((Step)Find<ComboBox>(again, "comboBoxSteps").SelectedItem).Name);
			Assert.Equal("app/src", Find<TextBox>(again, "textBoxRelativePath").Text);
			TreeNode[] nodes = All(Find<TreeView>(again, "treeViewWorkspaceSettings").Nodes).ToArray();
			Assert.Equal(new[] { "AssemblyInfo.cs", "Greeting.cs", "Lib.csproj", "Program.cs", "Sample.csproj", "Text.cs" },
				nodes.Where(n => n.Checked && n.Tag is string).Select(n => n.Text).OrderBy(n => n, StringComparer.Ordinal));
			Assert.Equal("Sample Dependencies", nodes.Single(n => n.Text == "Lib").Parent.Text);
			ListViewItem variable = Find<ListView>(again, "listViewEnvironment").Items.Cast<ListViewItem>().Single();
			Assert.Equal(new[] { "CONFIG", "Release" }, variable.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
			Find<Button>(again, "buttonCancel").PerformClick();
		}

		[Fact]
		public void V9_RunSelectedReflectionQueuesABuildOfTheCheckedFilesZipped_AndShowsIt()
		{
			SetReflection(true);

			Assert.Empty(MessageBoxesOf(RunSelectedReflection));

			AssertZipHolds(s_Reflected, QueuedBuild(1, s_Reflected));
			Build shown = (Build)List(m_Host.Info).Items.Cast<ListViewItem>().Single().Tag;
			Assert.Equal(InternalAPIAccess.GetDatabaseID(m_ConsoleProject.SyncAllBuilds().Single()), InternalAPIAccess.GetDatabaseID(shown));
			Until(() => Tree(m_Host.Log).Nodes.Count == 2);
			Assert.Equal(new[] { "checkout", "compile" }, Tree(m_Host.Log).Nodes.Cast<TreeNode>().Select(n => n.Text));
		}

		[Fact]
		public void V10_RunReflectionFromTheCommandWindowAndFromSlashCommandQueuesTheBuild()
		{
			SetReflection(true);
			// DevEnv again, with the Console Explorer not shown (Tools > Options): it connects no console.
			m_Host.Dispose();
			m_Host = new AddinHost(m_Home, settings => settings.ShowConsoleExplorerWindow = false);
			OpenSolution();

			Assert.Empty(MessageBoxesOf(() => m_Host.Ide.Run(Prefix + "RunReflection Sample")));
			Assert.Equal("", m_Host.Ide.OutputText);
			AssertZipHolds(s_Reflected, QueuedBuild(1, s_Reflected));

			// Another process: the settings come from disk, the console is connected afresh.
			Assert.Equal("", DevEnvCommand("RunReflection Sample " + m_Solution));
			AssertZipHolds(s_Reflected, QueuedBuild(2, s_Reflected));
		}

		[Fact]
		public void NewSettingsOkdOnTheConsoleTabAloneRunAtOnceWithEveryFile_InTheIdeAndFromTheCommandLine()
		{
			EditProjectReflectorSettingsForm form = OpenSettingsDialog();
			ChooseOnTheConsoleTab(form, true);
			Assert.Empty(MessageBoxesOf(Find<Button>(form, "buttonOK").PerformClick));

			string[] every = s_Reflected.Concat(new[] { "ReadMe.txt" }).OrderBy(f => f, StringComparer.Ordinal).ToArray();
			Assert.Empty(MessageBoxesOf(RunSelectedReflection));
			AssertZipHolds(every, QueuedBuild(1, every, ""));
			Assert.Equal("", DevEnvCommand("RunReflection Sample " + m_Solution));
			AssertZipHolds(every, QueuedBuild(2, every, ""));
		}

		[Fact]
		public void OkWithNoFileCheckedWarnsAndLeavesTheModalDialogOpenOnTheWorkspaceTab()
		{
			EditProjectReflectorSettingsForm form = new EditProjectReflectorSettingsForm(VisStudioUtils.GetSelectedProject(m_Host.Dte, true), false);
			DialogResult result = DialogResult.None;
			string[] warnings = null;
			string tabAfterOk = null;
			using (Timer later = new Timer())
			{
				// A while after OK, what the dialog shows is read and Cancel pressed, if the dialog is still open.
				later.Interval = 500;
				later.Tick += delegate
				{
					later.Stop();
					tabAfterOk = Find<TabControl>(form, "tabControlReflectorSettings").SelectedTab.Name;
					Find<Button>(form, "buttonCancel").PerformClick();
				};
				WithDialog(f => f == form, dialog =>
				{
					Until(() => Loaded(form));
					ChooseOnTheConsoleTab(form, true);
					foreach (TreeNode file in All(Find<TreeView>(form, "treeViewWorkspaceSettings").Nodes).Where(n => n.Tag is string).ToArray())
						file.Checked = false;
					warnings = MessageBoxesOf(Find<Button>(form, "buttonOK").PerformClick);
					later.Start();
				}, () => result = form.ShowDialog());
			}
			Assert.Equal(new[] { Settings.ResourceManager.GetString("NoFilesSelectedTitle") }, warnings);
			Assert.Equal(DialogResult.Cancel, result);
			Assert.Equal("tabPageWorkspaceSettings", tabAfterOk);
			form.Dispose();
		}

		[Fact]
		public void V10_RunReflectionSaysWhenThereAreNoSettingsOrTheyAreInactive()
		{
			m_Host.Ide.Run(Prefix + "RunReflection Sample");
			SetReflection(false);
			m_Host.Ide.Run(Prefix + "RunReflection Sample");

			Assert.Equal("No reflector settings for: Sample" + "Reflector settings aren't active for: Sample", m_Host.Ide.OutputText);
			Assert.Empty(m_ConsoleProject.SyncAllBuilds());
		}

		[Fact]
		public void SettingsThatNoLongerMatchTheProjectOrTheConsoleLeadToTheCodesCorrectionPrompts()
		{
			SetReflection(true);
			string project = Path.Combine(m_ProjectDir, "Sample.csproj");
			string greeting = Path.Combine(m_ProjectDir, "Model/Greeting.cs");

			// Another project GUID: these settings are not the project's.
			Edit(project, "6F1C2E3A", "7F1C2E3A");
			m_Host.Ide.Run(Prefix + "RunReflection Sample");
			Assert.Equal("No reflector settings for: Sample", m_Host.Ide.OutputText);
			Edit(project, "7F1C2E3A", "6F1C2E3A");

			// A checked file gone: the command line says so; the IDE offers the settings for review,
			// and OK there runs the reflection again without it.
			File.Delete(greeting);
			Assert.Equal(ProblemAtCommandLine, DevEnvCommand("RunReflection Sample " + m_Solution));
			Assert.Equal(new[] { Settings.ResourceManager.GetString("RefFileProblemTitle") }, MessageBoxesOf(RunSelectedReflection, true));
			string[] rest = s_Reflected.Where(f => f != "Model/Greeting.cs").ToArray();
			AssertZipHolds(rest, QueuedBuild(1, rest));

			// The step gone from the console, once the console is read again (as the Console Explorer's Refresh does).
			m_Step.Delete();
			Settings.StaticSettings.ManagementConsoleList.Single().ManagementConsole.Refresh();
			Assert.Equal(new[] { Settings.ResourceManager.GetString("RefStepProblemTitle") }, MessageBoxesOf(RunSelectedReflection));
			Assert.Single(m_ConsoleProject.SyncAllBuilds());
		}

		[Fact]
		public void AFileInTwoProjectsAVariableAddedAgainAndAProjectFileGoneStillLoadTheDialog()
		{
			SetReflection(true);
			Edit(Path.Combine(m_ProjectDir, "Sample.csproj"), "  <ItemGroup>\n    <None", "  <ItemGroup>\n    <Compile Include=\"..\\Lib\\Text.cs\" />\n  </ItemGroup>\n  <ItemGroup>\n    <None");
			OpenSolution();

			EditProjectReflectorSettingsForm form = OpenSettingsDialog();
			Assert.Equal(2, All(Find<TreeView>(form, "treeViewWorkspaceSettings").Nodes).Count(n => n.Text == "Text.cs"));
			ListView environment = Find<ListView>(form, "listViewEnvironment");
			Find<TabControl>(form, "tabControlReflectorSettings").SelectedTab = Find<TabPage>(form, "tabPageEnvironment");
			Find<TextBox>(form, "textBoxEnvironmentName").Text = "CONFIG";
			Find<TextBox>(form, "textBoxEnvironmentValue").Text = "Debug";
			Find<Button>(form, "buttonAddEnvironment").PerformClick();
			Assert.Equal(new[] { "CONFIG", "Debug" }, environment.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
			Find<Button>(form, "buttonCancel").PerformClick();

			File.Delete(Path.Combine(m_ProjectDir, "Sample.csproj"));
			form = OpenSettingsDialog();
			Assert.Equal("Sample.sln", Find<TreeView>(form, "treeViewWorkspaceSettings").Nodes.Cast<TreeNode>().Single().Text);
			Assert.Equal("CONFIG", Find<ListView>(form, "listViewEnvironment").Items.Cast<ListViewItem>().Single().Text);
			Find<Button>(form, "buttonCancel").PerformClick();
		}

		[Fact]
		public void SettingsOfAProjectWithoutAGuidNoLongerMatchOnceItsUniqueNameChanges()
		{
			Edit(Path.Combine(m_ProjectDir, "Sample.csproj"), "<ProjectGuid>{6F1C2E3A-4B5D-4E6F-9A7B-8C9D0E1F2A3B}</ProjectGuid>", "");
			SetReflection(true);

			// Moved in the solution: the unique name is another.
			Directory.Move(m_ProjectDir, Path.Combine(m_Folder, "App"));
			Edit(m_Solution, "\"Sample\\Sample.csproj\"", "\"App\\Sample.csproj\"");
			Assert.Equal("No reflector settings for: Sample", DevEnvCommand("RunReflection Sample " + m_Solution));
		}
	}
}
