/*
 * Shows a tree of management consoles, each holding its projects as child nodes. Each node carries
 * a settings object in its Tag, and the handlers use it to tell consoles, projects and the
 * placeholder apart. LoadSlowUIComponents walks the saved console list and calls
 * AddConsoleToProjectTree for each one. That method refreshes the console, builds its node, and
 * hands the finished node to the UI thread through Invoke; a console that fails to load becomes an
 * error-icon node instead. A right-click stores the clicked node in m_CurrentlySelectedNode and
 * shows the menu matching its Tag, and the run, edit, remove and refresh handlers all act on that
 * stored node. A placeholder node stands in whenever the tree holds no consoles.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelneNex.Plugins.VSNET
{
	[Guid("3618DF43-E529-46f9-AA5F-6C3A4B38B2D1")]
	public partial class ConsoleExplorer : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Indexes into imageListProjectExplorer. Each node kind uses a pair: the first value of
		/// the pair is passed as the node's ImageIndex and the second as its SelectedImageIndex.
		/// </summary>
		private static readonly int ICON_Console_UnSelected = 1;
		private static readonly int ICON_ConsoleError_Selected = 2;
		private static readonly int ICON_ConsoleError_UnSelected = 3;
		private static readonly int ICON_Project_Selected = 4;
		private static readonly int ICON_Project_UnSelected = 5;
		private static readonly int ICON_Library_Selected = 6;
		private static readonly int ICON_Library_UnSelected = 7;
		private static readonly int ICON_No_Consoles = 8;

		private System.Windows.Forms.ImageList imageListProjectExplorer;
		private System.Windows.Forms.ContextMenu contextMenuProjectExplorer;
		private System.Windows.Forms.MenuItem menuItemNewConsole;
		private System.Windows.Forms.ContextMenu contextMenuProjectSelected;
		private System.Windows.Forms.MenuItem menuItemRunProject;
		private System.Windows.Forms.ContextMenu contextMenuConsoleSelected;
		private System.Windows.Forms.MenuItem menuItemEditConsoleSettings;
		private System.Windows.Forms.MenuItem menuItemRemoveConsole;
		private System.Windows.Forms.MenuItem menuItemRefreshData;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Node last targeted by a right-click, or by F5 on the keyboard selection. The run, edit,
		/// remove and refresh code read it, so it must be set before any of them runs. It matches
		/// the tree's SelectedNode only for project nodes, which MouseUp also selects.
		/// </summary>
		private System.Windows.Forms.TreeNode	m_CurrentlySelectedNode;
		/// <summary>
		/// Node last under the mouse. The tooltip text is rewritten only when the hovered node
		/// differs from this one.
		/// </summary>
		private System.Windows.Forms.TreeNode	m_CurrentTipNode;
		private System.Windows.Forms.ToolTip	m_ToolTip;
		private System.Windows.Forms.TreeView treeViewProjects;

		/// <summary>
		/// A single placeholder with a null Tag, created once and reused. It is added whenever the
		/// tree has no consoles and removed when a console node arrives.
		/// </summary>
		private System.Windows.Forms.TreeNode	m_NoConsolesNode;


		public ConsoleExplorer()
		{
			// The static instance is set before InitializeComponent, so it already points at this
			// control while the child controls are being built.
			s_ConsoleExplorer = this;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			//Create the Tooltip control and disable it initially
			WelneNex.Utils.ToolTipHelper.CreateTopMostToolTip(m_ToolTip, this);
			// Until the mouse first moves over a node, the tree shows the whitespace tooltip text.
			string tooltipText = Settings.ResourceManager.GetString("ToolTipConsoleExplorerWhiteSpace");
			m_ToolTip.SetToolTip(treeViewProjects, tooltipText);

			string noConsolesNodeText = Settings.ResourceManager.GetString("NoConsoleNodes");
			// The placeholder gets no Tag, so MouseUp treats a right-click on it like a click on
			// empty space and offers the new-console menu.
			m_NoConsolesNode = new TreeNode(noConsolesNodeText, ICON_No_Consoles, ICON_No_Consoles);
		}

		/// <summary>
		/// Builds a complete console node off-tree and inserts it through Invoke, so insertion runs
		/// on the control's thread whichever thread calls this. A load that throws partway discards
		/// the partly built node, and an error node replaces it.
		/// </summary>
		protected void
		AddConsoleToProjectTree(ManagementConsoleSettings managementConsoleSettings)
		{
			// The loading text stays in the status bar for the whole refresh. It is cleared after
			// both the success and the error path.
			BFConnect.ApplicationObject.StatusBar.Text = string.Format(
				Settings.ResourceManager.GetString("StatusBarLoadingConsoleText"),
				managementConsoleSettings.Name);
			try
			{
				//Get Management Console connection and get a list of all projects
				WelneNex.Utils.InternalAPIAccess.SetConsoleClientString(managementConsoleSettings.ManagementConsole, "VSNetPlugin");
				// This refresh, or reading Projects afterwards, is where a failed connection
				// throws. Control then jumps to the catch, and the console is shown with no
				// project children.
				managementConsoleSettings.ManagementConsole.Refresh();
				TreeNode consoleNode = new TreeNode(managementConsoleSettings.Name, ICON_Console_Selected, ICON_Console_UnSelected);
				// Handlers decide what a node is by its Tag type. ManagementConsoleSettings means
				// a console node, WelneNexProjectSettings means a project node, and null means the
				// placeholder.
				consoleNode.Tag = managementConsoleSettings;

				//Set the tooltip text
				string tooltipText = Settings.ResourceManager.GetString("ToolTipConsole");
				// The tooltip is the resource prefix followed by the name; a prefix of "Console: "
				// and a name of "Main" give "Console: Main".
				managementConsoleSettings.ToolTipText = tooltipText + managementConsoleSettings.Name;
				foreach (WelneNex.API.Project project in managementConsoleSettings.ManagementConsole.Projects)
				{
					int NormalImageIndex	= ICON_Project_Selected;
					int SelectedImageIndex = ICON_Project_UnSelected;
					//if this is a library, skip it if using old version server
					if (project.IsLibrary)
					{
						// A library is left out when the server's scheme version is Scheme37 or
						// Scheme50. On newer schemes it is shown with the library icons.
						if( project.ManagementConsole.SchemeVersion == WelneNex.API.ManagementConsole.DatabaseSchemeVersion.Scheme37 || project.ManagementConsole.SchemeVersion == WelneNex.API.ManagementConsole.DatabaseSchemeVersion.Scheme50) {
							// Skipped libraries get no node at all, so they cannot be selected,
							// run or hovered.
							continue;
						}
						NormalImageIndex		= ICON_Library_Selected;
						SelectedImageIndex	= ICON_Library_UnSelected;
					}

					// Projects and libraries share this construction; only the icon pair picked
					// above differs.
					TreeNode projectNode = new TreeNode(project.Name, NormalImageIndex, SelectedImageIndex);
					WelneNexProjectSettings welneNexProjectSettings = new WelneNexProjectSettings();
					welneNexProjectSettings.Project = project;

					//Set the tooltip text
					string tooltipProjectText = Settings.ResourceManager.GetString("ToolTipProject");
					welneNexProjectSettings.ToolTipText = tooltipProjectText + project.Name;

					projectNode.Tag = welneNexProjectSettings;
					consoleNode.Nodes.Add(projectNode);
				}
				// Invoke blocks until the UI thread has added the node, so the node is in the tree
				// by the time the status bar is cleared.
				AddTreeNodeDelegate addTreeNodeDelegate = new AddTreeNodeDelegate(AddNodeOnCorrectThread);
				this.Invoke(addTreeNodeDelegate, new object[]{treeViewProjects.Nodes, consoleNode});
			}
			catch(Exception exp)
			{
				// The error node keeps the same Tag, so edit, remove and refresh still work on it.
				// Its tooltip carries the exception message, so hovering shows why the load
				// failed.
				string exceptionMessage = exp.Message;
				TreeNode consoleNode = new TreeNode(
					managementConsoleSettings.Name,
					ICON_ConsoleError_Selected,
					ICON_ConsoleError_UnSelected);
				consoleNode.Tag = managementConsoleSettings;
				//Set the tooltip text
				managementConsoleSettings.ToolTipText = exceptionMessage;

				AddTreeNodeDelegate addTreeNodeDelegate = new AddTreeNodeDelegate(AddNodeOnCorrectThread);
				this.Invoke(addTreeNodeDelegate, new object[]{treeViewProjects.Nodes, consoleNode});
			}

			BFConnect.ApplicationObject.StatusBar.Clear();

			//Remove the no consoles node, because we are about to add a console node
			if(treeViewProjects.Nodes.Contains(m_NoConsolesNode))
			{
				treeViewProjects.Nodes.Remove(m_NoConsolesNode);
			}
		}

		protected void
		AddConsole(ManagementConsoleSettings consoleToAdd)
		{
			// The console is stored in the settings before its node is built, so it stays saved
			// even if this load fails and only an error node appears.
			Settings.StaticSettings.AddManagementConsole(consoleToAdd);
			AddConsoleToProjectTree(consoleToAdd);
		}

		/// <summary>
		/// Target of AddTreeNodeDelegate. It runs on the UI thread when reached through Invoke.
		/// </summary>
		private void AddNodeOnCorrectThread(TreeNodeCollection nodes, TreeNode nodeToAdd)
		{
			nodes.Add(nodeToAdd);
		}

		public delegate void SelectFirstTreeNodeDelegate(TreeView currentTreeView);
		/// <summary>
		/// Selects the first child of the first console that has any children. Consoles that failed
		/// to load have no children and are passed over. For example, with console A failed and
		/// console B holding projects X and Y, X is selected; order follows the sorted tree.
		/// Setting SelectedNode raises AfterSelect, which loads that project's details.
		/// </summary>
		private void SelectNodeOnCorrectThread(TreeView currentTreeView)
		{
			try
			{
				foreach(TreeNode node in currentTreeView.Nodes)
				{
					if(node.Nodes.Count > 0)
					{
						this.treeViewProjects.SelectedNode = node.Nodes[0];
						break;
					}
				}
			}
			catch(Exception exp)
			{
				// Unlike most handlers here, this checks the logger for null before writing to it.
				if(BFConnect.Logger != null)
				{
					BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
						"{0}\r\n{1}", exp.Message, exp.StackTrace);
				}
			}
		}

		/// <summary>
		/// Removes a console and the underlying nodes from the tree
		/// </summary>
		protected void
		RemoveConsoleNode(TreeNode nodeToRemove)
		{
			// A null node is logged and ignored, leaving the tree and the settings unchanged.
			if(nodeToRemove == null)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error, "null node!");
				return;
			}

			// Only console nodes can be removed; a project node passed here is logged and left in
			// place.
			if(!(nodeToRemove.Tag is ManagementConsoleSettings))
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"Expected Build, had type: {0}", nodeToRemove.Tag.GetType().FullName);
				return;
			}
			ManagementConsoleSettings nodeConsoleSettings = (ManagementConsoleSettings)nodeToRemove.Tag;
			// If the settings store refuses the removal, the method returns before touching the
			// tree or the build viewer.
			bool bRemoved = Settings.StaticSettings.RemoveManagementConsole(nodeConsoleSettings, true);
			if(bRemoved == false)
			{
				return;
			}
			treeViewProjects.Nodes.Remove(nodeToRemove);
			// Removing the last console puts the placeholder back, so the tree is never left
			// blank.
			if(treeViewProjects.Nodes.Count == 0)
			{
				treeViewProjects.Nodes.Add(m_NoConsolesNode);
			}

			//Erase the data for this console from the binfo viewer
			if(BFConnect.StaticConnect.BuildInfo != null)
			{
				BFConnect.StaticConnect.BuildInfo.ClearBuildListForConsole(nodeConsoleSettings.ManagementConsole);
			}
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConsoleExplorer));
			this.imageListProjectExplorer = new System.Windows.Forms.ImageList(this.components);
			this.contextMenuProjectExplorer = new System.Windows.Forms.ContextMenu();
			this.menuItemNewConsole = new System.Windows.Forms.MenuItem();
			this.contextMenuProjectSelected = new System.Windows.Forms.ContextMenu();
			this.menuItemRunProject = new System.Windows.Forms.MenuItem();
			this.contextMenuConsoleSelected = new System.Windows.Forms.ContextMenu();
			this.menuItemEditConsoleSettings = new System.Windows.Forms.MenuItem();
			this.menuItemRemoveConsole = new System.Windows.Forms.MenuItem();
			this.menuItemRefreshData = new System.Windows.Forms.MenuItem();
			this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.treeViewProjects = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// imageListProjectExplorer
			// 
			this.imageListProjectExplorer.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListProjectExplorer.ImageSize")));
			this.imageListProjectExplorer.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListProjectExplorer.ImageStream")));
			this.imageListProjectExplorer.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// contextMenuProjectExplorer
			// 
			this.contextMenuProjectExplorer.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																															 this.menuItemNewConsole});
			this.contextMenuProjectExplorer.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("contextMenuProjectExplorer.RightToLeft")));
			// 
			// menuItemNewConsole
			// 
			this.menuItemNewConsole.Enabled = ((bool)(resources.GetObject("menuItemNewConsole.Enabled")));
			this.menuItemNewConsole.Index = 0;
			this.menuItemNewConsole.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemNewConsole.Shortcut")));
			this.menuItemNewConsole.ShowShortcut = ((bool)(resources.GetObject("menuItemNewConsole.ShowShortcut")));
			this.menuItemNewConsole.Text = resources.GetString("menuItemNewConsole.Text");
			this.menuItemNewConsole.Visible = ((bool)(resources.GetObject("menuItemNewConsole.Visible")));
			this.menuItemNewConsole.Click += new System.EventHandler(this.menuItemNewConsole_Click);
			// 
			// contextMenuProjectSelected
			// 
			this.contextMenuProjectSelected.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																this.menuItemRunProject});
			this.contextMenuProjectSelected.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("contextMenuProjectSelected.RightToLeft")));
			// 
			// menuItemRunProject
			// 
			this.menuItemRunProject.Enabled = ((bool)(resources.GetObject("menuItemRunProject.Enabled")));
			this.menuItemRunProject.Index = 0;
			this.menuItemRunProject.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemRunProject.Shortcut")));
			this.menuItemRunProject.ShowShortcut = ((bool)(resources.GetObject("menuItemRunProject.ShowShortcut")));
			this.menuItemRunProject.Text = resources.GetString("menuItemRunProject.Text");
			this.menuItemRunProject.Visible = ((bool)(resources.GetObject("menuItemRunProject.Visible")));
			this.menuItemRunProject.Click += new System.EventHandler(this.menuItemRunProject_Click);
			// 
			// contextMenuConsoleSelected
			// 
			this.contextMenuConsoleSelected.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																																 this.menuItemEditConsoleSettings,
																																 this.menuItemRemoveConsole,
																																 this.menuItemRefreshData});
			this.contextMenuConsoleSelected.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("contextMenuConsoleSelected.RightToLeft")));
			// 
			// menuItemEditConsoleSettings
			// 
			this.menuItemEditConsoleSettings.Enabled = ((bool)(resources.GetObject("menuItemEditConsoleSettings.Enabled")));
			this.menuItemEditConsoleSettings.Index = 0;
			this.menuItemEditConsoleSettings.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemEditConsoleSettings.Shortcut")));
			this.menuItemEditConsoleSettings.ShowShortcut = ((bool)(resources.GetObject("menuItemEditConsoleSettings.ShowShortcut")));
			this.menuItemEditConsoleSettings.Text = resources.GetString("menuItemEditConsoleSettings.Text");
			this.menuItemEditConsoleSettings.Visible = ((bool)(resources.GetObject("menuItemEditConsoleSettings.Visible")));
			this.menuItemEditConsoleSettings.Click += new System.EventHandler(this.menuItemEditConsoleSettings_Click);
			// 
			// menuItemRemoveConsole
			// 
			this.menuItemRemoveConsole.Enabled = ((bool)(resources.GetObject("menuItemRemoveConsole.Enabled")));
			this.menuItemRemoveConsole.Index = 1;
			this.menuItemRemoveConsole.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemRemoveConsole.Shortcut")));
			this.menuItemRemoveConsole.ShowShortcut = ((bool)(resources.GetObject("menuItemRemoveConsole.ShowShortcut")));
			this.menuItemRemoveConsole.Text = resources.GetString("menuItemRemoveConsole.Text");
			this.menuItemRemoveConsole.Visible = ((bool)(resources.GetObject("menuItemRemoveConsole.Visible")));
			this.menuItemRemoveConsole.Click += new System.EventHandler(this.menuItemRemoveConsole_Click);
			// 
			// menuItemRefreshData
			// 
			this.menuItemRefreshData.Enabled = ((bool)(resources.GetObject("menuItemRefreshData.Enabled")));
			this.menuItemRefreshData.Index = 2;
			this.menuItemRefreshData.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemRefreshData.Shortcut")));
			this.menuItemRefreshData.ShowShortcut = ((bool)(resources.GetObject("menuItemRefreshData.ShowShortcut")));
			this.menuItemRefreshData.Text = resources.GetString("menuItemRefreshData.Text");
			this.menuItemRefreshData.Visible = ((bool)(resources.GetObject("menuItemRefreshData.Visible")));
			this.menuItemRefreshData.Click += new System.EventHandler(this.menuItemRefreshData_Click);
			// 
			// treeViewProjects
			// 
			this.treeViewProjects.AccessibleDescription = resources.GetString("treeViewProjects.AccessibleDescription");
			this.treeViewProjects.AccessibleName = resources.GetString("treeViewProjects.AccessibleName");
			this.treeViewProjects.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("treeViewProjects.Anchor")));
			this.treeViewProjects.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("treeViewProjects.BackgroundImage")));
			this.treeViewProjects.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("treeViewProjects.Dock")));
			this.treeViewProjects.Enabled = ((bool)(resources.GetObject("treeViewProjects.Enabled")));
			this.treeViewProjects.Font = ((System.Drawing.Font)(resources.GetObject("treeViewProjects.Font")));
			this.treeViewProjects.ImageIndex = ((int)(resources.GetObject("treeViewProjects.ImageIndex")));
			this.treeViewProjects.ImageList = this.imageListProjectExplorer;
			this.treeViewProjects.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("treeViewProjects.ImeMode")));
			this.treeViewProjects.Indent = ((int)(resources.GetObject("treeViewProjects.Indent")));
			this.treeViewProjects.ItemHeight = ((int)(resources.GetObject("treeViewProjects.ItemHeight")));
			this.treeViewProjects.Location = ((System.Drawing.Point)(resources.GetObject("treeViewProjects.Location")));
			this.treeViewProjects.Name = "treeViewProjects";
			this.treeViewProjects.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("treeViewProjects.RightToLeft")));
			this.treeViewProjects.SelectedImageIndex = ((int)(resources.GetObject("treeViewProjects.SelectedImageIndex")));
			this.treeViewProjects.ShowLines = false;
			this.treeViewProjects.Size = ((System.Drawing.Size)(resources.GetObject("treeViewProjects.Size")));
			this.treeViewProjects.Sorted = true;
			this.treeViewProjects.TabIndex = ((int)(resources.GetObject("treeViewProjects.TabIndex")));
			this.treeViewProjects.Text = resources.GetString("treeViewProjects.Text");
			this.m_ToolTip.SetToolTip(this.treeViewProjects, resources.GetString("treeViewProjects.ToolTip"));
			this.treeViewProjects.Visible = ((bool)(resources.GetObject("treeViewProjects.Visible")));
			this.treeViewProjects.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeViewProjects_MouseUp);
			this.treeViewProjects.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeViewProjects_KeyUp);
			this.treeViewProjects.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewProjects_AfterSelect);
			this.treeViewProjects.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.treeViewProjects_HelpRequested);
			this.treeViewProjects.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeViewProjects_MouseMove);
			// 
			// ConsoleExplorer
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.treeViewProjects);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "ConsoleExplorer";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.m_ToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ConsoleExplorer_HelpRequested);
			this.ResumeLayout(false);

		}
		#endregion

		#region Context Menu Code

		/// <summary>
		/// Only a right button release is handled; the node under the pointer decides which of the
		/// three context menus appears.
		/// </summary>
		private void treeViewProjects_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button != System.Windows.Forms.MouseButtons.Right)
			{
				return;
			}
			Point mousePoint = new Point(e.X, e.Y);
			// Stored here for the menu handlers that run after the user picks an item.
			m_CurrentlySelectedNode = treeViewProjects.GetNodeAt(mousePoint);
			// Empty space and the placeholder both lead to the new-console menu.
			if(m_CurrentlySelectedNode == null || m_CurrentlySelectedNode.Tag == null)
			{
				contextMenuProjectExplorer.Show(this, mousePoint);
				return;
			}
			// A console right-click shows its menu without changing the tree's selection.
			if(m_CurrentlySelectedNode.Tag is ManagementConsoleSettings)
			{
				contextMenuConsoleSelected.Show(this, mousePoint);
				return;
			}
			if(m_CurrentlySelectedNode.Tag is WelneNexProjectSettings)
			{
				// For a project, the node is also selected, which raises AfterSelect and loads the
				// project's details.
				contextMenuProjectSelected.Show(this, mousePoint);
				treeViewProjects.SelectedNode = m_CurrentlySelectedNode;
				return;
			}
			// A Tag of any other type is logged, and no menu is shown.
			BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"Expected Console or Project, had type: {0}", m_CurrentlySelectedNode.Tag.GetType().FullName);
		}

		////////////////////////////////////////////////////////////////////////////////
		// Add New Console Code
		////////////////////////////////////////////////////////////////////////////////

		private void menuItemNewConsole_Click(object sender, System.EventArgs e)
		{
			// Any failure while adding a console is logged rather than passed on to the host.
			try
			{
				AddNewConsole();
			}
			catch(Exception exp)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"{0}\r\n{1}", exp.Message, exp.StackTrace);
			}
		}


		////////////////////////////////////////////////////////////////////////////////
		// End New Console Code
		////////////////////////////////////////////////////////////////////////////////



		////////////////////////////////////////////////////////////////////////////////
		// Run Project Code
		////////////////////////////////////////////////////////////////////////////////

		private void menuItemRunProject_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Acts on the node from the last right-click, not necessarily the current
				// selection.
				if(m_CurrentlySelectedNode == null)
				{
					BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error, "empty node!");
					return;
				}
				if(!(m_CurrentlySelectedNode.Tag is WelneNexProjectSettings))
				{
					BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
						"Expected Project, had type: {0}", m_CurrentlySelectedNode.Tag.GetType().FullName);
					return;
				}
				//Fire the build
				WelneNexProjectSettings welneNexProjectSettings =
					(WelneNexProjectSettings)m_CurrentlySelectedNode.Tag;

				bool bIsLibrary = welneNexProjectSettings.Project.IsLibrary;
				// Starting the build returns a Build object, which is then handed to whichever
				// build display is open.
				WelneNex.API.Build			build = welneNexProjectSettings.Project.FireBuild();

				// The build-info viewer takes priority. Without it, the build log loads the build
				// if the log exists; with neither, the build still runs but nothing displays it.
				if(BFConnect.StaticConnect.BuildInfo == null)
				{
					if(BFConnect.StaticConnect.BuildLog != null)
					{
						BFConnect.StaticConnect.BuildLog.LoadBuildData(build);
					}
					return;
				}
				BFConnect.StaticConnect.BuildInfo.AddBuildToListView(build);
			}
			catch(Exception exp)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"{0}\r\n{1}", exp.Message, exp.StackTrace);
			}
		}


		////////////////////////////////////////////////////////////////////////////////
		// End Run Project Code
		////////////////////////////////////////////////////////////////////////////////



		////////////////////////////////////////////////////////////////////////////////
		// Refersh Data Code
		////////////////////////////////////////////////////////////////////////////////

		private void RefreshSelectedConsoleData()
		{
			// Rebuilds the children of m_CurrentlySelectedNode from a fresh server refresh.
			// Callers must set that field first; F5 and the context menu both do.
			if(m_CurrentlySelectedNode == null)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error, "null node");
				return;
			}
			if(!(m_CurrentlySelectedNode.Tag is ManagementConsoleSettings))
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"Expected Console, had type: {0}", m_CurrentlySelectedNode.Tag.GetType().FullName);
				return;
			}

			ManagementConsoleSettings selectedConsoleSettings = (ManagementConsoleSettings)m_CurrentlySelectedNode.Tag;

			//Set name (in case it changed)
			if(m_CurrentlySelectedNode.Text != selectedConsoleSettings.Name) {
				// The node text follows the settings name, so a rename made in the edit dialog
				// appears here.
				m_CurrentlySelectedNode.Text = selectedConsoleSettings.Name;
			}


			// Children are cleared before the refresh, so a failed refresh leaves the console with
			// no project nodes, only error icons.
			m_CurrentlySelectedNode.Nodes.Clear();

			BFConnect.ApplicationObject.StatusBar.Animate(true, EnvDTE.vsStatusAnimation.vsStatusAnimationSync);
			BFConnect.ApplicationObject.StatusBar.Text = string.Format(
				Settings.ResourceManager.GetString("StatusBarLoadingConsoleText"),
				selectedConsoleSettings.Name);

			// Callers may already hold their own BeginUpdate. WinForms counts nested BeginUpdate
			// calls, so redrawing resumes only after the outer EndUpdate.
			treeViewProjects.BeginUpdate();
			try
			{
				//Refresh the data
				selectedConsoleSettings.ManagementConsole.Refresh();
				//Set the icon for the console node
				if(m_CurrentlySelectedNode.ImageIndex != ICON_Console_Selected) {
					m_CurrentlySelectedNode.ImageIndex = ICON_Console_Selected;
				}
				if(m_CurrentlySelectedNode.SelectedImageIndex != ICON_Console_UnSelected) {
					m_CurrentlySelectedNode.SelectedImageIndex = ICON_Console_UnSelected;
				}
				//Add the Projects
				foreach (WelneNex.API.Project project in selectedConsoleSettings.ManagementConsole.Projects)
				{
					// The same filtering as at load: libraries are omitted on Scheme37 and
					// Scheme50 and get library icons otherwise.
					int NormalImageIndex		= ICON_Project_Selected;
					int SelectedImageIndex	= ICON_Project_UnSelected;
					//if this is a library, skip it if using old version server
					if (project.IsLibrary)
					{
						// As at load: left out on Scheme37 or Scheme50, shown with the library icons
						// on newer schemes.
						if( project.ManagementConsole.SchemeVersion == WelneNex.API.ManagementConsole.DatabaseSchemeVersion.Scheme37 || project.ManagementConsole.SchemeVersion == WelneNex.API.ManagementConsole.DatabaseSchemeVersion.Scheme50) {
							continue;
						}
						NormalImageIndex		= ICON_Library_Selected;
						SelectedImageIndex	= ICON_Library_UnSelected;
					}

					TreeNode	projectNode			= new TreeNode(
							project.Name, NormalImageIndex, SelectedImageIndex);
					WelneNexProjectSettings welneNexProjectSettings = new WelneNexProjectSettings();
					welneNexProjectSettings.Project = project;

					//Set the tooltip text
					string tooltipProjectText = Settings.ResourceManager.GetString("ToolTipProject");
					welneNexProjectSettings.ToolTipText = tooltipProjectText + project.Name;

					projectNode.Tag = welneNexProjectSettings;

					AddTreeNodeDelegate addTreeNodeDelegate = new AddTreeNodeDelegate(AddNodeOnCorrectThread);
					// Each project is inserted under the console node through Invoke, one call per
					// project.
					this.Invoke(addTreeNodeDelegate, new object[]{m_CurrentlySelectedNode.Nodes, projectNode});
				}

				//Set the tooltip text and delete any error message
				string tooltipText = Settings.ResourceManager.GetString("ToolTipConsole");
				// Overwrites any exception message an earlier failure left in the tooltip.
				selectedConsoleSettings.ToolTipText = tooltipText + selectedConsoleSettings.Name;
			}
			catch (Exception exp)
			{
				//Set the icon for the console node
				if(m_CurrentlySelectedNode.ImageIndex != ICON_ConsoleError_Selected) {
					// Error icons mark the console, and the exception message becomes its tooltip
					// text.
					m_CurrentlySelectedNode.ImageIndex = ICON_ConsoleError_Selected;
				}
				if(m_CurrentlySelectedNode.SelectedImageIndex != ICON_ConsoleError_UnSelected) {
					m_CurrentlySelectedNode.SelectedImageIndex = ICON_ConsoleError_UnSelected;
				}
				//Set the tooltip text
				selectedConsoleSettings.ToolTipText = exp.Message;
			}
			// The catch swallows the exception, so this EndUpdate and the status bar reset run
			// after both success and failure.
			treeViewProjects.EndUpdate();
			BFConnect.ApplicationObject.StatusBar.Clear();
			BFConnect.ApplicationObject.StatusBar.Animate(false, EnvDTE.vsStatusAnimation.vsStatusAnimationSync);
		}
		////////////////////////////////////////////////////////////////////////////////
		// End Refresh Data Code
		////////////////////////////////////////////////////////////////////////////////



		////////////////////////////////////////////////////////////////////////////////
		// Edit Console Settings Code
		////////////////////////////////////////////////////////////////////////////////

		private void menuItemEditConsoleSettings_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Works on the console from the last right-click; any other node kind is logged
				// and ignored.
				if(m_CurrentlySelectedNode == null)
				{
					BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error, "null node.");
					return;
				}
				if(!(m_CurrentlySelectedNode.Tag is ManagementConsoleSettings))
				{
					BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
						"Expected Console, had type: {0}", m_CurrentlySelectedNode.Tag.GetType().FullName);
					return;
				}
				ManagementConsoleSettings nodeConsoleSettings = (ManagementConsoleSettings)m_CurrentlySelectedNode.Tag;

				//Start the edit properties form
				string title = Settings.ResourceManager.GetString("EditConsoleEditTitle");
				EditConsolePropertiesForm consoleEditForm = new EditConsolePropertiesForm(title, nodeConsoleSettings);
				// The dialog is modal and is disposed as soon as it closes. Only OK continues; any
				// other result leaves settings and tree unchanged.
				DialogResult res = consoleEditForm.ShowDialog();
				consoleEditForm.Dispose();
				if(res != DialogResult.OK)
				{
					return;
				}
				// Marks the settings as changed so the edited console values count as unsaved.
				Settings.StaticSettings.ClassDataDirty = true;

				//Refresh the data for the current console
				treeViewProjects.BeginUpdate();
				// Refreshing first updates the node text to the possibly new name. The removal and
				// re-add below depend on that text.
				RefreshSelectedConsoleData();

				//Resort because the name may have changed
				treeViewProjects.Nodes.Remove(m_CurrentlySelectedNode);
				treeViewProjects.Nodes.Add(m_CurrentlySelectedNode);
				treeViewProjects.EndUpdate();
			}
			catch(Exception exp)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"{0}\r\n{1}", exp.Message, exp.StackTrace);
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		// End Edit Console Code
		////////////////////////////////////////////////////////////////////////////////



		////////////////////////////////////////////////////////////////////////////////
		// Remove Console Code
		////////////////////////////////////////////////////////////////////////////////
		private void menuItemRemoveConsole_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Passes the last right-clicked node; RemoveConsoleNode checks for null and for a
				// console Tag.
				RemoveConsoleNode(m_CurrentlySelectedNode);
			}
			catch(Exception exp)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"{0}\r\n{1}", exp.Message, exp.StackTrace);
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		// End Remove Console Code
		////////////////////////////////////////////////////////////////////////////////


		////////////////////////////////////////////////////////////////////////////////
		// Refersh Data Code
		////////////////////////////////////////////////////////////////////////////////
		private void menuItemRefreshData_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Run on the UI thread, as F5 does: the refresh rewrites the console's nodes and reads
				// the node last right-clicked.
				RefreshSelectedConsoleData();
			}
			catch(Exception exp)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"{0}\r\n{1}", exp.Message, exp.StackTrace);
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		// End Refresh Data Code
		////////////////////////////////////////////////////////////////////////////////

		private void treeViewProjects_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			try
			{
				// Only project selections do anything; selecting a console or the placeholder
				// returns without logging.
				TreeNode selectedNode = treeViewProjects.SelectedNode;
				if(selectedNode == null)
				{
					BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error, "null node.");
					return;
				}
				if(!(selectedNode.Tag is WelneNexProjectSettings))
				{
					return;
				}
				WelneNexProjectSettings projectSettings = (WelneNexProjectSettings)selectedNode.Tag;

				// Without the build-info viewer, project details have nowhere to go, so this is
				// logged and skipped.
				if(BFConnect.StaticConnect.BuildInfo == null)
				{
					BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error, "BuildInfo is null.");
					return;
				}
				BFConnect.StaticConnect.BuildInfo.LoadProjectInfo(projectSettings.Project, false);
			}
			catch(Exception exp)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"{0}\r\n{1}", exp.Message, exp.StackTrace);
			}
		}

		private void treeViewProjects_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				// Mouse moves within the same node, or across empty space, return early because
				// the tip node is unchanged.
				TreeNode newTipNode = treeViewProjects.GetNodeAt(e.X, e.Y);
				if(m_CurrentTipNode == newTipNode)
				{
					return;
				}

				m_CurrentTipNode = newTipNode;
				// The tooltip is switched off while its text is replaced and switched back on
				// after the try/catch, whether or not logging ran.
				m_ToolTip.Active = false;
				if(m_CurrentTipNode == null)
				{
					// Empty space and the placeholder node share the whitespace tooltip text.
					string tooltipText = Settings.ResourceManager.GetString("ToolTipConsoleExplorerWhiteSpace");
					m_ToolTip.SetToolTip(treeViewProjects, tooltipText);
				}
				else if(m_CurrentTipNode.Tag == null)
				{
					string tooltipText = Settings.ResourceManager.GetString("ToolTipConsoleExplorerWhiteSpace");
					m_ToolTip.SetToolTip(treeViewProjects, tooltipText);
				}
				else if(m_CurrentTipNode.Tag is WelneNexProjectSettings)
				{
					WelneNexProjectSettings welneNexProjectSettings =
						(WelneNexProjectSettings)m_CurrentTipNode.Tag;
					m_ToolTip.SetToolTip(treeViewProjects, welneNexProjectSettings.ToolTipText);
				}
				else if(m_CurrentTipNode.Tag is ManagementConsoleSettings)
				{
					ManagementConsoleSettings nodeConsoleSettings =
						(ManagementConsoleSettings)m_CurrentTipNode.Tag;
					m_ToolTip.SetToolTip(treeViewProjects, nodeConsoleSettings.ToolTipText);
				}
				else
				{
					BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
						"Expected Console or Project, had type: {0}", m_CurrentTipNode.Tag.GetType().FullName);
				}
			}
			catch(Exception exp)
			{
				if(BFConnect.Logger != null)
				{
					BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
						"{0}\r\n{1}", exp.Message, exp.StackTrace);
				}
			}
			m_ToolTip.Active = true;
		}

		/// <summary>
		/// F5 refreshes the console that holds keyboard focus in the tree; a project or placeholder
		/// selection does nothing.
		/// </summary>
		private void treeViewProjects_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				if(e.KeyCode == Keys.F5)
				{
					e.Handled = true;
					// Copies the keyboard selection into the field RefreshSelectedConsoleData
					// reads.
					m_CurrentlySelectedNode = treeViewProjects.SelectedNode;
					if(m_CurrentlySelectedNode.Tag is ManagementConsoleSettings)
					{
						treeViewProjects.BeginUpdate();
						RefreshSelectedConsoleData();
						treeViewProjects.EndUpdate();
					}
				}
			}
			catch(Exception exp)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"{0}\r\n{1}", exp.Message, exp.StackTrace);
			}
		}


		/// <summary>
		/// Each saved console is refreshed one after another, so load time grows with the number of
		/// consoles. The node selection and the placeholder insertion go through Invoke like the
		/// console nodes.
		/// </summary>
		private void
		LoadSlowUIComponents()
		{
			//Add saved management consoles to tree view
			foreach(ManagementConsoleSettings managementConsoleSettings in Settings.StaticSettings.ManagementConsoleList)
			{
				AddConsoleToProjectTree(managementConsoleSettings);
			}

			// Runs after all consoles have been added, so it can find the first console with
			// projects.
			SelectFirstTreeNodeDelegate selectFirstTreeNodeDelegate =
				new SelectFirstTreeNodeDelegate(this.SelectNodeOnCorrectThread);
			this.Invoke(selectFirstTreeNodeDelegate, new object[]{treeViewProjects});


			//If no projects were added, add the no project text
			if(treeViewProjects.Nodes.Count == 0)
			{
				AddTreeNodeDelegate addTreeNodeDelegate = new AddTreeNodeDelegate(AddNodeOnCorrectThread);
				this.Invoke(addTreeNodeDelegate, new object[]{treeViewProjects.Nodes, m_NoConsolesNode});
			}
		}


		/// <summary>
		/// F1 on the tree and F1 on the control open the same help topic.
		/// </summary>
		private void treeViewProjects_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			try
			{
				BFConnect.ShowHelp("WelneNex_ConsoleExplorer");
				// Marking the event handled stops it from bubbling to the parent control after
				// help is shown.
				hlpevent.Handled = true;
			}
			catch(Exception exp)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"{0}\r\n{1}", exp.Message, exp.StackTrace);
			}
		}

		/// <summary>
		/// Covers F1 when focus is on the control itself rather than on the tree.
		/// </summary>
		private void ConsoleExplorer_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			try
			{
				BFConnect.ShowHelp("WelneNex_ConsoleExplorer");
				hlpevent.Handled = true;
			}
			catch(Exception exp)
			{
				BFConnect.Logger.WriteString(Utils.GenericLogger.LogSeverity.Error,
					"{0}\r\n{1}", exp.Message, exp.StackTrace);
			}
		}


		#endregion






	}
}
