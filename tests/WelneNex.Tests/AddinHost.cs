using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevEnv;
using EnvDTE;
using EnvDTE80;
using WelneNex.API;
using WelneNex.Plugins.VSNET;
using Xunit;

namespace WelneNex.Tests
{
	/// <summary>
	/// The add-in keeps its settings and log under LocalApplicationData (XDG_DATA_HOME under Mono):
	/// the DevEnv collection points it at a temp folder, so no test touches the user's own.
	/// </summary>
	public sealed class AddinSettingsHome
	{
		public AddinSettingsHome()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());
		}

		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "addin-home-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}

	/// <summary>
	/// DevEnv's main window, shown in this process with the add-in connected as at startup; the
	/// settings are read from the given folder as the add-in reads them when the host starts.
	/// </summary>
	sealed class AddinHost : IDisposable
	{
		/// <summary>The console as the properties dialog leaves it in the settings.</summary>
		internal static void AddLocalConsole(Settings settings, Uri url)
		{
			ManagementConsoleSettings console = new ManagementConsoleSettings();
			console.Name = "Local";
			console.ManagementConsole = new ManagementConsole();
			console.ManagementConsole.WelneNexConsoleURL = url;
			console.ManagementConsole.Login = ConsoleServerFixture.Login;
			console.ManagementConsole.Password = ConsoleServerFixture.Password;
			settings.AddManagementConsole(console);
		}

		public readonly Ide Ide;
		public readonly MainForm Form;
		public readonly DTE2 Dte;

		public AddinHost(string settingsHome, Action<Settings> stored = null)
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", settingsHome);
			Settings.InitializeSettings();
			if (stored != null)
				stored(Settings.StaticSettings);
			Ide = new Ide(Ide.FindAddInFile(), false);
			Dte = (DTE2)Proxy.Wrap(Ide);
			Form = new MainForm(Ide);
			Form.Show();
			// The Console Explorer loads the consoles on a worker thread, which ends by selecting
			// the first project (or by adding the "no consoles" node).
			if (Settings.StaticSettings.ShowConsoleExplorerWindow)
				Until(() => Tree(Explorer).Nodes.Count > 0
					&& (Settings.StaticSettings.ManagementConsoleList.Length == 0 || Tree(Explorer).SelectedNode != null));
		}

		/// <summary>Closes the host; the settings are written as their finalizer writes them when the process ends.</summary>
		public void Dispose()
		{
			Form.Close();
			Form.Dispose();
			Settings.StaticSettings.WriteToDisk();
		}

		public ConsoleExplorer Explorer { get { return Tool<ConsoleExplorer>(); } }
		public BuildInfo Info { get { return Tool<BuildInfo>(); } }
		public BuildLog Log { get { return Tool<BuildLog>(); } }

		public T Tool<T>() where T : Control
		{
			return Dte.Windows.Cast<Window>().Select(w => w.Object).OfType<T>().Single();
		}

		/// <summary>Whether the host shows the control in one of its tool window tabs.</summary>
		public static bool Shown(Control control)
		{
			return control.Parent is TabPage && control.Parent.Parent != null;
		}

		public static TreeView Tree(Control control)
		{
			return control.Controls.OfType<TreeView>().Single();
		}

		public static ListView List(BuildInfo info)
		{
			return info.Controls.OfType<ListView>().Single();
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		public static TreeNode Node(TreeNodeCollection nodes, string text)
		{
			return nodes.Cast<TreeNode>().Single(n => n.Text == text);
		}

		/// <summary>What a right-click on the node does before its context menu opens (the menu itself waits for the mouse).</summary>
		public static void RightClick(ConsoleExplorer explorer, TreeNode node)
		{
			typeof(ConsoleExplorer).GetField("m_CurrentlySelectedNode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(explorer, node);
			if (node.Tag is WelneNexProjectSettings)
				Tree(explorer).SelectedNode = node;
		}

		/// <summary>Clicks one of the control's context menu items.</summary>
		public static void ClickMenu(Control control, string menuItem)
		{
			((MenuItem)control.GetType().GetField(menuItem, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control)).PerformClick();
		}

		/// <summary>Raises the control's event as a click or key does, through its protected On... method.</summary>
		public static void Raise(Control control, string onEvent, EventArgs e)
		{
			MethodInfo method = control.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null);
			method.Invoke(control, new object[] { e });
		}

		public void ClickMainMenu(params string[] path)
		{
			ToolStripItemCollection items = Form.MainMenuStrip.Items;
			ToolStripMenuItem item = null;
			foreach (string text in path)
			{
				item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
				items = item.DropDownItems;
			}
			item.PerformClick();
		}

		/// <summary>Runs open, which shows a modal dialog, and drives that dialog once it is up.</summary>
		public static void WithDialog(Func<Form, bool> which, Action<Form> drive, Action open)
		{
			bool driven = false;
			Exception failed = null;
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
			{
				timer.Interval = 50;
				timer.Tick += delegate
				{
					Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && which(f));
					if (dialog == null || driven)
						return;
					driven = true;
					timer.Stop();
					try
					{
						drive(dialog);
					}
					catch (Exception e)
					{
						failed = e;
						dialog.Close();
					}
				};
				timer.Start();
				open();
			}
			if (failed != null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
			Assert.True(driven, "the dialog did not open");
		}

		public static void Fill(Form dialog, string textBox, string text)
		{
			Find<TextBox>(dialog, textBox).Text = text;
		}

		public static void Press(Form dialog, string buttonText)
		{
			Button button = All(dialog).OfType<Button>().First(b => b.Text == buttonText || b.Name == buttonText);
			button.PerformClick();
		}

		static System.Collections.Generic.IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
					yield return grandChild;
			}
		}

		/// <summary>Pumps the message loop until the condition holds (worker threads marshal back through it).</summary>
		public static void Until(Func<bool> condition, int milliseconds = 30000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out");
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		/// <summary>A project on the console that builds on a server (a project without one is a library), with its steps.</summary>
		public static WelneNex.API.Project NewProject(ManagementConsole console, string name, params string[] steps)
		{
			Class cls = Class.Create(console, name + " class", null, 0, Class.BuildKeepType.AnyBuild, 0, Class.BuildPurgeType.Everything, null);
			Server server = Server.Create(console, name + " server", "buildhost", null, "linux", "/build", 80, 4, Server.TransferMode.None, null, "", "");
			WelneNex.API.Project project = WelneNex.API.Project.Create(console, name, null, name + " %b%", server, false, null, null, null, null, null, null, cls, 1, false);
			foreach (string step in steps)
				project.AddStep(step, "make " + step, "src");
			return project;
		}
	}
}
