using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using WelneNex.API;
using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
	/// <summary>
	/// Shows the builds of the current project.
	/// </summary>
	[GuidAttribute("73661877-C306-4524-99EA-3C8FAC5BCE70")]
	public class BuildInfo : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Timer timerBuildInfoRefresh;
		private BuildListViewColumnSorter lvwColumnSorter;
		private WelneNex.API.Project m_CurrentProject;
		private System.Windows.Forms.ImageList imageListBuildStates;
		private System.Windows.Forms.ImageList imageListResults;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageListToggleButtons;
		private bool m_bCompletedBuildsShown;
		private bool m_bRunningBuildsShown;
		private bool m_bWaitingBuildsShown;
		private bool m_bLockedBuildsShown;
		private bool m_bArchivedBuildsShown;
		private string m_sShowCompletedAccessibilityText;
		private string m_sHideCompletedAccessibilityText;
		private string m_sShowRunningAccessibilityText;
		private string m_sHideRunningAccessibilityText;
		private string m_sShowWaitingAccessibilityText;
		private string m_sHideWaitingAccessibilityText;
		private string m_sShowLockedAccessibilityText;
		private string m_sHideLockedAccessibilityText;
		private string m_sShowArchivedAccessibilityText;
		private string m_sHideArchivedAccessibilityText;
		/// <summary>
		/// Positions in imageListToggleButtons: each state has a "shown" image at an even index and
		/// its "hidden" image at the next odd one, e.g. Running is 2 and 3. Reordering the image
		/// strip breaks this pairing.
		/// </summary>
		private static readonly int COMPLETED_ICON_INDEX = 0;
		private static readonly int COMPLETED_HIDE_ICON_INDEX = 1;
		private static readonly int RUNNING_ICON_INDEX = 2;
		private static readonly int RUNNING_HIDE_ICON_INDEX = 3;
		private static readonly int WAITING_ICON_INDEX = 4;
		private static readonly int WAITING_HIDE_ICON_INDEX = 5;
		private static readonly int LOCKED_ICON_INDEX = 6;
		private static readonly int LOCKED_HIDE_ICON_INDEX = 7;
		private static readonly int ARCHIVED_ICON_INDEX = 8;
		private static readonly int ARCHIVED_HIDE_ICON_INDEX = 9;
		private System.Windows.Forms.ToolTip m_ToolTip;
		private System.Windows.Forms.PictureBox pictureBoxWaiting;
		private System.Windows.Forms.PictureBox pictureBoxRunning;
		private System.Windows.Forms.PictureBox pictureBoxCompleted;
		private System.Windows.Forms.ListView listViewBuildResults;
		private System.Windows.Forms.ColumnHeader columnHeaderTag;
		private System.Windows.Forms.ColumnHeader columnHeaderState;
		private System.Windows.Forms.ColumnHeader columnHeaderResult;
		private System.Windows.Forms.ColumnHeader columnHeaderOwner;
		private System.Windows.Forms.PictureBox pictureBoxLocked;
		private System.Windows.Forms.PictureBox pictureBoxArchived;

		/// <summary>
		/// Constructor
		/// </summary>
		public BuildInfo()
		{
			InitializeComponent();
			ToolTipHelper.CreateTopMostToolTip(this.m_ToolTip, this);
			this.lvwColumnSorter = new BuildListViewColumnSorter();
			this.listViewBuildResults.ListViewItemSorter = this.lvwColumnSorter;

			// Each toggle's AccessibleDescription resource holds two texts joined by '|': the text
			// before the bar is used when that state is hidden (offer to show), the text after
			// when it is shown (offer to hide). If a resource lacks the bar, IndexOf returns -1
			// and Substring(0, -1) throws, so the control cannot be constructed.
			int i = this.pictureBoxCompleted.AccessibleDescription.IndexOf('|');
			m_sShowCompletedAccessibilityText = this.pictureBoxCompleted.AccessibleDescription.Substring(0, i);
			m_sHideCompletedAccessibilityText = this.pictureBoxCompleted.AccessibleDescription.Substring(i + 1);

			i = this.pictureBoxRunning.AccessibleDescription.IndexOf('|');
			m_sShowRunningAccessibilityText = this.pictureBoxRunning.AccessibleDescription.Substring(0, i);
			m_sHideRunningAccessibilityText = this.pictureBoxRunning.AccessibleDescription.Substring(i + 1);

			i = this.pictureBoxWaiting.AccessibleDescription.IndexOf('|');
			m_sShowWaitingAccessibilityText = this.pictureBoxWaiting.AccessibleDescription.Substring(0, i);
			m_sHideWaitingAccessibilityText = this.pictureBoxWaiting.AccessibleDescription.Substring(i + 1);

			i = this.pictureBoxLocked.AccessibleDescription.IndexOf('|');
			m_sShowLockedAccessibilityText = this.pictureBoxLocked.AccessibleDescription.Substring(0, i);
			m_sHideLockedAccessibilityText = this.pictureBoxLocked.AccessibleDescription.Substring(i + 1);

			i = this.pictureBoxArchived.AccessibleDescription.IndexOf('|');
			m_sShowArchivedAccessibilityText = this.pictureBoxArchived.AccessibleDescription.Substring(0, i);
			m_sHideArchivedAccessibilityText = this.pictureBoxArchived.AccessibleDescription.Substring(i + 1);
			
			// The five filters start from the saved settings, and every toggle click writes its
			// new value back, so the choice carries over to the next instance of the panel.
			this.m_bCompletedBuildsShown = Settings.StaticSettings.ShowCompletedBuilds;
			this.m_bRunningBuildsShown = Settings.StaticSettings.ShowRunningBuilds;
			this.m_bWaitingBuildsShown = Settings.StaticSettings.ShowWaitingBuilds;
			this.m_bLockedBuildsShown = Settings.StaticSettings.ShowLockedBuilds;
			this.m_bArchivedBuildsShown = Settings.StaticSettings.ShowArchivedBuilds;

			// These must run after the split above, because they overwrite AccessibleDescription
			// with one half; running them first would leave nothing to split.
			this.UpdateCompletedImage();
			this.UpdateRunningImage();
			this.UpdateWaitingImage();
			this.UpdateLockedImage();
			this.UpdateArchivedImage();
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~BuildInfo()
		{
			// The finalizer may run on the finalizer thread, which is not the thread that owns the
			// timer.
			this.timerBuildInfoRefresh.Enabled = false;
		}

		/// <summary>
		/// Loads the project info into the control.
		/// </summary>
		/// <param name="projectToLoad">Project whose information should be loaded.</param>
		public void LoadProjectInfo(WelneNex.API.Project projectToLoad, bool bForceRefresh)
		{
			//does the project already exist?
			if ((!bForceRefresh) && (projectToLoad == this.m_CurrentProject))
				return;

			//remember what project we're loading so we can refresh later
			this.m_CurrentProject = projectToLoad;

			//tell the project to sync all its builds if we were passed the "force refresh" flag
			if (bForceRefresh)
				this.m_CurrentProject.SyncAllBuilds();
	
			//update picture boxes for builds
			this.UpdateShownBuildsList();

			//update column widths
			foreach (ColumnHeader currentColumn in this.listViewBuildResults.Columns)
				if (this.listViewBuildResults.Items.Count > 0)
					currentColumn.Width = -1;

			//select the first build
			if (this.listViewBuildResults.Items.Count > 0)
				this.listViewBuildResults.Items[0].Selected = true;

			//clear the console if this project has no builds
			if ((this.listViewBuildResults.Items.Count == 0) && (null != BFConnect.StaticConnect.BuildLog))
				BFConnect.StaticConnect.BuildLog.ClearBuildData();

			//update polling timer
			this.UpdateTimer();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The image lists, tooltip and timer were created with components as their owner, so
			// disposing components disposes them too.
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BuildInfo));
			this.imageListBuildStates = new System.Windows.Forms.ImageList(this.components);
			this.imageListResults = new System.Windows.Forms.ImageList(this.components);
			this.imageListToggleButtons = new System.Windows.Forms.ImageList(this.components);
			this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pictureBoxWaiting = new System.Windows.Forms.PictureBox();
			this.pictureBoxRunning = new System.Windows.Forms.PictureBox();
			this.pictureBoxCompleted = new System.Windows.Forms.PictureBox();
			this.listViewBuildResults = new System.Windows.Forms.ListView();
			this.columnHeaderTag = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderState = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderResult = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderOwner = new System.Windows.Forms.ColumnHeader();
			this.pictureBoxLocked = new System.Windows.Forms.PictureBox();
			this.pictureBoxArchived = new System.Windows.Forms.PictureBox();
			this.timerBuildInfoRefresh = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();

			// 
			// imageListBuildStates
			// 
			this.imageListBuildStates.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListBuildStates.ImageSize")));
			this.imageListBuildStates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBuildStates.ImageStream")));
			this.imageListBuildStates.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListResults
			// 
			this.imageListResults.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListResults.ImageSize")));
			this.imageListResults.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListResults.ImageStream")));
			this.imageListResults.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListToggleButtons
			// 
			this.imageListToggleButtons.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListToggleButtons.ImageSize")));
			this.imageListToggleButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToggleButtons.ImageStream")));
			this.imageListToggleButtons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pictureBoxWaiting
			// 
			this.pictureBoxWaiting.AccessibleDescription = resources.GetString("pictureBoxWaiting.AccessibleDescription");
			this.pictureBoxWaiting.AccessibleName = resources.GetString("pictureBoxWaiting.AccessibleName");
			this.pictureBoxWaiting.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureBoxWaiting.Anchor")));
			this.pictureBoxWaiting.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxWaiting.BackgroundImage")));
			this.pictureBoxWaiting.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pictureBoxWaiting.Dock")));
			this.pictureBoxWaiting.Enabled = ((bool)(resources.GetObject("pictureBoxWaiting.Enabled")));
			this.pictureBoxWaiting.Font = ((System.Drawing.Font)(resources.GetObject("pictureBoxWaiting.Font")));
			this.pictureBoxWaiting.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxWaiting.Image")));
			this.pictureBoxWaiting.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pictureBoxWaiting.ImeMode")));
			this.pictureBoxWaiting.Location = ((System.Drawing.Point)(resources.GetObject("pictureBoxWaiting.Location")));
			this.pictureBoxWaiting.Name = "pictureBoxWaiting";
			this.pictureBoxWaiting.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pictureBoxWaiting.RightToLeft")));
			this.pictureBoxWaiting.Size = ((System.Drawing.Size)(resources.GetObject("pictureBoxWaiting.Size")));
			this.pictureBoxWaiting.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pictureBoxWaiting.SizeMode")));
			this.pictureBoxWaiting.TabIndex = ((int)(resources.GetObject("pictureBoxWaiting.TabIndex")));
			this.pictureBoxWaiting.TabStop = false;
			this.pictureBoxWaiting.Text = resources.GetString("pictureBoxWaiting.Text");
			this.m_ToolTip.SetToolTip(this.pictureBoxWaiting, resources.GetString("pictureBoxWaiting.ToolTip"));
			this.pictureBoxWaiting.Visible = ((bool)(resources.GetObject("pictureBoxWaiting.Visible")));
			this.pictureBoxWaiting.Click += new System.EventHandler(this.pictureBoxWaiting_Click);
			// 
			// pictureBoxRunning
			// 
			this.pictureBoxRunning.AccessibleDescription = resources.GetString("pictureBoxRunning.AccessibleDescription");
			this.pictureBoxRunning.AccessibleName = resources.GetString("pictureBoxRunning.AccessibleName");
			this.pictureBoxRunning.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureBoxRunning.Anchor")));
			this.pictureBoxRunning.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxRunning.BackgroundImage")));
			this.pictureBoxRunning.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pictureBoxRunning.Dock")));
			this.pictureBoxRunning.Enabled = ((bool)(resources.GetObject("pictureBoxRunning.Enabled")));
			this.pictureBoxRunning.Font = ((System.Drawing.Font)(resources.GetObject("pictureBoxRunning.Font")));
			this.pictureBoxRunning.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRunning.Image")));
			this.pictureBoxRunning.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pictureBoxRunning.ImeMode")));
			this.pictureBoxRunning.Location = ((System.Drawing.Point)(resources.GetObject("pictureBoxRunning.Location")));
			this.pictureBoxRunning.Name = "pictureBoxRunning";
			this.pictureBoxRunning.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pictureBoxRunning.RightToLeft")));
			this.pictureBoxRunning.Size = ((System.Drawing.Size)(resources.GetObject("pictureBoxRunning.Size")));
			this.pictureBoxRunning.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pictureBoxRunning.SizeMode")));
			this.pictureBoxRunning.TabIndex = ((int)(resources.GetObject("pictureBoxRunning.TabIndex")));
			this.pictureBoxRunning.TabStop = false;
			this.pictureBoxRunning.Text = resources.GetString("pictureBoxRunning.Text");
			this.m_ToolTip.SetToolTip(this.pictureBoxRunning, resources.GetString("pictureBoxRunning.ToolTip"));
			this.pictureBoxRunning.Visible = ((bool)(resources.GetObject("pictureBoxRunning.Visible")));
			this.pictureBoxRunning.Click += new System.EventHandler(this.pictureBoxRunning_Click);
			// 
			// pictureBoxCompleted
			// 
			this.pictureBoxCompleted.AccessibleDescription = resources.GetString("pictureBoxCompleted.AccessibleDescription");
			this.pictureBoxCompleted.AccessibleName = resources.GetString("pictureBoxCompleted.AccessibleName");
			this.pictureBoxCompleted.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureBoxCompleted.Anchor")));
			this.pictureBoxCompleted.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxCompleted.BackgroundImage")));
			this.pictureBoxCompleted.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pictureBoxCompleted.Dock")));
			this.pictureBoxCompleted.Enabled = ((bool)(resources.GetObject("pictureBoxCompleted.Enabled")));
			this.pictureBoxCompleted.Font = ((System.Drawing.Font)(resources.GetObject("pictureBoxCompleted.Font")));
			this.pictureBoxCompleted.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxCompleted.Image")));
			this.pictureBoxCompleted.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pictureBoxCompleted.ImeMode")));
			this.pictureBoxCompleted.Location = ((System.Drawing.Point)(resources.GetObject("pictureBoxCompleted.Location")));
			this.pictureBoxCompleted.Name = "pictureBoxCompleted";
			this.pictureBoxCompleted.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pictureBoxCompleted.RightToLeft")));
			this.pictureBoxCompleted.Size = ((System.Drawing.Size)(resources.GetObject("pictureBoxCompleted.Size")));
			this.pictureBoxCompleted.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pictureBoxCompleted.SizeMode")));
			this.pictureBoxCompleted.TabIndex = ((int)(resources.GetObject("pictureBoxCompleted.TabIndex")));
			this.pictureBoxCompleted.TabStop = false;
			this.pictureBoxCompleted.Text = resources.GetString("pictureBoxCompleted.Text");
			this.m_ToolTip.SetToolTip(this.pictureBoxCompleted, resources.GetString("pictureBoxCompleted.ToolTip"));
			this.pictureBoxCompleted.Visible = ((bool)(resources.GetObject("pictureBoxCompleted.Visible")));
			this.pictureBoxCompleted.Click += new System.EventHandler(this.pictureBoxCompleted_Click);
			// 
			// listViewBuildResults
			// 
			this.listViewBuildResults.AccessibleDescription = resources.GetString("listViewBuildResults.AccessibleDescription");
			this.listViewBuildResults.AccessibleName = resources.GetString("listViewBuildResults.AccessibleName");
			this.listViewBuildResults.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("listViewBuildResults.Alignment")));
			this.listViewBuildResults.AllowColumnReorder = true;
			this.listViewBuildResults.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listViewBuildResults.Anchor")));
			this.listViewBuildResults.AutoArrange = false;
			this.listViewBuildResults.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listViewBuildResults.BackgroundImage")));
			this.listViewBuildResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								   this.columnHeaderTag,
																								   this.columnHeaderState,
																								   this.columnHeaderResult,
																								   this.columnHeaderOwner});
			this.listViewBuildResults.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listViewBuildResults.Dock")));
			this.listViewBuildResults.Enabled = ((bool)(resources.GetObject("listViewBuildResults.Enabled")));
			this.listViewBuildResults.Font = ((System.Drawing.Font)(resources.GetObject("listViewBuildResults.Font")));
			this.listViewBuildResults.FullRowSelect = true;
			this.listViewBuildResults.GridLines = true;
			this.listViewBuildResults.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listViewBuildResults.ImeMode")));
			this.listViewBuildResults.LabelWrap = ((bool)(resources.GetObject("listViewBuildResults.LabelWrap")));
			this.listViewBuildResults.Location = ((System.Drawing.Point)(resources.GetObject("listViewBuildResults.Location")));
			this.listViewBuildResults.MultiSelect = false;
			this.listViewBuildResults.Name = "listViewBuildResults";
			this.listViewBuildResults.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listViewBuildResults.RightToLeft")));
			this.listViewBuildResults.Size = ((System.Drawing.Size)(resources.GetObject("listViewBuildResults.Size")));
			this.listViewBuildResults.SmallImageList = this.imageListBuildStates;
			this.listViewBuildResults.TabIndex = ((int)(resources.GetObject("listViewBuildResults.TabIndex")));
			this.listViewBuildResults.Text = resources.GetString("listViewBuildResults.Text");
			this.m_ToolTip.SetToolTip(this.listViewBuildResults, resources.GetString("listViewBuildResults.ToolTip"));
			this.listViewBuildResults.View = System.Windows.Forms.View.Details;
			this.listViewBuildResults.Visible = ((bool)(resources.GetObject("listViewBuildResults.Visible")));
			this.listViewBuildResults.Click += new System.EventHandler(this.listViewBuildResults_Click);
			this.listViewBuildResults.KeyUp += new System.Windows.Forms.KeyEventHandler(this.BuildInfo_KeyUp);
			this.listViewBuildResults.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewBuildResults_ColumnClick);
			this.listViewBuildResults.SelectedIndexChanged += new System.EventHandler(this.listViewBuildResults_SelectedIndexChanged);
			// 
			// columnHeaderTag
			// 
			this.columnHeaderTag.Text = resources.GetString("columnHeaderTag.Text");
			this.columnHeaderTag.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderTag.TextAlign")));
			this.columnHeaderTag.Width = ((int)(resources.GetObject("columnHeaderTag.Width")));
			// 
			// columnHeaderState
			// 
			this.columnHeaderState.Text = resources.GetString("columnHeaderState.Text");
			this.columnHeaderState.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderState.TextAlign")));
			this.columnHeaderState.Width = ((int)(resources.GetObject("columnHeaderState.Width")));
			// 
			// columnHeaderResult
			// 
			this.columnHeaderResult.Text = resources.GetString("columnHeaderResult.Text");
			this.columnHeaderResult.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderResult.TextAlign")));
			this.columnHeaderResult.Width = ((int)(resources.GetObject("columnHeaderResult.Width")));
			// 
			// columnHeaderOwner
			// 
			this.columnHeaderOwner.Text = resources.GetString("columnHeaderOwner.Text");
			this.columnHeaderOwner.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderOwner.TextAlign")));
			this.columnHeaderOwner.Width = ((int)(resources.GetObject("columnHeaderOwner.Width")));
			// 
			// pictureBoxLocked
			// 
			this.pictureBoxLocked.AccessibleDescription = resources.GetString("pictureBoxLocked.AccessibleDescription");
			this.pictureBoxLocked.AccessibleName = resources.GetString("pictureBoxLocked.AccessibleName");
			this.pictureBoxLocked.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureBoxLocked.Anchor")));
			this.pictureBoxLocked.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxLocked.BackgroundImage")));
			this.pictureBoxLocked.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pictureBoxLocked.Dock")));
			this.pictureBoxLocked.Enabled = ((bool)(resources.GetObject("pictureBoxLocked.Enabled")));
			this.pictureBoxLocked.Font = ((System.Drawing.Font)(resources.GetObject("pictureBoxLocked.Font")));
			this.pictureBoxLocked.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLocked.Image")));
			this.pictureBoxLocked.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pictureBoxLocked.ImeMode")));
			this.pictureBoxLocked.Location = ((System.Drawing.Point)(resources.GetObject("pictureBoxLocked.Location")));
			this.pictureBoxLocked.Name = "pictureBoxLocked";
			this.pictureBoxLocked.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pictureBoxLocked.RightToLeft")));
			this.pictureBoxLocked.Size = ((System.Drawing.Size)(resources.GetObject("pictureBoxLocked.Size")));
			this.pictureBoxLocked.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pictureBoxLocked.SizeMode")));
			this.pictureBoxLocked.TabIndex = ((int)(resources.GetObject("pictureBoxLocked.TabIndex")));
			this.pictureBoxLocked.TabStop = false;
			this.pictureBoxLocked.Text = resources.GetString("pictureBoxLocked.Text");
			this.m_ToolTip.SetToolTip(this.pictureBoxLocked, resources.GetString("pictureBoxLocked.ToolTip"));
			this.pictureBoxLocked.Visible = ((bool)(resources.GetObject("pictureBoxLocked.Visible")));
			this.pictureBoxLocked.Click += new System.EventHandler(this.pictureBoxLocked_Click);
			// 
			// pictureBoxArchived
			// 
			this.pictureBoxArchived.AccessibleDescription = resources.GetString("pictureBoxArchived.AccessibleDescription");
			this.pictureBoxArchived.AccessibleName = resources.GetString("pictureBoxArchived.AccessibleName");
			this.pictureBoxArchived.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureBoxArchived.Anchor")));
			this.pictureBoxArchived.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxArchived.BackgroundImage")));
			this.pictureBoxArchived.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pictureBoxArchived.Dock")));
			this.pictureBoxArchived.Enabled = ((bool)(resources.GetObject("pictureBoxArchived.Enabled")));
			this.pictureBoxArchived.Font = ((System.Drawing.Font)(resources.GetObject("pictureBoxArchived.Font")));
			this.pictureBoxArchived.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxArchived.Image")));
			this.pictureBoxArchived.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pictureBoxArchived.ImeMode")));
			this.pictureBoxArchived.Location = ((System.Drawing.Point)(resources.GetObject("pictureBoxArchived.Location")));
			this.pictureBoxArchived.Name = "pictureBoxArchived";
			this.pictureBoxArchived.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pictureBoxArchived.RightToLeft")));
			this.pictureBoxArchived.Size = ((System.Drawing.Size)(resources.GetObject("pictureBoxArchived.Size")));
			this.pictureBoxArchived.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pictureBoxArchived.SizeMode")));
			this.pictureBoxArchived.TabIndex = ((int)(resources.GetObject("pictureBoxArchived.TabIndex")));
			this.pictureBoxArchived.TabStop = false;
			this.pictureBoxArchived.Text = resources.GetString("pictureBoxArchived.Text");
			this.m_ToolTip.SetToolTip(this.pictureBoxArchived, resources.GetString("pictureBoxArchived.ToolTip"));
			this.pictureBoxArchived.Visible = ((bool)(resources.GetObject("pictureBoxArchived.Visible")));
			this.pictureBoxArchived.Click += new System.EventHandler(this.pictureBoxArchived_Click);
			// 
			// timerBuildInfoRefresh
			// 
			this.timerBuildInfoRefresh.Tick += new System.EventHandler(this.timerBuildInfoRefresh_Tick);
			// 
			// BuildInfo
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.pictureBoxArchived);
			this.Controls.Add(this.pictureBoxLocked);
			this.Controls.Add(this.pictureBoxWaiting);
			this.Controls.Add(this.pictureBoxRunning);
			this.Controls.Add(this.pictureBoxCompleted);
			this.Controls.Add(this.listViewBuildResults);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "BuildInfo";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.m_ToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.BuildInfo_KeyUp);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.BuildInfo_HelpRequested);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// When the user selects a different build,
		/// then the console needs to switch to that
		/// build.
		/// </summary>
		private void listViewBuildResults_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Clearing the list fires this event with nothing selected, so an empty selection is
			// normal and is ignored without logging.
			ListView.SelectedListViewItemCollection listViewItems = this.listViewBuildResults.SelectedItems;

			//if the selection count is zero, then do nothing
			if (0 == listViewItems.Count)
				return;

			//the selection count should always be one here, because we don't support "multi-select"
			if (1 != listViewItems.Count)
			{
				// The message is written to the plugin's own log; nothing is shown to the user.
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "Shouldn't have multi-select!");
				return;
			}

			ListViewItem currentItem = listViewItems[0];
			
			//the "Tag" string of the list view item
			//has to be a Build object
			if (!(currentItem.Tag is WelneNex.API.Build))
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "Expected Build, had type: {0}", currentItem.Tag.GetType().FullName);
				return;
			}

			if (null == BFConnect.StaticConnect.BuildLog)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "BuildLog was null!");
				return;
			}

			try
			{
				// Failures while loading one build's log are logged here so that a bad build
				// cannot bring down the selection event.
				BFConnect.StaticConnect.BuildLog.LoadBuildData(((Build)currentItem.Tag));
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Determines if the user wants to see completed
		/// builds displayed in the list or not.
		/// </summary>
		private void pictureBoxCompleted_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.m_bCompletedBuildsShown = !this.m_bCompletedBuildsShown;

				//save the result
				Settings.StaticSettings.ShowCompletedBuilds = this.m_bCompletedBuildsShown;

				//update the image
				this.UpdateCompletedImage();
		
				//update the list
				this.UpdateShownBuildsList();
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Updates the "locked" image so it appropriately reflects the
		/// current state of the m_bLockedBuildsShown variable.
		/// </summary>
		public void UpdateLockedImage()
		{
			if (this.m_bLockedBuildsShown == true)
			{
				this.pictureBoxLocked.Image = this.imageListToggleButtons.Images[LOCKED_ICON_INDEX];
				this.pictureBoxLocked.AccessibleDescription = this.m_sHideLockedAccessibilityText;
			}
			else
			{
				this.pictureBoxLocked.Image = this.imageListToggleButtons.Images[LOCKED_HIDE_ICON_INDEX];
				this.pictureBoxLocked.AccessibleDescription = this.m_sShowLockedAccessibilityText;
			}

			this.m_ToolTip.SetToolTip(this.pictureBoxLocked, this.pictureBoxLocked.AccessibleDescription);
		}

		/// <summary>
		/// Updates the "archived" image so it appropriately reflects the
		/// current state of the m_bArchivedBuildsShown variable.
		/// </summary>
		public void UpdateArchivedImage()
		{
			if (this.m_bArchivedBuildsShown == true)
			{
				this.pictureBoxArchived.Image = this.imageListToggleButtons.Images[ARCHIVED_ICON_INDEX];
				this.pictureBoxArchived.AccessibleDescription = this.m_sHideArchivedAccessibilityText;
			}
			else
			{
				this.pictureBoxArchived.Image = this.imageListToggleButtons.Images[ARCHIVED_HIDE_ICON_INDEX];
				this.pictureBoxArchived.AccessibleDescription = this.m_sShowArchivedAccessibilityText;
			}

			this.m_ToolTip.SetToolTip(this.pictureBoxArchived, this.pictureBoxArchived.AccessibleDescription);
		}

		/// <summary>
		/// Updates the "completed" image so it appropriately reflects the
		/// current state of the m_bCompletedBuildsShown variable.
		/// </summary>
		public void UpdateCompletedImage()
		{
			if (this.m_bCompletedBuildsShown == true)
			{
				this.pictureBoxCompleted.Image = this.imageListToggleButtons.Images[COMPLETED_ICON_INDEX];
				this.pictureBoxCompleted.AccessibleDescription = this.m_sHideCompletedAccessibilityText;
			}
			else
			{
				this.pictureBoxCompleted.Image = this.imageListToggleButtons.Images[COMPLETED_HIDE_ICON_INDEX];
				this.pictureBoxCompleted.AccessibleDescription = this.m_sShowCompletedAccessibilityText;
			}

			this.m_ToolTip.SetToolTip(this.pictureBoxCompleted, this.pictureBoxCompleted.AccessibleDescription);
		}

		/// <summary>
		/// Updates the "running" image so it appropriately reflects the
		/// current state of the m_bRunningBuildsShown variable.
		/// </summary>
		public void UpdateRunningImage()
		{
			if (this.m_bRunningBuildsShown == true)
			{
				this.pictureBoxRunning.Image = this.imageListToggleButtons.Images[RUNNING_ICON_INDEX];
				this.pictureBoxRunning.AccessibleDescription = this.m_sHideRunningAccessibilityText;
			}
			else
			{
				this.pictureBoxRunning.Image = this.imageListToggleButtons.Images[RUNNING_HIDE_ICON_INDEX];
				this.pictureBoxRunning.AccessibleDescription = this.m_sShowRunningAccessibilityText;
			}

			this.m_ToolTip.SetToolTip(this.pictureBoxRunning, this.pictureBoxRunning.AccessibleDescription);
		}

		/// <summary>
		/// Updates the "waiting" image so it appropriately reflects the
		/// current state of the m_bWaitingBuildsShown variable.
		/// </summary>
		public void UpdateWaitingImage()
		{
			if (this.m_bWaitingBuildsShown == true)
			{
				this.pictureBoxWaiting.Image = this.imageListToggleButtons.Images[WAITING_ICON_INDEX];
				this.pictureBoxWaiting.AccessibleDescription = this.m_sHideWaitingAccessibilityText;
			}
			else
			{
				this.pictureBoxWaiting.Image = this.imageListToggleButtons.Images[WAITING_HIDE_ICON_INDEX];
				this.pictureBoxWaiting.AccessibleDescription = this.m_sShowWaitingAccessibilityText;
			}

			this.m_ToolTip.SetToolTip(this.pictureBoxWaiting, this.pictureBoxWaiting.AccessibleDescription);
		}

		/// <summary>
		/// This event handler is executed when the
		/// plugin finds out that a console has disconnected
		/// so that its projects are no longer viable
		/// </summary>
		/// <param name="consoleToClear"></param>
		public void ClearBuildListForConsole(WelneNex.API.ManagementConsole consoleToClear)
		{
			//see if there is a project loaded
			if (null == this.m_CurrentProject)
				return;

			//if our console isn't the one that was
			//disconnected, then do nothing
			if (consoleToClear != this.m_CurrentProject.ManagementConsole)
				return;

			//clear our item collection
			this.listViewBuildResults.Items.Clear();

			//clear the console
			if (null != BFConnect.StaticConnect.BuildLog)
				BFConnect.StaticConnect.BuildLog.ClearBuildData();
		}

		/// <summary>
		/// Delegate type for UpdateShownBuildsList
		/// </summary>
		public delegate void UpdateShownBuildsListDelegate();
   
		/// <summary>
		/// This function basically fills the list view
		/// with the current items.
		/// </summary>
		private void UpdateShownBuildsListOnCorrectThread()
		{
			// With no project loaded the refresh does nothing, so toggles, F5 and timer ticks
			// before the first LoadProjectInfo leave the list empty.
			if (null == this.m_CurrentProject)
				return;

			//update VSNET status bar
			BFConnect.ApplicationObject.StatusBar.Animate(true, EnvDTE.vsStatusAnimation.vsStatusAnimationBuild);

			//tell them we're loading projects
			BFConnect.ApplicationObject.StatusBar.Text = string.Format(Settings.ResourceManager.GetString("StatusBarLoadingProjectText"), this.m_CurrentProject.Name);

			//turn off painting
			this.listViewBuildResults.BeginUpdate();

			//clear the list
			this.listViewBuildResults.Items.Clear();

			//re-add all projects
			foreach (Build currentBuild in this.m_CurrentProject.AllBuilds)
			{
				//should this build be shown in the list?
				switch (currentBuild.BuildState)
				{
					// A state not listed here falls through the switch and is always shown,
					// whatever the toggles say.
					case Build.State.Waiting:				if (!this.m_bWaitingBuildsShown)	continue;	break;
					case Build.State.Building:				if (!this.m_bRunningBuildsShown)	continue;	break;
					case Build.State.Ready:					if (!this.m_bCompletedBuildsShown)	continue;	break;
					case Build.State.Locked:				if (!this.m_bLockedBuildsShown)		continue;	break;
					case Build.State.Archived:				if (!this.m_bArchivedBuildsShown)	continue;	break;
				}

				// Rows are added while BeginUpdate is in effect, and because ListViewItemSorter is
				// set, the list keeps the user's chosen column order as items are added.
				this.AddBuildToListView(currentBuild);
			}

			//turn on painting
			this.listViewBuildResults.EndUpdate();

			//update VSNET status bar
			BFConnect.ApplicationObject.StatusBar.Animate(false, EnvDTE.vsStatusAnimation.vsStatusAnimationBuild);
			// Clear resets the status-bar text that was set above once the fill is done.
			BFConnect.ApplicationObject.StatusBar.Clear();
		}

		/// <summary>
		/// This function basically fills the list view
		/// with the current items.
		/// </summary>
		private void UpdateShownBuildsList()
		{
			//NOTE:
			//this function is called to load the build info control
			//initially, and also whenever the toggle buttons are clicked

			//first invoke this method on the corrent thread
			UpdateShownBuildsListDelegate createMethod = new UpdateShownBuildsListDelegate(UpdateShownBuildsListOnCorrectThread);
			// Invoke runs the fill on the thread that owns the control and blocks until it ends,
			// so callers may come from other threads. It throws if the control's handle has not
			// been created yet.
			base.Invoke(createMethod);
		}

		/// <summary>
		/// Adds the specified build to the list view
		/// </summary>
		/// <param name="currentBuild">Build to add to list</param>
		public void AddBuildToListView(WelneNex.API.Build currentBuild)
		{
			//build up the strings for the item

			string					sTag;
			string					sState;
			string					sResult;
			string					sOwner;
			int						nIcon;

			sTag = currentBuild.Tag;
			sState = currentBuild.BuildState.ToString();
			sResult = currentBuild.BuildStage.ToString();
			sOwner = "System";

			if (currentBuild.User != null)
			{
				sOwner = currentBuild.User.Name;
			}

			// The row icon index is the numeric value of Build.State, so the order of images in
			// imageListBuildStates has to follow the order of that enum.
			nIcon = (int)currentBuild.BuildState;

			//these two are the same icon
			if (currentBuild.BuildState == WelneNex.API.Build.State.Archived)
				nIcon = (int)WelneNex.API.Build.State.Ready;

			//create a ListViewItem and add it to the list
			ListViewItem currentListViewItem = new ListViewItem (
				new string[] {sTag, sState, sResult, sOwner},
				nIcon,
				Color.Empty,
				Color.Empty,
			    null);
			currentListViewItem.Tag = currentBuild;
			this.listViewBuildResults.Items.Add(currentListViewItem);
		}
		
		/// <summary>
		/// Determines if the user wants to see running
		/// builds displayed in the list or not.
		/// </summary>
		private void pictureBoxRunning_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.m_bRunningBuildsShown = !this.m_bRunningBuildsShown;

				//save the result
				Settings.StaticSettings.ShowRunningBuilds = this.m_bRunningBuildsShown;

				//update the image
				this.UpdateRunningImage();

				//update the list
				this.UpdateShownBuildsList();
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Determines if the user wants to see waiting
		/// builds displayed in the list or not.
		/// </summary>
		private void pictureBoxWaiting_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.m_bWaitingBuildsShown = !this.m_bWaitingBuildsShown;

				//save the result
				Settings.StaticSettings.ShowWaitingBuilds = this.m_bWaitingBuildsShown;

				//update the image
				this.UpdateWaitingImage();
		
				//update the list
				this.UpdateShownBuildsList();
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Enables the user to sort the list by the data
		/// in any column.
		/// </summary>
		private void listViewBuildResults_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			try
			{
				// Determine whether the column is the same as the last column clicked.
				if (e.Column == this.lvwColumnSorter.SortColumn)
				{
					// Reverse the current sort direction for this column.
					if (this.lvwColumnSorter.Order == SortOrder.Ascending)
					{
						this.lvwColumnSorter.Order = SortOrder.Descending;
					}
					else
					{
						this.lvwColumnSorter.Order = SortOrder.Ascending;
					}
				}
				else
				{
					// Set the column number that is to be sorted; default to ascending.
					this.lvwColumnSorter.SortColumn = e.Column;
					this.lvwColumnSorter.Order = SortOrder.Ascending;
				}
				
				// Perform the sort with these new sort options.
				this.listViewBuildResults.Sort();
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Handles the F5 event
		/// </summary>
		private void BuildInfo_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				// F5 refreshes the list and the shown log. KeyUp is wired on both the list view
				// and the panel, so the key works whichever of them has focus.
				if (e.KeyCode == Keys.F5)
				{
					e.Handled = true;
					this.UpdateShownBuildsList();
					// Unlike the other call sites, this does not check BuildLog for null; a
					// missing log ends up in the catch below and is only logged.
					BFConnect.StaticConnect.BuildLog.RefreshBuildData();
				}
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		private void timerBuildInfoRefresh_Tick(object sender, System.EventArgs e)
		{
			try
			{
				this.UpdateShownBuildsList();
				BFConnect.StaticConnect.BuildLog.RefreshBuildData();
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Updates the polling timer to
		/// reflect the current settings.
		/// </summary>
		internal void UpdateTimer()
		{
			//get the interval into milliseconds
			this.timerBuildInfoRefresh.Interval = ((int)Settings.StaticSettings.BuildRefreshMinutes) * 1000 * 60;

			//"refresh enabled" is true and the interval is >0 means "on"
			this.timerBuildInfoRefresh.Enabled = Settings.StaticSettings.BuildRefreshEnabled && (this.timerBuildInfoRefresh.Interval > 0);
		}

		private void pictureBoxLocked_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.m_bLockedBuildsShown = !this.m_bLockedBuildsShown;

				//save the result
				Settings.StaticSettings.ShowLockedBuilds = this.m_bLockedBuildsShown;

				//update the image
				this.UpdateLockedImage();

				//update the list
				this.UpdateShownBuildsList();
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		private void pictureBoxArchived_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.m_bArchivedBuildsShown = !this.m_bArchivedBuildsShown;

				//save the result
				Settings.StaticSettings.ShowArchivedBuilds = this.m_bArchivedBuildsShown;

				//update the image
				this.UpdateArchivedImage();
		
				//update the list
				this.UpdateShownBuildsList();
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		private void BuildInfo_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			try
			{
				BFConnect.ShowHelp("WelneNex_BuildInfo");
				hlpevent.Handled = true;
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Every click on the list also reloads it and refreshes the log, in addition to the
		/// selection handling.
		/// </summary>
		private void listViewBuildResults_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.UpdateShownBuildsList();
				BFConnect.StaticConnect.BuildLog.RefreshBuildData();
			}
			catch (Exception ex)
			{
				BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", ex.Message, ex.StackTrace);
			}
		}

	}
}
