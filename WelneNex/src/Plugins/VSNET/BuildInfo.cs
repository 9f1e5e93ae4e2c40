/*
 * Shows one project's builds in a details list inside a Visual Studio tool window, filtered by
 * five show/hide toggles for the build states, drawn as picture boxes. The constructor splits each
 * toggle's localized accessible description into a show text and a hide text, copies the toggle
 * flags from the static settings, then draws each toggle. LoadProjectInfo sets the current
 * project, syncs its builds only when forced, calls UpdateShownBuildsList, sizes the columns,
 * selects the first row and sets the refresh timer. The timer tick and a click on the list both
 * call UpdateShownBuildsList and refresh the build log, and they log any exception instead of
 * letting it escape.
 */
using WelneNex.Utils;
using EnvDTE;

using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;

namespace WelneNex.Plugins.VSNET
{
	/// <summary>
	/// Lists the builds of the currently selected project.
	/// </summary>
	[Guid("73661877-C306-4524-99EA-3C8FAC5BCE70")]
	public partial class BuildInfo : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Indexes into imageListToggleButtons, one pair per state: the plain index is drawn while
		/// that state's builds are shown, and the _HIDE index while they are hidden.
		/// </summary>
		static readonly int COMPLETED_HIDE_ICON_INDEX = 1;
		static readonly int RUNNING_ICON_INDEX = 2;
		static readonly int RUNNING_HIDE_ICON_INDEX = 3;
		static readonly int WAITING_ICON_INDEX = 4;
		static readonly int WAITING_HIDE_ICON_INDEX = 5;
		static readonly int LOCKED_ICON_INDEX = 6;
		static readonly int LOCKED_HIDE_ICON_INDEX = 7;
		static readonly int ARCHIVED_ICON_INDEX = 8;
		static readonly int ARCHIVED_HIDE_ICON_INDEX = 9;

		/// <summary>
		/// Set as the list's ListViewItemSorter in the constructor, so the ListView orders its rows
		/// with it.
		/// </summary>
		BuildListViewColumnSorter	lvwColumnSorter;
		/// <summary>
		/// The project whose builds are listed. It stays null until LoadProjectInfo runs, and
		/// UpdateShownBuildsListOnCorrectThread returns at once while it is null.
		/// </summary>
		API.Project					m_CurrentProject;
		private System.Windows.Forms.ImageList imageListBuildStates;
		private System.Windows.Forms.ImageList imageListResults;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageListToggleButtons;

		/// <summary>
		/// Cached copies of the settings flags. The state filter and the toggle images read these
		/// fields, not the settings.
		/// </summary>
		bool m_bCompletedBuildsShown;
		bool m_bRunningBuildsShown;
		bool m_bWaitingBuildsShown;
		bool m_bLockedBuildsShown;
		bool m_bArchivedBuildsShown;

		/// <summary>
		/// The two halves of each toggle's resource description, split at '|'. The Update*Image
		/// methods hand them out as the current accessible text and tooltip.
		/// </summary>
		string m_sShowCompletedAccessibilityText;
		string m_sHideCompletedAccessibilityText;
		string m_sShowRunningAccessibilityText;
		string m_sHideRunningAccessibilityText;
		string m_sShowWaitingAccessibilityText;
		string m_sHideWaitingAccessibilityText;
		string m_sShowLockedAccessibilityText;
		string m_sHideLockedAccessibilityText;
		string m_sShowArchivedAccessibilityText;
		string m_sHideArchivedAccessibilityText;

		private System.Windows.Forms.ToolTip m_ToolTip;
		private System.Windows.Forms.PictureBox pictureBoxWaiting;
		private System.Windows.Forms.PictureBox pictureBoxRunning;
		private System.Windows.Forms.PictureBox pictureBoxCompleted;
		private System.Windows.Forms.ListView listViewBuildResults;
		private System.Windows.Forms.ColumnHeader columnHeaderTag;
		private System.Windows.Forms.ColumnHeader columnHeaderState;
		private System.Windows.Forms.ColumnHeader columnHeaderResult;
		private System.Windows.Forms.ColumnHeader columnHeaderOwner;
		private System.Windows.Forms.Timer timerBuildInfoRefresh;
		private System.Windows.Forms.PictureBox pictureBoxLocked;
		private System.Windows.Forms.PictureBox pictureBoxArchived;

		public BuildInfo()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Make sure the ToolTip shows above the dialog.
			//
			ToolTipHelper.CreateTopMostToolTip(m_ToolTip, this);

			//
			// Setup our Sort tool
			//
			lvwColumnSorter				= new BuildListViewColumnSorter();
			listViewBuildResults.ListViewItemSorter = lvwColumnSorter;


			int		iSeperatorIndex;

			//
			// Weird trickery, as some languages may prefer different ordering for
			//	action-noun opposed to noun-action.
			// Essentially: Store the 'Show' and 'Hide' string in the 
			//	Accessability Data on the PictureBox field for Resources editing.
			// We'll split them here and then Format them for use later when they're
			//	needed for real.
			//
			iSeperatorIndex						= pictureBoxCompleted.AccessibleDescription.IndexOf(@"|");
			// Text before the first '|' is the show text and text after it is the hide text. For
			// "Show completed|Hide completed" the index is 14, giving "Show completed" and "Hide
			// completed". With no '|', IndexOf gives -1 and Substring(0, -1) throws, so every one
			// of these resource strings needs the separator.
			m_sShowCompletedAccessibilityText	= pictureBoxCompleted.AccessibleDescription.Substring(0, iSeperatorIndex);
			m_sHideCompletedAccessibilityText	= pictureBoxCompleted.AccessibleDescription.Substring(iSeperatorIndex + 1);

			iSeperatorIndex						= pictureBoxRunning.AccessibleDescription.IndexOf(@"|");
			m_sShowRunningAccessibilityText		= pictureBoxRunning.AccessibleDescription.Substring(0, iSeperatorIndex);
			m_sHideRunningAccessibilityText		= pictureBoxRunning.AccessibleDescription.Substring(iSeperatorIndex + 1);

			iSeperatorIndex						= pictureBoxWaiting.AccessibleDescription.IndexOf(@"|");
			m_sShowWaitingAccessibilityText		= pictureBoxWaiting.AccessibleDescription.Substring(0, iSeperatorIndex);
			m_sHideWaitingAccessibilityText		= pictureBoxWaiting.AccessibleDescription.Substring(iSeperatorIndex + 1);

			iSeperatorIndex						= pictureBoxLocked.AccessibleDescription.IndexOf(@"|");
			m_sShowLockedAccessibilityText		= pictureBoxLocked.AccessibleDescription.Substring(0, iSeperatorIndex);
			m_sHideLockedAccessibilityText		= pictureBoxLocked.AccessibleDescription.Substring(iSeperatorIndex + 1);

			iSeperatorIndex						= pictureBoxArchived.AccessibleDescription.IndexOf(@"|");
			m_sShowArchivedAccessibilityText	= pictureBoxArchived.AccessibleDescription.Substring(0, iSeperatorIndex);
			m_sHideArchivedAccessibilityText	= pictureBoxArchived.AccessibleDescription.Substring(iSeperatorIndex + 1);

			//
			// We don't want to directly access the Static Settings *every* time we need this,
			//	so set it up here.
			//
			m_bCompletedBuildsShown				= Settings.StaticSettings.ShowCompletedBuilds;
			m_bRunningBuildsShown				= Settings.StaticSettings.ShowRunningBuilds;
			m_bWaitingBuildsShown				= Settings.StaticSettings.ShowWaitingBuilds;
			m_bLockedBuildsShown				= Settings.StaticSettings.ShowLockedBuilds;
			m_bArchivedBuildsShown				= Settings.StaticSettings.ShowArchivedBuilds;

			// These calls must come after the splitting above, because each one overwrites the
			// combined "show|hide" description with a single half.
			UpdateCompletedImage();
			UpdateRunningImage();
			UpdateWaitingImage();
			UpdateLockedImage();
			UpdateArchivedImage();
		}




		public void LoadProjectInfo(WelneNex.API.Project projectToLoad, bool bForceRefresh)
		{
			// A repeat load of the same project object with no forced refresh changes nothing: the
			// list, selection and timer stay as they are.
			if(!bForceRefresh && projectToLoad == m_CurrentProject)
			{
				//
				// No need to update, we're loading the same project, this is
				// just due to a tree view change (although one might assume
				// the build log will need updating... which is happening in
				// the property BuildInfoDocument.Selection)
				//
				return;
			}

			m_CurrentProject						= projectToLoad;

			// Only a forced load re-reads the builds; a plain project change lists whatever the
			// project already holds.
			if(bForceRefresh)
			{
				//
				// Only do a sync when explicitly asked to, such as if someone
				// clicks the refresh button - otherwise we issue too many request that
				// just aren't needed.
				//
				m_CurrentProject.SyncAllBuilds();
			}

			//
			// Add the child builds
			//
			UpdateShownBuildsList();

			// Width -1 fits each column to its content. It is skipped on an empty list so the
			// designer widths are kept.
			foreach (ColumnHeader header in listViewBuildResults.Columns)
			{
				if (listViewBuildResults.Items.Count > 0)
					header.Width					= -1;
			}

			// Selecting the first row raises SelectedIndexChanged, which the designer code wires
			// to listViewBuildResults_SelectedIndexChanged.
			if (listViewBuildResults.Items.Count > 0)
				listViewBuildResults.Items[0].Selected	= true;
				
			// With no rows to select, the build log would still show the last build's data, so it
			// is cleared whenever a log exists.
			if (listViewBuildResults.Items.Count == 0 && BFConnect.StaticConnect.BuildLog != null)
				BFConnect.StaticConnect.BuildLog.ClearBuildData();

			// Runs on every load that gets past the early return, so the interval and enabled
			// state follow the current settings.
			UpdateTimer();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed; its image lists, tooltip and timer were
			// created with it as owner.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Designer generated code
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
		/// While locked builds are shown, the toggle displays the shown icon and its description
		/// and tooltip offer the hide text. While they are hidden, it displays the hide icon and
		/// offers the show text.
		/// </summary>
		public void UpdateLockedImage()
		{
			if (m_bLockedBuildsShown)
			{
				pictureBoxLocked.Image					= imageListToggleButtons.Images[LOCKED_ICON_INDEX];
				pictureBoxLocked.AccessibleDescription	= m_sHideLockedAccessibilityText;
			}
			else
			{
				pictureBoxLocked.Image					= imageListToggleButtons.Images[LOCKED_HIDE_ICON_INDEX];
				pictureBoxLocked.AccessibleDescription	= m_sShowLockedAccessibilityText;
			}

			// The tooltip is copied from the description so the spoken and hovered texts always
			// agree.
			m_ToolTip.SetToolTip(pictureBoxLocked, pictureBoxLocked.AccessibleDescription);
		}




		

		/// <summary>
		/// Clears the list and adds back each build of the current project whose state passes the
		/// cached toggles, keeping the order of AllBuilds. The status bar animates and shows a
		/// loading text meanwhile.
		/// </summary>
		private void UpdateShownBuildsListOnCorrectThread()
		{
			if (m_CurrentProject == null)
				return;

			BFConnect.ApplicationObject.StatusBar.Animate(true, vsStatusAnimation.vsStatusAnimationBuild);
			BFConnect.ApplicationObject.StatusBar.Text = string.Format(Settings.ResourceManager.GetString("StatusBarLoadingProjectText"), m_CurrentProject.Name);

			// BeginUpdate and EndUpdate hold back redrawing until every row is added.
			listViewBuildResults.BeginUpdate();
			listViewBuildResults.Items.Clear();

			foreach (API.Build currentBuild in m_CurrentProject.AllBuilds)
			{
				// States without a case here, PreProcessing among them, fall through the switch and are
				// always listed. A continue inside a case moves on to the next build, so that
				// build is skipped.
				switch(currentBuild.BuildState)
				{
					case API.Build.State.Waiting:
					{
						if(!m_bWaitingBuildsShown)
							continue;
						break;
					}

					case API.Build.State.Running:
					{
						if(!m_bRunningBuildsShown)
							continue;
						break;
					}

					case API.Build.State.Complete:
					{
						if(!m_bCompletedBuildsShown)
							continue;
						break;
					}

					case API.Build.State.Locked:
					{
						if(!m_bLockedBuildsShown)
							continue;
						break;
					}

					case API.Build.State.Archived:
					{
						if(!m_bArchivedBuildsShown)
							continue;
						break;
					}
				}

				AddBuildToListView(currentBuild);
			}

			listViewBuildResults.EndUpdate();
			BFConnect.ApplicationObject.StatusBar.Animate(false, vsStatusAnimation.vsStatusAnimationBuild);
			BFConnect.ApplicationObject.StatusBar.Clear();
		}


		/// <summary>
		/// The row's four texts go in column order: tag, state, stage and owner. A build with no
		/// user is shown as owned by "System".
		/// </summary>
		public void AddBuildToListView(API.Build currentBuild)
		{
			string tag					= currentBuild.Tag;
			string state				= currentBuild.BuildState.ToString();
			string result				= currentBuild.BuildStage.ToString();

			// user owner, default to system, check nulls.
			string userOwner			= "System";
			if (currentBuild.User != null)
				userOwner				= currentBuild.User.Name;

			// The image is picked by the numeric value of the state enum, so the images in
			// imageListBuildStates must follow the enum's order. PreProcessing borrows the Waiting
			// image.
			int imageIndex				= (int)currentBuild.BuildState;
			// if the build state is "pre-processing" - use the 'Waiting' icon.
			if (currentBuild.BuildState == API.Build.State.PreProcessing)
				imageIndex				= (int)API.Build.State.Waiting;

			// add the item
			ListViewItem	newItem		= new ListViewItem(new string[] {tag, state, result, userOwner}, imageIndex );
			// The Build object is kept on the row so code holding the ListViewItem can get the
			// build back.
			newItem.Tag					= currentBuild;

			listViewBuildResults.Items.Add(newItem);
		}
		




		private void timerBuildInfoRefresh_Tick(object sender, System.EventArgs e)
		{
			try
			{
				// Runs every BuildRefreshMinutes while the timer is enabled; the builds are read
				// again from the console first.
				if (m_CurrentProject != null)
					m_CurrentProject.SyncAllBuilds();
				UpdateShownBuildsList();
				// Any exception from the sync, the list update or the build log is caught and
				// logged, so nothing escapes the tick handler.
				BFConnect.StaticConnect.BuildLog.RefreshBuildData();
			}
			catch(System.Exception exc)
			{
				BFConnect.Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", exc.Message, exc.StackTrace);
			}
		}

		/// <summary>
		/// LoadProjectInfo calls this after every load that gets past its early return.
		/// </summary>
		internal void UpdateTimer()
		{
			// Settings hold minutes and the timer takes milliseconds: 5 minutes gives 60000 * 5 =
			// 300000. The timer takes no interval below 1, so 0 minutes keeps the old one.
			if (Settings.StaticSettings.BuildRefreshMinutes > 0)
				timerBuildInfoRefresh.Interval			= 60000 * (int)Settings.StaticSettings.BuildRefreshMinutes;
			// The timer runs only when refresh is enabled in the settings and the minutes are
			// positive.
			timerBuildInfoRefresh.Enabled			= Settings.StaticSettings.BuildRefreshEnabled && Settings.StaticSettings.BuildRefreshMinutes > 0;
		}



		private void BuildInfo_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			//
			// Display the help window on the current page.
			//
			try
			{
				BFConnect.ShowHelp("WelneNex_BuildInfo");
				// Handled is set only when ShowHelp returns without throwing.
				hlpevent.Handled = true;
			}
			catch(System.Exception exc)
			{
				BFConnect.Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", exc.Message, exc.StackTrace);
			}
		}

		private void listViewBuildResults_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Each click on the list rebuilds the rows from the current project and then
				// refreshes the build log. Errors are logged, as in the timer handler.
				UpdateShownBuildsList();
				BFConnect.StaticConnect.BuildLog.RefreshBuildData();
			}
			catch(System.Exception exc)
			{
				BFConnect.Logger.WriteString(GenericLogger.LogSeverity.Error, "{0}\r\n{1}", exc.Message, exc.StackTrace);
			}
		}
	}
}
