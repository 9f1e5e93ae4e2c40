/*
 * Shows one build's steps in a tree inside the IDE and fills each step's log only when it is
 * opened. LoadBuildData rebuilds the tree from a build's step results and gives each step a
 * placeholder Details child so it can be expanded. treeViewBuilds_AfterExpand fills that
 * placeholder with the step's log messages the first time the step opens. RefreshBuildData,
 * reached from the context menu or F5, syncs the stored build and then either reloads the whole
 * tree or resets only the steps whose status changed. m_Build is the state they share: it names
 * the build on screen and gates both loading and refreshing.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using EnvDTE;
using EnvDTE80;

using WelneNex.API;
using WelneNex.Utils;
using System.ComponentModel;
using System.Drawing;

namespace WelneNex.Plugins.VSNET
{
    /// <summary>
    /// Summary description for BuildLog.
    /// </summary>
    [GuidAttribute("86703F44-3494-47b7-B8E7-B64282DBAD20")]
public class BuildLog : System.Windows.Forms.UserControl
{
    private System.Windows.Forms.ImageList imageListBuildLog;
    private System.Windows.Forms.ContextMenu contextMenuBuild;
    private System.Windows.Forms.MenuItem menuItemRefreshBuild;
    /// <summary>
    /// Image index given to Details and message nodes; step nodes use their result value as the
    /// index instead.
    /// </summary>
    private static readonly int ICON_Empty = 9;

    /// <summary>
    /// Build on screen; null after ClearBuildData, which makes RefreshBuildData do nothing until a
    /// build is loaded again.
    /// </summary>
    Build m_Build;
    readonly string m_sDetailsText;
    /// <summary>
    /// One instance is reused for every empty build, and RefreshBuildData also checks for it to
    /// tell that an empty build is on screen.
    /// </summary>
    readonly TreeNode m_treeNodeNoBuildLogData;
    private System.Windows.Forms.TreeView treeViewBuilds;
    private System.ComponentModel.IContainer components;

    public BuildLog()
    {
        // This call is required by the Windows.Forms Designer.
        InitializeComponent();

        m_sDetailsText = Settings.ResourceManager.GetString("DetailsTreeNodeName");

        // The NoData result doubles as the image index, the same result-to-icon mapping that step
        // nodes use.
        Int32 iconIndex = (int)Build.Result.NoData;
        String noBuildDataText = Settings.ResourceManager.GetString("NoBuildData");
        m_treeNodeNoBuildLogData = new TreeNode(noBuildDataText, iconIndex, iconIndex);
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BuildLog));
			this.contextMenuBuild = new System.Windows.Forms.ContextMenu();
			this.menuItemRefreshBuild = new System.Windows.Forms.MenuItem();
			this.imageListBuildLog = new System.Windows.Forms.ImageList(this.components);
			this.treeViewBuilds = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// contextMenuBuild
			// 
			this.contextMenuBuild.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemRefreshBuild});
			this.contextMenuBuild.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("contextMenuBuild.RightToLeft")));
			// 
			// menuItemRefreshBuild
			// 
			this.menuItemRefreshBuild.Enabled = ((bool)(resources.GetObject("menuItemRefreshBuild.Enabled")));
			this.menuItemRefreshBuild.Index = 0;
			this.menuItemRefreshBuild.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemRefreshBuild.Shortcut")));
			this.menuItemRefreshBuild.ShowShortcut = ((bool)(resources.GetObject("menuItemRefreshBuild.ShowShortcut")));
			this.menuItemRefreshBuild.Text = resources.GetString("menuItemRefreshBuild.Text");
			this.menuItemRefreshBuild.Visible = ((bool)(resources.GetObject("menuItemRefreshBuild.Visible")));
			this.menuItemRefreshBuild.Click += new System.EventHandler(this.menuItemRefreshBuild_Click);
			// 
			// imageListBuildLog
			// 
			this.imageListBuildLog.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListBuildLog.ImageSize")));
			this.imageListBuildLog.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBuildLog.ImageStream")));
			this.imageListBuildLog.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// treeViewBuilds
			// 
			this.treeViewBuilds.AccessibleDescription = resources.GetString("treeViewBuilds.AccessibleDescription");
			this.treeViewBuilds.AccessibleName = resources.GetString("treeViewBuilds.AccessibleName");
			this.treeViewBuilds.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("treeViewBuilds.Anchor")));
			this.treeViewBuilds.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("treeViewBuilds.BackgroundImage")));
			this.treeViewBuilds.ContextMenu = this.contextMenuBuild;
			this.treeViewBuilds.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("treeViewBuilds.Dock")));
			this.treeViewBuilds.Enabled = ((bool)(resources.GetObject("treeViewBuilds.Enabled")));
			this.treeViewBuilds.Font = ((System.Drawing.Font)(resources.GetObject("treeViewBuilds.Font")));
			this.treeViewBuilds.ImageIndex = ((int)(resources.GetObject("treeViewBuilds.ImageIndex")));
			this.treeViewBuilds.ImageList = this.imageListBuildLog;
			this.treeViewBuilds.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("treeViewBuilds.ImeMode")));
			this.treeViewBuilds.Indent = ((int)(resources.GetObject("treeViewBuilds.Indent")));
			this.treeViewBuilds.ItemHeight = ((int)(resources.GetObject("treeViewBuilds.ItemHeight")));
			this.treeViewBuilds.Location = ((System.Drawing.Point)(resources.GetObject("treeViewBuilds.Location")));
			this.treeViewBuilds.Name = "treeViewBuilds";
			this.treeViewBuilds.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("treeViewBuilds.RightToLeft")));
			this.treeViewBuilds.SelectedImageIndex = ((int)(resources.GetObject("treeViewBuilds.SelectedImageIndex")));
			this.treeViewBuilds.Size = ((System.Drawing.Size)(resources.GetObject("treeViewBuilds.Size")));
			this.treeViewBuilds.TabIndex = ((int)(resources.GetObject("treeViewBuilds.TabIndex")));
			this.treeViewBuilds.Text = resources.GetString("treeViewBuilds.Text");
			this.treeViewBuilds.Visible = ((bool)(resources.GetObject("treeViewBuilds.Visible")));
			this.treeViewBuilds.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewBuilds_AfterExpand);
			this.treeViewBuilds.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeViewBuilds_KeyUp);
			// 
			// BuildLog
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.treeViewBuilds);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "BuildLog";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.BuildLog_HelpRequested);
			this.ResumeLayout(false);

    }	
    #endregion

    #region Public Build Log related methods

    public void ClearBuildData()
    {
        treeViewBuilds.Nodes.Clear();
        m_Build = null;
    }

    public void LoadBuildData(Build build)
    {
        // Passing the build already on screen does nothing; RefreshBuildData relies on this and
        // nulls m_Build before calling here to force a reload.
        if (m_Build == build)
            return;

        // Provide user feedback
        EnvDTE80.DTE2 dte = BFConnect.ApplicationObject;
        dte.StatusBar.Animate(true, vsStatusAnimation.vsStatusAnimationBuild);
        String loadingBuildMessage = String.Format(Settings.ResourceManager.GetString("StatusBarLoadingBuildText"),
            build.Tag);
        dte.StatusBar.Text = loadingBuildMessage;

        // Clearing also detaches the shared no-data node, so adding it again further down does not
        // fail.
        treeViewBuilds.Nodes.Clear();
        m_Build = build;

        // Set the state of all nodes directly from the SQL query
        BuildStepResult[] step_data = build.StepResults;

        // No processing if we don't have any data
        int iconIndex = 0;
        // An empty build shows only the no-data node, and the status bar animation started above
        // is still stopped.
        if (step_data.Length == 0)
        {
            treeViewBuilds.Nodes.Add(m_treeNodeNoBuildLogData);
            dte.StatusBar.Animate(false, vsStatusAnimation.vsStatusAnimationBuild);
            dte.StatusBar.Clear();
            return;
        }

        treeViewBuilds.BeginUpdate();


        foreach (BuildStepResult step_result in step_data)
        {
            // The step's result value is used directly as its image index; RefreshBuildData
            // compares node icons against it to spot status changes.
            iconIndex = (Int32)step_result.Result;

            // Add it as a node
            TreeNode new_step_node = new TreeNode(step_result.Name, iconIndex, iconIndex);
            new_step_node.Tag = step_result;
            treeViewBuilds.Nodes.Add(new_step_node);

            // Add a dummy node to keep track of whether it's been expanded or not
            TreeNode dummy_node = new TreeNode(m_sDetailsText, ICON_Empty, ICON_Empty);
            // The placeholder gives the node an expand glyph; AfterExpand treats a lone child with
            // no children of its own as not yet filled and fills it in place.
            new_step_node.Nodes.Add(dummy_node);
        }

        treeViewBuilds.EndUpdate();
        dte.StatusBar.Animate(false, vsStatusAnimation.vsStatusAnimationBuild);
        dte.StatusBar.Clear();
    }

    #endregion

    #region UI event handlers

    private void menuItemRefreshBuild_Click(object sender, System.EventArgs e)
    {
        try
        {
            // Refresh errors are logged here instead of escaping the menu click.
            RefreshBuildData();
        }
        catch (Exception ex)
        {
            BFConnect.Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
        }
    }

    #endregion

    #region Public Methods

    public void RefreshBuildData()
    {
        if (m_Build == null)
            return;

        try
        {
            // If the build can no longer be synced, the view is emptied and m_Build reset, so
            // later refreshes do nothing until a new build is loaded.
            m_Build.Sync();
        }
        catch (Exception)
        {
            ClearBuildData();
            return;
        }

        try
        {
            // Set the state of all nodes directly from the SQL query
            BuildStepResult[] step_data = m_Build.StepResults;

            // An empty step list after a sync leaves the current tree untouched.
            if (step_data.Length == 0)
                return;

            // changed the number of steps
            if (treeViewBuilds.Nodes.Contains(m_treeNodeNoBuildLogData)
             || step_data.Length != treeViewBuilds.Nodes.Count)
            {
                // A different step count, or a formerly empty build that now has steps, needs a
                // full rebuild; nulling m_Build first gets past the same-build check in
                // LoadBuildData. For example, 3 nodes shown and 4 steps synced rebuilds all four.
                Build OldBuild = m_Build;
                m_Build = null;
                LoadBuildData(OldBuild);
                return;
            }

            // Provide user feedback
            EnvDTE80.DTE2 dte = BFConnect.ApplicationObject;
            dte.StatusBar.Animate(true, vsStatusAnimation.vsStatusAnimationBuild);
            String loadingBuildMessage = String.Format(Settings.ResourceManager.GetString("StatusBarLoadingBuildText"),
                m_Build.Tag);
            dte.StatusBar.Text = loadingBuildMessage;

            foreach (TreeNode node in treeViewBuilds.Nodes)
            {
                // Tag holds the BuildStepResult set in LoadBuildData, so each node syncs its own
                // step rather than one matched by position.
                BuildStepResult buildStepResult = (BuildStepResult)node.Tag;
                buildStepResult.Sync();

                // This status check must be kept in sync with the status check in LoadBuildData()
                int iconIndex = (Int32)buildStepResult.Result;
                // A running step is reset on every refresh even if its icon is unchanged, so its
                // growing log is fetched again on the next expand.
                if ((node.ImageIndex != iconIndex) ||
                    (buildStepResult.Result == Build.Result.Running))
                {
                    // If the status has changed, re-render the icon and add a new dummy node
                    node.SelectedImageIndex = iconIndex;
                    node.ImageIndex = iconIndex;
                    // Collapsing and clearing drop any loaded log, and the fresh placeholder makes
                    // AfterExpand load it again.
                    node.Collapse();
                    node.Nodes.Clear();

                    TreeNode dummy_node = new TreeNode(m_sDetailsText, ICON_Empty, ICON_Empty);
                    node.Nodes.Add(dummy_node);
                }
            }

            dte.StatusBar.Animate(false, vsStatusAnimation.vsStatusAnimationBuild);
            dte.StatusBar.Clear();
        }
        catch (Exception ex)
        {
            if (BFConnect.Logger != null)
                BFConnect.Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
        }
    }

    #endregion

    #region TreeView Events
    private void treeViewBuilds_KeyUp(object sender, KeyEventArgs e)
    {
        try
        {
            // F5 runs the same refresh as the context menu item.
            if (e.KeyCode == Keys.F5)
            {
                e.Handled = true;      // Some how, this code does NOT suppress IDE loading help file.
                RefreshBuildData();
            }
        }
        catch (Exception ex)
        {
            BFConnect.Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
        }
    }
    #endregion

    #region UI event handlers

    private void BuildLog_HelpRequested (object sender, HelpEventArgs hlpevent)
    {
        try
        {
			// Opens the control's help topic and marks the request as handled.
			BFConnect.ShowHelp("WelneNex_BuildLog");
			hlpevent.Handled = true;
        }
        catch (Exception ex)
        {
            BFConnect.Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
        }
    }

    #endregion

    private void treeViewBuilds_AfterExpand(object sender, TreeViewEventArgs e)
    {
        try
        {
            if (e.Node == null)
                return;

            // Only step nodes carry a BuildStepResult tag, so expanding a Details or message node
            // does nothing.
            if (e.Node.Tag is BuildStepResult == false)
                return;

            // If we've already expanded this node once, then DON'T
            // add any more child nodes: the step holds more than the Details node, or Details is filled
            if (e.Node.Nodes.Count > 1 || (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Nodes.Count > 0))
                return;

            // We refactor how the log messages are placed, this creates a master build message
            // called "Details". Within this message, all other command, status and error messages
            // are nested.
            TreeNode stepNode = e.Node;

            // Getting here means the step holds only an empty placeholder, as right after
            // LoadBuildData or a refresh reset. A log with no entries leaves Details empty, so it
            // is fetched again on every expand. The early returns come before BeginUpdate and
            // EndUpdate sits after the catch, so drawing resumes even when filling throws.
            treeViewBuilds.BeginUpdate();

            // The first node will be the dummy one from before
            TreeNode DetailsNode = null;
            // A step without children gets a new Details node; otherwise the existing placeholder
            // becomes the Details node.
            if (e.Node.Nodes.Count == 0)
            {
                // Create a node for the details message
                DetailsNode = new TreeNode(m_sDetailsText, ICON_Empty, ICON_Empty);
                stepNode.Nodes.Add(DetailsNode);
            }
            else
                DetailsNode = e.Node.Nodes[0];

            BuildStepResult buildStepResult = e.Node.Tag as BuildStepResult;

            BuildLogData[] log_data = buildStepResult.BuildLogDataList;
            TreeNode CurrentNode = DetailsNode;
            // Example for a console that is not Scheme37, with entries EXEC, status, error: the
            // EXEC entry goes directly under the step and the other two under Details. Under
            // Scheme37 the "EXEC: " prefix is checked instead, and a message without it keeps the
            // parent the previous message used.
            for (int i = 0; i < log_data.Length; i++)
            {
                // A close approximation of a Scheme37 WelneNex console
                if (buildStepResult.ManagementConsole.SchemeVersion == ManagementConsole.DatabaseSchemeVersion.Scheme37)
                {
                    if (log_data[i].Message.StartsWith("EXEC: "))
                        CurrentNode = stepNode;
                }
                else if (log_data[i].MessageLogType == BuildLogData.LogType.EXEC)
                    CurrentNode = stepNode;
                else
                    CurrentNode = DetailsNode;

                TreeNode new_node = new TreeNode(log_data[i].Message, ICON_Empty, ICON_Empty);
                CurrentNode.Nodes.Add(new_node);
                // Each message node keeps its BuildLogData in Tag.
                new_node.Tag = log_data[i];
            }
        }
        catch (Exception ex)
        {
            if (BFConnect.Logger != null)
                BFConnect.Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
        }

        treeViewBuilds.EndUpdate();
    }

}
}
