// Stand-in for the Visual Studio IDE (devenv.exe), the host that loads the WelneNex add-in.
// This file is its main window: the menu bar drawn from the command bars (add-in controls included,
// their state from QueryStatus, a click runs Exec), File > Open Solution..., Tools > Options... with
// the add-in's options page, the solution view whose selection SelectedItems gives, the tool windows,
// the command window and the status line. The add-in connects when the window loads and disconnects
// when it closes.
using System;
using System.Drawing;
using System.Windows.Forms;
using EnvDTE;
using Extensibility;

namespace DevEnv
{
	/// <summary>
	/// Shows the Ide's model as a window. Menus are rebuilt from the command bars each time they
	/// drop down, with QueryStatus setting each add-in item's visibility, enabled state and check
	/// mark. Changes from the Ide arrive through m_View, may come from any thread, and are
	/// marshalled onto the window's thread before the output, status, solution tree, tool-window
	/// tabs or menus are redrawn. Focus and selection handlers keep the Ide's active window and
	/// selected node current for the add-in.
	/// </summary>
	public class MainForm : Form
	{
		private readonly Ide m_Ide;
		private readonly MenuStrip m_Menu = new MenuStrip();
		private readonly TreeView m_Tree = new TreeView();
		private readonly TabControl m_ToolWindows = new TabControl();
		private readonly TextBox m_Output = new TextBox();
		private readonly TextBox m_Input = new TextBox();
		private readonly ToolStripStatusLabel m_Status = new ToolStripStatusLabel();
		private readonly SplitContainer m_Main = new SplitContainer();
		private readonly SplitContainer m_Right = new SplitContainer();

		public MainForm(Ide ide)
		{
			m_Ide = ide;
			Text = "DevEnv - Visual Studio stand-in";
			Size = new Size(1100, 750);

			SplitContainer main = m_Main;
			main.Dock = DockStyle.Fill;
			SplitContainer right = m_Right;
			right.Dock = DockStyle.Fill;
			right.Orientation = Orientation.Horizontal;

			m_Tree.Dock = DockStyle.Fill;
			m_Tree.HideSelection = false;
			m_Tree.AfterSelect += delegate { m_Ide.m_Selected = m_Tree.SelectedNode == null ? null : m_Tree.SelectedNode.Tag as Node; };
			m_Tree.Enter += delegate { m_Ide.m_ActiveWindow = m_Ide.m_SolutionExplorer; };
			main.Panel1.Controls.Add(m_Tree);
			main.Panel1.Controls.Add(Caption("Solution Explorer"));

			m_ToolWindows.Dock = DockStyle.Fill;
			right.Panel1.Controls.Add(m_ToolWindows);

			m_Output.Multiline = true;
			m_Output.ReadOnly = true;
			m_Output.ScrollBars = ScrollBars.Vertical;
			m_Output.Dock = DockStyle.Fill;
			m_Output.Font = new Font(FontFamily.GenericMonospace, 9);
			m_Input.Dock = DockStyle.Bottom;
			m_Input.Font = m_Output.Font;
			m_Input.Enter += delegate { m_Ide.m_ActiveWindow = m_Ide.m_CommandWindow; };
			m_Input.KeyDown += OnInputKey;
			right.Panel2.Controls.Add(m_Output);
			right.Panel2.Controls.Add(m_Input);
			right.Panel2.Controls.Add(Caption("Command Window"));
			main.Panel2.Controls.Add(right);

			StatusStrip status = new StatusStrip();
			status.Items.Add(m_Status);
			Controls.Add(main);
			Controls.Add(m_Menu);
			Controls.Add(status);
			MainMenuStrip = m_Menu;

			foreach (BarPopup popup in m_Ide.m_MenuBar.m_Controls.m_List)
			{
				ToolStripMenuItem menu = new ToolStripMenuItem(popup.m_Caption);
				menu.Tag = popup.m_Bar;
				menu.DropDownOpening += delegate { Fill(menu); };
				m_Menu.Items.Add(menu);
				Fill(menu);
			}
			ShowSolution();
			m_Ide.m_View = OnModel;
		}

		private static Label Caption(string text)
		{
			Label label = new Label();
			label.Text = text;
			label.Dock = DockStyle.Top;
			label.Height = 18;
			label.BackColor = SystemColors.ActiveCaption;
			label.ForeColor = SystemColors.ActiveCaptionText;
			return label;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			m_Main.SplitterDistance = 280;
			m_Right.SplitterDistance = m_Right.Height * 3 / 5;
			// The add-in loads with the window but is connected with ext_cm_AfterStartup and never
			// gets OnStartupComplete, whereas Visual Studio connects an add-in loaded at startup
			// with ext_cm_Startup and then calls OnStartupComplete.
			m_Ide.Connect(ext_ConnectMode.ext_cm_AfterStartup);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			m_Ide.Disconnect();
			base.OnFormClosed(e);
		}

		/// <summary>The model changed, maybe on a worker thread: show it on the window's thread.</summary>
		private void OnModel(object what)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<object>(OnModel), what);
				return;
			}
			string text = what as string;
			IdeWindow window = what as IdeWindow;
			if (text != null)
				m_Output.AppendText(text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine));
			else if (what is StatusLine)
				m_Status.Text = (m_Ide.m_Status.m_Animating ? "* " : "") + m_Ide.m_Status.m_Text;
			else if (what is SolutionFile)
				ShowSolution();
			else if (window != null)
				ShowToolWindow(window);
			else
				foreach (ToolStripMenuItem menu in m_Menu.Items)
					Fill(menu);
		}

		/// <summary>Rebuilds a menu from its command bar: the host's own items, then the add-ins' controls.</summary>
		private void Fill(ToolStripMenuItem menu)
		{
			Bar bar = (Bar)menu.Tag;
			menu.DropDownItems.Clear();
			if (bar.m_Name == "File")
			{
				menu.DropDownItems.Add("&Open Solution...", null, delegate { OpenSolution(); });
				menu.DropDownItems.Add("E&xit", null, delegate { Close(); });
			}
			else if (bar.m_Name == "Tools")
				menu.DropDownItems.Add("&Options...", null, delegate { ShowOptions(); });
			foreach (BarControl control in bar.m_Controls.m_List)
			{
				if (control.m_BeginGroup && menu.DropDownItems.Count > 0)
					menu.DropDownItems.Add(new ToolStripSeparator());
				ToolStripMenuItem item = new ToolStripMenuItem(control.m_Caption);
				BarPopup popup = control as BarPopup;
				NamedCommand command = control.m_Command;
				if (popup != null)
				{
					item.Tag = popup.m_Bar;
					Fill(item);
				}
				else
				{
					vsCommandStatus status = m_Ide.QueryStatus(command);
					item.Visible = (status & vsCommandStatus.vsCommandStatusSupported) != 0
						&& (status & vsCommandStatus.vsCommandStatusInvisible) == 0;
					item.Enabled = (status & vsCommandStatus.vsCommandStatusEnabled) != 0;
					item.Checked = (status & vsCommandStatus.vsCommandStatusLatched) != 0;
					item.Click += delegate { m_Ide.Exec(command, null); };
				}
				menu.DropDownItems.Add(item);
			}
		}

		private void OpenSolution()
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "Solution files (*.sln)|*.sln";
				if (dialog.ShowDialog(this) == DialogResult.OK)
					m_Ide.m_Solution.Open(dialog.FileName);
			}
		}

		/// <summary>The solution, its projects, each with its References and its items by folder.</summary>
		private void ShowSolution()
		{
			SolutionFile solution = m_Ide.m_Solution;
			m_Tree.Nodes.Clear();
			if (solution.m_FileName.Length == 0)
				return;
			TreeNode root = m_Tree.Nodes.Add("Solution '" + solution.m_Name + "' (" + solution.m_Projects.Count + " projects)");
			root.Tag = solution;
			foreach (ProjectFile project in solution.m_Projects.m_List)
			{
				TreeNode node = root.Nodes.Add(project.m_Name);
				node.Tag = project;
				TreeNode references = node.Nodes.Add("References");
				references.Tag = new Node(null, "References", project);
				foreach (string reference in project.m_References)
					references.Nodes.Add(reference);
				AddItems(node, project.m_Items);
			}
			root.ExpandAll();
			if (root.Nodes.Count > 0)
				m_Tree.SelectedNode = root.Nodes[0];
		}

		private static void AddItems(TreeNode parent, Items items)
		{
			foreach (FileItem item in items.m_List)
			{
				TreeNode node = parent.Nodes.Add(item.m_Name);
				node.Tag = item;
				AddItems(node, item.m_Items);
			}
		}

		private void ShowToolWindow(IdeWindow window)
		{
			TabPage page = null;
			foreach (TabPage existing in m_ToolWindows.TabPages)
				if (existing.Tag == window)
					page = existing;
			Control control = window.m_Object as Control;
			if (control == null)
				return;
			if (!window.m_Visible || !m_Ide.m_Windows.m_List.Contains(window))
			{
				if (page != null)
					m_ToolWindows.TabPages.Remove(page);
				return;
			}
			if (page == null)
			{
				page = new TabPage();
				page.Tag = window;
				control.Dock = DockStyle.Fill;
				page.Controls.Add(control);
				page.Enter += delegate { m_Ide.m_ActiveWindow = window; };
				m_ToolWindows.TabPages.Add(page);
			}
			page.Text = window.m_Caption;
			m_ToolWindows.SelectedTab = page;
		}

		private void OnInputKey(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Enter)
				return;
			e.SuppressKeyPress = true;
			string line = m_Input.Text;
			m_Input.Clear();
			if (m_Output.TextLength > 0 && !m_Output.Text.EndsWith(Environment.NewLine))
				m_Output.AppendText(Environment.NewLine);
			m_Output.AppendText(">" + line + Environment.NewLine);
			if (line.Trim().Length > 0)
				m_Ide.Run(line);
		}

		/// <summary>Tools &gt; Options: the options page named in the .AddIn, with OK, Cancel and Help.</summary>
		private void ShowOptions()
		{
			if (m_Ide.m_PageClass == null)
			{
				MessageBox.Show(this, "No add-in options page is registered.", "Options");
				return;
			}
			Control page = (Control)System.Reflection.Assembly.LoadFrom(m_Ide.m_PageAssembly).CreateInstance(m_Ide.m_PageClass);
			IDTToolsOptionsPage options = (IDTToolsOptionsPage)page;
			using (Form dialog = new Form())
			{
				dialog.Text = "Options";
				dialog.Size = new Size(760, 520);
				dialog.StartPosition = FormStartPosition.CenterParent;
				TreeView categories = new TreeView();
				categories.Dock = DockStyle.Left;
				categories.Width = 180;
				categories.Nodes.Add(m_Ide.m_PageName);
				FlowLayoutPanel buttons = new FlowLayoutPanel();
				buttons.Dock = DockStyle.Bottom;
				buttons.FlowDirection = FlowDirection.RightToLeft;
				buttons.Height = 36;
				bool answered = false;
				AddButton(buttons, "Help", delegate { options.OnHelp(); });
				AddButton(buttons, "Cancel", delegate { answered = true; options.OnCancel(); dialog.Close(); });
				AddButton(buttons, "OK", delegate { answered = true; options.OnOK(); dialog.Close(); });
				page.Dock = DockStyle.Fill;
				dialog.Controls.Add(page);
				dialog.Controls.Add(categories);
				dialog.Controls.Add(buttons);
				dialog.FormClosing += delegate
				{
					if (!answered)
						options.OnCancel();
					answered = true;
				};
				options.OnAfterCreated((DTE)Proxy.Wrap(m_Ide));
				dialog.ShowDialog(this);
			}
		}

		private static void AddButton(FlowLayoutPanel panel, string text, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.Click += click;
			panel.Controls.Add(button);
		}
	}
}
