using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EnvDTE;
using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
    /// <summary>
    /// Summary description for ConsoleExplorer.
    /// </summary>
    [GuidAttribute("3618DF43-E529-46f9-AA5F-6C3A4B38B2D1")]
    public class ConsoleExplorer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Holds the most recently constructed explorer, because every constructor call overwrites
        /// it.
        /// </summary>
        public static ConsoleExplorer s_ConsoleExplorer = null;

        /// <summary>
        /// These indices address images in imageListProjectExplorer by position, so they must
        /// follow the order of the images in the resource stream. Selected and unselected images
        /// sit in adjacent pairs, and the last index is the placeholder shown when no consoles
        /// exist.
        /// </summary>
        private static readonly int ICON_Console_Selected = (int)0;
        private static readonly int ICON_Console_UnSelected = (int)1;
        private static readonly int ICON_ConsoleError_Selected = (int)2;
        private static readonly int ICON_ConsoleError_UnSelected = (int)3;
        private static readonly int ICON_Project_Selected = (int)4;
        private static readonly int ICON_Project_UnSelected = (int)5;
        private static readonly int ICON_Library_Selected = (int)6;
        private static readonly int ICON_Library_UnSelected = (int)7;
        private static readonly int ICON_No_Consoles = (int)8;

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

        private TreeNode m_CurrentlySelectedNode = null;
        private TreeNode m_CurrentTipNode = null;
        private System.Windows.Forms.ToolTip m_ToolTip;
        private TreeView treeViewProjects;
        private TreeNode m_NoConsolesNode;

        public ConsoleExplorer()
        {
            s_ConsoleExplorer = this;

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Create the tooltip object as a topmost tool tip.
            Utils.ToolTipHelper.CreateTopMostToolTip( m_ToolTip, this );

            string tipText = Settings.ResourceManager.GetString("ToolTipConsoleExplorerWhiteSpace");
            m_ToolTip.SetToolTip( this.treeViewProjects, tipText );

            string theText = Settings.ResourceManager.GetString( "NoConsoleNodes" );
            // The placeholder node has no Tag. A null Tag is what sends a right-click on it to the
            // add-console menu and gives it the whitespace tooltip, so it must stay untagged.
            m_NoConsolesNode = new TreeNode( theText, ICON_No_Consoles, ICON_No_Consoles );
        }

        /// <summary>
        /// This runs on the background thread started by LoadProjectInfo, and also on the caller's
        /// thread when AddConsole is used. The console node and its children are built while
        /// detached from the tree, and only the finished node is handed to the UI thread through
        /// Invoke.
        /// </summary>
        protected void AddConsoleToProjectTree( ManagementConsoleSettings consoleSettings )
        {
            BFConnect.ApplicationObject.StatusBar.Text = String.Format( Settings.ResourceManager.GetString( "StatusBarLoadingConsoleText" ), consoleSettings.Name );

            TreeNode consoleNode;
            string resourceName;
            int selectIndex, unselectIndex;
            TreeNode currentProject;
            WelneNexProjectSettings bfProject;
            string projectToolTipText;
            AddTreeNodeDelegate addNodeDelegate;

            try
            {
                // Identify this client to the console as the plugin rather than as a web client.
                Utils.InternalAPIAccess.SetConsoleClientString( consoleSettings.ManagementConsole, "VSNetPlugin" );
                // The console is refreshed before Projects is read. If the refresh or the
                // enumeration throws, the whole console becomes an error node instead of a partly
                // filled one.
                consoleSettings.ManagementConsole.Refresh();

                consoleNode = new TreeNode( consoleSettings.Name, ICON_Console_Selected, ICON_Console_UnSelected );
                consoleNode.Tag = consoleSettings;

                resourceName = Settings.ResourceManager.GetString( "ToolTipConsole" );
                consoleSettings.ToolTipText = resourceName + consoleSettings.Name;

                // Add the projects to the tree node.
                foreach ( WelneNex.API.Project project in consoleSettings.ManagementConsole.Projects )
                {
                    selectIndex = ICON_Project_Selected;
                    unselectIndex = ICON_Project_UnSelected;
                    // On the two scheme versions tested here, library projects are skipped
                    // entirely. On later versions they are listed with the library icons.
                    if ( project.IsLibrary )
                    {
                        // Handle old 3.2 libraries
                        if ( project.ManagementConsole.SchemeVersion == WelneNex.API.ManagementConsole.DatabaseSchemeVersion.Version_3SP2 ||
                             project.ManagementConsole.SchemeVersion == WelneNex.API.ManagementConsole.DatabaseSchemeVersion.Version_x3SP1 )
                        {
                            continue;
                        }
                        
                        selectIndex = ICON_Library_Selected;
                        unselectIndex = ICON_Library_UnSelected;
                    }

                    // Create a node for the project.
                    currentProject = new TreeNode( project.Name, selectIndex, unselectIndex );
                    bfProject = new WelneNexProjectSettings();
                    bfProject.Project = project;
                    projectToolTipText = Settings.ResourceManager.GetString( "ToolTipProject" );
                    bfProject.ToolTipText = projectToolTipText + project.Name;
                    currentProject.Tag = bfProject;
                    consoleNode.Nodes.Add( currentProject );
                }

                addNodeDelegate = new AddTreeNodeDelegate(AddNodeOnCorrectThread);
                // Invoke is synchronous, so this waits until the UI thread has added the node. The
                // tree is sorted, so the node takes its place by name and not by load order.
                base.Invoke( addNodeDelegate, new object[] { this.treeViewProjects.Nodes, consoleNode } );
            }
            catch ( System.Exception theException )
            {
                // The error node keeps the settings as its Tag, so the edit, remove and refresh
                // menus still work on a console that failed to load. Its tooltip shows the
                // exception message.
                consoleNode = new TreeNode( consoleSettings.Name, ICON_ConsoleError_Selected, ICON_ConsoleError_UnSelected );
                consoleNode.Tag = consoleSettings;
                string exceptionMessage = theException.Message;
                consoleSettings.ToolTipText = exceptionMessage;

                addNodeDelegate = new AddTreeNodeDelegate(AddNodeOnCorrectThread);
                base.Invoke( addNodeDelegate, new object[] { this.treeViewProjects.Nodes, consoleNode } );
            }

            BFConnect.ApplicationObject.StatusBar.Clear();

            // Once any console node exists, the "no consoles" placeholder is taken out of the
            // tree.
            if ( treeViewProjects.Nodes.Contains( m_NoConsolesNode ) )
            {
                treeViewProjects.Nodes.Remove( m_NoConsolesNode );
            }
        }

        /// <summary>
        /// The console is stored in the settings first and only then loaded into the tree. If
        /// loading fails, the console is still kept and appears as an error node.
        /// </summary>
        protected void AddConsole( ManagementConsoleSettings consoleToAdd )
        {
            Settings.StaticSettings.AddManagementConsole( consoleToAdd );

            AddConsoleToProjectTree( consoleToAdd );
        }

        private void AddNodeOnCorrectThread( TreeNodeCollection nodes, TreeNode nodeToAdd )
        {
            nodes.Add( nodeToAdd );
        }

        /// <summary>
        /// Selects the first child of the first console that has any children, and skips consoles
        /// with no projects. When no console has children, nothing is selected.
        /// </summary>
        private void SelectNodeOnCorrectThread( TreeView currentTreeView )
        {
            try
            {
                foreach ( TreeNode node in currentTreeView.Nodes )
                {
                    if ( node.Nodes.Count > 0 )
                    {
                        this.treeViewProjects.SelectedNode = node.Nodes[0];
                        break;
                    }
                }
            }
            catch ( System.Exception e )
            {
                if ( BFConnect.Logger != null )
                {
                    BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", e.Message, e.StackTrace );
                }
            }
        }

        protected void RemoveConsoleNode( TreeNode nodeToRemove )
        {
            if ( nodeToRemove == null )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Error, "null node!" );
                return;
            }

            if ( !(nodeToRemove.Tag is ManagementConsoleSettings) )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "Expected Build, had type: {0}", nodeToRemove.Tag.GetType().FullName );
                return;
            }

            // Only console nodes reach this point. Project nodes and the placeholder are rejected
            // by the checks above.
            ManagementConsoleSettings settingsToRemove = (ManagementConsoleSettings)nodeToRemove.Tag;

            // Remove consoles in the settings object.
            bool removed = Settings.StaticSettings.RemoveManagementConsole( settingsToRemove, true );

            // If we aren't dumping our project from the tool window, don't touch it.
            if ( removed == false )
            {
                return;
            }

            // If we got a console, remove it from the tree.
            this.treeViewProjects.Nodes.Remove( nodeToRemove );

            // If there are no projects, add our dummy node back.
            if ( this.treeViewProjects.Nodes.Count == 0 )
            {
                // Removing the last console brings the placeholder back, so the tree is never left
                // empty.
                this.treeViewProjects.Nodes.Add( this.m_NoConsolesNode );
            }

            // Also clear it from any builds that are in the build history.
            if ( BFConnect.StaticConnect.BuildInfo != null )
            {
                // Builds belonging to the removed console are dropped from the build history view,
                // if that view exists.
                BFConnect.StaticConnect.BuildInfo.ClearBuildListForConsole( settingsToRemove.ManagementConsole );
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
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
            this.menuItemNewConsole.Click += new System.EventHandler(this.menuItemAddConsole_Click);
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
            this.treeViewProjects.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseUp);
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

        private void treeView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only a right-click selects a node and opens a context menu. Left-clicks are handled
            // by the tree's own selection.
            if ( e.Button != System.Windows.Forms.MouseButtons.Right )
            {
                return;
            }

            Point p = new Point( e.X, e.Y );
            // The right-clicked node is remembered here and later read by the menu handlers and
            // the F5 handler, so they act on this node and not on the tree's selection.
            this.m_CurrentlySelectedNode = this.treeViewProjects.GetNodeAt( p );

            if ( this.m_CurrentlySelectedNode == null || this.m_CurrentlySelectedNode.Tag == null )
            {
                this.contextMenuProjectExplorer.Show( this, p );
            }
            else if ( this.m_CurrentlySelectedNode.Tag is ManagementConsoleSettings )
            {
                this.contextMenuConsoleSelected.Show( this, p );
            }
            else if ( this.m_CurrentlySelectedNode.Tag is WelneNexProjectSettings )
            {
                this.contextMenuProjectSelected.Show( this, p );
                // A right-clicked project is also selected, which fires AfterSelect and loads its
                // info. A right-clicked console is not selected.
                this.treeViewProjects.SelectedNode = this.m_CurrentlySelectedNode;
            }
            else
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "Expected Console or Project, had type: {0}", this.m_CurrentlySelectedNode.Tag.GetType().FullName );	
            }
        }

        private void menuItemAddConsole_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.AddNewConsole();
            }
            catch ( System.Exception theException )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", theException.Message, theException.StackTrace );
            }
        }

        /// <returns>True if a user configured a new console, false if they cancelled</returns>
        public bool AddNewConsole()
        {
            // A fresh console is edited in the dialog and is added only when the dialog returns
            // OK. On cancel it is discarded, and nothing reaches the settings or the tree.
            ManagementConsoleSettings newConsoleSettings = new ManagementConsoleSettings();
            newConsoleSettings.ManagementConsole = new WelneNex.API.ManagementConsole();

            string titleString = Settings.ResourceManager.GetString( "EditConsoleNewTitle" );
            EditConsolePropertiesForm editForm = new EditConsolePropertiesForm( titleString, newConsoleSettings );
            DialogResult editResult = editForm.ShowDialog();
            // The dialog result is captured before the form is disposed, so disposal does not
            // affect the check below.
            editForm.Dispose();

            if ( editResult != System.Windows.Forms.DialogResult.OK )
            {
                return false;
            }

            this.AddConsole( newConsoleSettings );

            return true;
        }

        private void menuItemRunProject_Click(object sender, System.EventArgs e)
        {
            try
            {
                if ( this.m_CurrentlySelectedNode == null )
                {
                    BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Error, "empty node!" );
                    return;
                }

                if ( !(this.m_CurrentlySelectedNode.Tag is WelneNexProjectSettings) )
                {
                    BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "Expected Project, had type: {0}", this.m_CurrentlySelectedNode.Tag.GetType().FullName );
                    return;
                }

                WelneNexProjectSettings theBFProject = (WelneNexProjectSettings)this.m_CurrentlySelectedNode.Tag;
                bool isLibrary = theBFProject.Project.IsLibrary;

                // The started build goes to the build list when BuildInfo exists. Otherwise it
                // goes to the build log, if that exists, and if neither exists it is dropped.
                WelneNex.API.Build theBuild = theBFProject.Project.FireBuild();

                if (BFConnect.StaticConnect.BuildInfo == null)
                {
                    if (BFConnect.StaticConnect.BuildLog != null)
                    {
                        BFConnect.StaticConnect.BuildLog.LoadBuildData( theBuild );
                    }
                }
                else
                {
                    BFConnect.StaticConnect.BuildInfo.AddBuildToListView( theBuild );
                }

            }
            catch ( System.Exception theException )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", theException.Message, theException.StackTrace );
            }
        }

        /// <summary>
        /// Rebuilds the children of the last right-clicked console. It is called on the UI thread
        /// from the edit and F5 handlers, and on a worker thread from the refresh menu item. Unlike
        /// the initial load, it re-adds only non-library projects.
        /// </summary>
        private void RefreshSelectedConsoleData()
        {
            if ( this.m_CurrentlySelectedNode == null )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Error, "null node" );
                return;
            }

            if ( !(m_CurrentlySelectedNode.Tag is ManagementConsoleSettings) )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "Expected Console, had type: {0}", this.m_CurrentlySelectedNode.Tag.GetType().FullName );	
                return;
            }

            ManagementConsoleSettings consoleToEdit = (ManagementConsoleSettings)this.m_CurrentlySelectedNode.Tag;

            // The node text is brought back in line with the settings after an edit has renamed
            // the console.
            if ( this.m_CurrentlySelectedNode.Text != consoleToEdit.Name )
            {
                this.m_CurrentlySelectedNode.Text = consoleToEdit.Name;
            }

            // Old children are cleared before the refresh. If the refresh fails, the console is
            // left with no children and an error icon.
            this.m_CurrentlySelectedNode.Nodes.Clear();

            BFConnect.ApplicationObject.StatusBar.Animate( true, vsStatusAnimation.vsStatusAnimationSync );
            BFConnect.ApplicationObject.StatusBar.Text = String.Format( Settings.ResourceManager.GetString( "StatusBarLoadingConsoleText" ), consoleToEdit.Name );

            this.treeViewProjects.BeginUpdate();

            try
            {
                consoleToEdit.ManagementConsole.Refresh();

                if ( this.m_CurrentlySelectedNode.ImageIndex != ICON_Console_Selected )
                {
                    this.m_CurrentlySelectedNode.ImageIndex = ICON_Console_Selected;
                }
                if ( this.m_CurrentlySelectedNode.SelectedImageIndex != ICON_Console_UnSelected )
                {
                    this.m_CurrentlySelectedNode.SelectedImageIndex = ICON_Console_UnSelected;
                }

                // Add the projects to the tree node.
                foreach ( WelneNex.API.Project project in consoleToEdit.ManagementConsole.Projects )
                {
                    int selectIndex = ICON_Project_Selected;
                    int unselectIndex = ICON_Project_UnSelected;
                    if ( project.IsLibrary == false )
                    {
                        TreeNode currentProject = new TreeNode( project.Name, selectIndex, unselectIndex );
                        WelneNexProjectSettings bfProject = new WelneNexProjectSettings();
                        bfProject.Project = project;
                        string projectToolTipText = Settings.ResourceManager.GetString( "ToolTipProject" );
                        bfProject.ToolTipText = projectToolTipText + project.Name;
                        currentProject.Tag = bfProject;
                        AddTreeNodeDelegate addNodeDelegate = new AddTreeNodeDelegate(AddNodeOnCorrectThread);
                        // Each project node is added through Invoke so that it lands on the UI
                        // thread, even when this method runs on a worker thread.
                        base.Invoke( addNodeDelegate, new object[] { this.m_CurrentlySelectedNode.Nodes, currentProject } );
                    }
                }

                string toolTipPrefix = Settings.ResourceManager.GetString( "ToolTipConsole" );
                consoleToEdit.ToolTipText = toolTipPrefix + consoleToEdit.Name;
            }
            catch ( System.Exception theException )
            {
                // On failure, the node switches to the error icons and its tooltip becomes the
                // exception message. A later successful refresh resets both.
                if ( this.m_CurrentlySelectedNode.ImageIndex != ICON_ConsoleError_Selected )
                {
                    this.m_CurrentlySelectedNode.ImageIndex = ICON_ConsoleError_Selected;
                }
                if ( this.m_CurrentlySelectedNode.SelectedImageIndex != ICON_ConsoleError_UnSelected )
                {
                    this.m_CurrentlySelectedNode.SelectedImageIndex = ICON_ConsoleError_UnSelected;
                }
                consoleToEdit.ToolTipText = theException.Message;
            }
            this.treeViewProjects.EndUpdate();

            BFConnect.ApplicationObject.StatusBar.Clear();
            BFConnect.ApplicationObject.StatusBar.Animate( false, vsStatusAnimation.vsStatusAnimationSync );
        }

        private void menuItemEditConsoleSettings_Click(object sender, System.EventArgs e)
        {
            try
            {
                if ( this.m_CurrentlySelectedNode == null )
                {
                    BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Error, "null node." );
                    return;
                }

                if ( !(m_CurrentlySelectedNode.Tag is ManagementConsoleSettings ) )
                {
                    BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "Expected Console, had type: {0}", this.m_CurrentlySelectedNode.Tag.GetType().FullName );	
                    return;
                }

                ManagementConsoleSettings consoleToEdit = (ManagementConsoleSettings)this.m_CurrentlySelectedNode.Tag;

                string titleString = Settings.ResourceManager.GetString( "EditConsoleEditTitle" );
                EditConsolePropertiesForm editForm = new EditConsolePropertiesForm( titleString, consoleToEdit );
                DialogResult editResult = editForm.ShowDialog();
                editForm.Dispose();

                if ( editResult != System.Windows.Forms.DialogResult.OK )
                {
                    return;
                }

                // The settings are flagged as changed because the edit dialog modified this
                // console's settings in place.
                Settings.StaticSettings.ClassDataDirty = true;

                this.treeViewProjects.BeginUpdate();

                this.RefreshSelectedConsoleData();
                // Re-add it so that the sorted tree places it by its current name.
                this.treeViewProjects.Nodes.Remove( m_CurrentlySelectedNode );
                this.treeViewProjects.Nodes.Add( m_CurrentlySelectedNode );

                this.treeViewProjects.EndUpdate();
            }
            catch ( System.Exception theException )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", theException.Message, theException.StackTrace );
            }
        }

        private void menuItemRemoveConsole_Click(object sender, System.EventArgs e)
        {
            try
            {
                RemoveConsoleNode( m_CurrentlySelectedNode );
            }
            catch ( System.Exception theException )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", theException.Message, theException.StackTrace );
            }
        }

        private void menuItemRefreshData_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The refresh runs on its own thread so the environment stays responsive while the
                // console is contacted. The thread reads m_CurrentlySelectedNode when it runs, not
                // when the click happened.
                ThreadStart threadDelegate = new ThreadStart( RefreshSelectedConsoleData );
                System.Threading.Thread newThread = new System.Threading.Thread( threadDelegate );
                newThread.Start();
            }
            catch ( System.Exception theException )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", theException.Message, theException.StackTrace );
            }
        }

        private void treeViewProjects_AfterSelect( object sender, System.Windows.Forms.TreeViewEventArgs e )
        {
            try
            {
                TreeNode theNode = this.treeViewProjects.SelectedNode;
                if ( theNode == null )
                {
                    BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Error, "null node." );
                    return;
                }

                // Selecting a console node or the placeholder changes nothing. Only project nodes
                // load build info.
                if ( !(theNode.Tag is WelneNexProjectSettings) )
                {
                    // We don't care about their console.
                    return;
                }

                WelneNexProjectSettings currentProject = (WelneNexProjectSettings)theNode.Tag;

                if ( BFConnect.StaticConnect.BuildInfo == null )
                {
                    BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Error, "BuildInfo is null." );
                    return;
                }

                BFConnect.StaticConnect.BuildInfo.LoadProjectInfo( currentProject.Project, false );
            }
            catch ( System.Exception theException )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", theException.Message, theException.StackTrace );
            }
        }

        private void treeViewProjects_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                TreeNode node = treeViewProjects.GetNodeAt( e.X, e.Y );
                // If we didn't move to another node, no reason to reload the tool tip.
                if ( m_CurrentTipNode == node )
                {
                    return;
                }

                // The tooltip text is rebuilt only when the pointer crosses onto a different node,
                // or onto empty space. This keeps it from being reset on every mouse move.
                m_CurrentTipNode = node;

                // The tooltip is deactivated while its text changes and reactivated at the end, so
                // the new text appears for the new node.
                m_ToolTip.Active = false;
                if ( m_CurrentTipNode == null )
                {
                    string text = Settings.ResourceManager.GetString( "ToolTipConsoleExplorerWhiteSpace" );
                    m_ToolTip.SetToolTip( this.treeViewProjects, text );
                }
                else if ( m_CurrentTipNode.Tag == null )
                {
                    string text = Settings.ResourceManager.GetString( "ToolTipConsoleExplorerWhiteSpace" );
                    m_ToolTip.SetToolTip( this.treeViewProjects, text );
                }
                else if ( m_CurrentTipNode.Tag is WelneNexProjectSettings )
                {
                    WelneNexProjectSettings projectTag = (WelneNexProjectSettings)m_CurrentTipNode.Tag;
                    m_ToolTip.SetToolTip( this.treeViewProjects, projectTag.ToolTipText );
                }
                else if ( m_CurrentTipNode.Tag is ManagementConsoleSettings )
                {
                    ManagementConsoleSettings consoleTag = (ManagementConsoleSettings)m_CurrentTipNode.Tag;
                    m_ToolTip.SetToolTip( this.treeViewProjects, consoleTag.ToolTipText );
                }
                else
                {
                    BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "Expected Console or Project, had type: {0}", m_CurrentTipNode.Tag.GetType().FullName );	
                }
            }
            catch ( System.Exception theException )
            {
                if ( BFConnect.Logger != null )
                {
                    BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", theException.Message, theException.StackTrace );
                }
            }

            // This runs after both the normal path and the catch, so the tooltip never stays
            // inactive.
            m_ToolTip.Active = true;
        }

        private void treeViewProjects_KeyUp( object sender, System.Windows.Forms.KeyEventArgs e )
        {
            try
            {
                if ( e.KeyCode == Keys.F5 )
                {
                    // F5 is always marked handled inside the tree, whether or not a refresh
                    // follows.
                    e.Handled = true;

                    // F5 refreshes only when the last right-clicked node is a console. Moving the
                    // selection with the keyboard does not change the target.
                    if ( m_CurrentlySelectedNode != null && m_CurrentlySelectedNode.Tag is ManagementConsoleSettings )
                    {
                        this.treeViewProjects.BeginUpdate();
                        this.RefreshSelectedConsoleData();
                        this.treeViewProjects.EndUpdate();
                    }
                }
            }
            catch ( System.Exception theException )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", theException.Message, theException.StackTrace );
            }
        }

        /// <summary>
        /// Returns at once. Consoles are contacted and added on a background thread, so the window
        /// can appear before its contents.
        /// </summary>
        public void LoadProjectInfo()
        {
            ThreadStart threadDelegate = new ThreadStart( this.LoadSlowUIComponents );
            System.Threading.Thread newThread = new System.Threading.Thread( threadDelegate );
            newThread.Start();
        }

        private void LoadSlowUIComponents()
        {
            ManagementConsoleCollection consoles = Settings.StaticSettings.ManagementConsoleList;
            foreach ( ManagementConsoleSettings consoleSettings in consoles )
            {
                AddConsoleToProjectTree( consoleSettings );
            }

            SelectFirstTreeNodeDelegate selectNodeDelegate = new SelectFirstTreeNodeDelegate(SelectNodeOnCorrectThread);
            // The first project is selected only after every console has been attempted, so the
            // tree already holds all the loaded nodes.
            base.Invoke( selectNodeDelegate, new object[] { this.treeViewProjects } );

            // If the settings list no consoles, the placeholder is added so the tree still shows a
            // hint.
            if ( treeViewProjects.Nodes.Count == 0 )
            {
                AddTreeNodeDelegate addNodeDelegate = new AddTreeNodeDelegate(AddNodeOnCorrectThread);
                base.Invoke( addNodeDelegate, new object[] { this.treeViewProjects.Nodes, this.m_NoConsolesNode } );
            }
        }

        /// <summary>
        /// These delegates let the worker threads hand tree changes to the UI thread through
        /// Invoke.
        /// </summary>
        public delegate void AddTreeNodeDelegate( TreeNodeCollection nodes, TreeNode nodeToAdd );
        public delegate void SelectFirstTreeNodeDelegate( TreeView currentTreeView );

        private void treeViewProjects_HelpRequested( object sender, System.Windows.Forms.HelpEventArgs hlpevent )
        {
            try
            {
                // Help requests on the tree and on the control open the same topic. Marking the
                // request handled stops it from going on to the parent.
                BFConnect.ShowHelp( "WelneNex_ConsoleExplorer" );
                hlpevent.Handled = true;
            }
            catch ( System.Exception theException )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", theException.Message, theException.StackTrace );
            }
        }

        private void ConsoleExplorer_HelpRequested( object sender, System.Windows.Forms.HelpEventArgs hlpevent )
        {
            try
            {
                BFConnect.ShowHelp( "WelneNex_ConsoleExplorer" );
                hlpevent.Handled = true;
            }
            catch ( System.Exception theException )
            {
                BFConnect.Logger.WriteString( GenericLogger.LogSeverity.Critical, "{0}\r\n{1}", theException.Message, theException.StackTrace );
            }
        }
    }
}
