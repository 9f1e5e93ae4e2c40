/*
 * Edits the reflection settings of one Visual Studio project: whether it is active, which
 * management console, project and step it maps to, a relative path, which workspace files are
 * checked, and a set of environment variables. The constructor only builds and wires the controls,
 * and the Load handler starts a worker thread that reads the stored settings and then, through
 * Invoke and BeginInvoke, builds the workspace tree and restores the console selections on the UI
 * thread. The tree's AfterCheck handler keeps parents, children and duplicate dependency leaves in
 * step and records checked files in the file data's DictionaryCheckedItems. The combo handlers
 * connect to the chosen console and fill the project and step lists. OK validates the input,
 * attaches the settings to a console and writes everything to disk, while Cancel clears the dirty
 * flag.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using System.Resources;
using System.IO;
using System.Threading;

namespace WelneNex.Plugins.VSNET
{
  public class EditProjectReflectorSettingsForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.CheckBox checkBoxActive;
    /// <summary>
    /// The Visual Studio project being edited; its file name fixes m_sProjectDirectory, the base
    /// that every stored relative file path is computed against.
    /// </summary>
    private EnvDTE.Project m_VSProject;
    private EnvDTE.DTE m_EnvDTE;
    /// <summary>
    /// True when the project had no stored reflector settings and a fresh object was created; this
    /// changes how the tree is first checked, whether console selections are restored, and how
    /// SaveSettings attaches the settings.
    /// </summary>
    private bool m_bNewProjectSettingsCreated;
    private ProjectReflectorSettings m_ProjectReflectorSettings;
    /// <summary>
    /// The console the settings belonged to when the form opened, or null for new settings;
    /// SaveSettings compares it with m_ManagementConsoleSettings to decide whether the settings
    /// move to another console.
    /// </summary>
    private ManagementConsoleSettings m_ManagementConsoleSettingsOriginal;
    /// <summary>
    /// The console currently chosen in comboBoxConsoles, set by its SelectedIndexChanged handler.
    /// </summary>
    private ManagementConsoleSettings m_ManagementConsoleSettings;
    private WelneNex.Utils.SysImageList m_sysImageList;
    /// <summary>
    /// Shell icon indexes for open and closed folders, filled on the loader thread before the tree
    /// is built, because AddProjectToWorkspace and the expand and collapse handlers read them.
    /// </summary>
    private int m_nOpenFolderIndex;
    private int m_nClosedFolderIndex;
    private System.Guid m_projectGuid;
    private WelneNex.API.ManagementConsole m_ManagementConsole;
    private WelneNex.API.Project m_WelneNexProject;
    private WelneNex.API.Step m_Step;
    private string m_sProjectDirectory;
    /// <summary>
    /// One ProjectDependencyMapping per dependency project already given a full subtree, so that
    /// later occurrences become leaves pointing back to it.
    /// </summary>
    private ArrayList m_ProjectDependencyList;
    private ReflectorFileData m_ReflectorFileData;
    private System.Windows.Forms.TabControl tabControlReflectorSettings;
    private System.Windows.Forms.TabPage tabPageConsoleSettings;
    private System.Windows.Forms.ComboBox comboBoxConsoles;
    private System.Windows.Forms.ComboBox comboBoxProjects;
    private System.Windows.Forms.ComboBox comboBoxSteps;
    private System.Windows.Forms.TextBox textBoxRelativePath;
    private System.Windows.Forms.Label labelConsole;
    private System.Windows.Forms.Label labelProject;
    private System.Windows.Forms.Label labelStep;
    private System.Windows.Forms.Label labelRelativePath;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    /// <summary>
    /// Set once the tree is built and the saved checks are applied; until then, file-node checks
    /// are not copied into DictionaryCheckedItems.
    /// </summary>
    private bool m_bTreeInitialized;
    private bool m_bShowWorkspaceTabFirst;
    /// <summary>
    /// Record whether the workspace or environment tab was ever selected; SaveSettings replaces the
    /// stored file list only if one was, or if the settings are new.
    /// </summary>
    private bool m_bWorkspaceTabShown;
    private bool m_bEnvironmentTabShown;
    /// <summary>
    /// Re-entry guards for AfterCheck: the leaf flag marks a check pushed from a dependency leaf
    /// (or the initial check-all) onto a project node, and the project flag marks a project node
    /// pushing its state to its leaves.
    /// </summary>
    private bool m_bLeafNodeUpdating;
    private bool m_bProjectNodeUpdating;
    private System.Windows.Forms.ToolTip m_toolTip;
    /// <summary>
    /// Console names whose communication error has already been shown, so each console warns at
    /// most once while the form is open.
    /// </summary>
    private StringCollection m_ErrorNameCollection;
    /// <summary>
    /// Relative paths of every existing file added to the tree, filled by AddSingleProjectItem.
    /// </summary>
    private StringDictionary m_AllFilesList;
    private System.Windows.Forms.TabPage tabPageWorkspaceSettings;
    private System.Windows.Forms.TreeView treeViewWorkspaceSettings;
    private System.Windows.Forms.ImageList imageListWorkspaceTreeView;
    private System.Windows.Forms.TabPage tabPageEnvironment;
    private System.Windows.Forms.ListView listViewEnvironment;
    private System.Windows.Forms.ColumnHeader columnHeaderVariableName;
    private System.Windows.Forms.ColumnHeader columnHeaderVariableValue;
    private System.Windows.Forms.Button buttonAddEnvironment;
    private System.Windows.Forms.Button buttonRemoveEnvironment;
    private System.Windows.Forms.TextBox textBoxEnvironmentName;
    private System.Windows.Forms.TextBox textBoxEnvironmentValue;
    private System.Windows.Forms.Label labelEnvironmentName;
    private System.Windows.Forms.Label labelEnvironmentValue;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Sets up state and controls only; the slow loading happens in LoadSlowUIComponents after
    /// Load. Any exception is logged, not rethrown, so the form can still open in a partial state.
    /// </summary>
    public EditProjectReflectorSettingsForm( EnvDTE.Project project, bool bShowWorkspaceTabFirst )
    {
      try
      {
        m_ErrorNameCollection = new StringCollection();
        m_AllFilesList = new CaseKeepingStringDictionary();

        m_VSProject = project;
        m_bShowWorkspaceTabFirst = bShowWorkspaceTabFirst;
        // Opening on the workspace tab counts as having shown it, which lets SaveSettings take the
        // file list.
        m_bWorkspaceTabShown = bShowWorkspaceTabFirst;
        m_bEnvironmentTabShown = false;
        m_EnvDTE = m_VSProject.DTE;
        // Stored file paths are made relative to this directory, the folder holding the project
        // file.
        m_sProjectDirectory = Path.GetDirectoryName( m_VSProject.FileName );
        m_ProjectDependencyList = new ArrayList();
        m_bNewProjectSettingsCreated = false;
        m_bTreeInitialized = false;
        m_bLeafNodeUpdating = false;
        m_bProjectNodeUpdating = false;
        
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();

        // The project and step combos show and bind to each item's Name property; the console
        // combo gets the same setup later, on the loader thread.
        comboBoxProjects.ValueMember = "Name";
        comboBoxProjects.DisplayMember = "Name";

        comboBoxSteps.ValueMember = "Name";
        comboBoxSteps.DisplayMember = "Name";

        //
        // setup tooltips
        //
        m_toolTip.SetToolTip( checkBoxActive, checkBoxActive.AccessibleDescription );
        m_toolTip.SetToolTip( tabControlReflectorSettings,
                              tabControlReflectorSettings.AccessibleDescription );
        m_toolTip.SetToolTip( tabPageConsoleSettings, tabPageConsoleSettings.AccessibleDescription );
        m_toolTip.SetToolTip( tabPageWorkspaceSettings, tabPageWorkspaceSettings.AccessibleDescription );
        m_toolTip.SetToolTip( tabPageEnvironment, tabPageEnvironment.AccessibleDescription );
        m_toolTip.SetToolTip( comboBoxConsoles, comboBoxConsoles.AccessibleDescription );
        m_toolTip.SetToolTip( comboBoxProjects, comboBoxProjects.AccessibleDescription );
        m_toolTip.SetToolTip( comboBoxSteps, comboBoxSteps.AccessibleDescription );
        m_toolTip.SetToolTip( textBoxRelativePath, textBoxRelativePath.AccessibleDescription );
        m_toolTip.SetToolTip( labelConsole, labelConsole.AccessibleDescription );
        m_toolTip.SetToolTip( labelProject, labelProject.AccessibleDescription );
        m_toolTip.SetToolTip( labelStep, labelStep.AccessibleDescription );
        m_toolTip.SetToolTip( labelRelativePath, labelRelativePath.AccessibleDescription );
        m_toolTip.SetToolTip( buttonOK, buttonOK.AccessibleDescription );
        m_toolTip.SetToolTip( buttonCancel, buttonCancel.AccessibleDescription );
        m_toolTip.SetToolTip( treeViewWorkspaceSettings, treeViewWorkspaceSettings.AccessibleDescription );

        // Enables the tab pages to match the checkbox's designer state; they are updated again
        // when the loader sets Checked from the stored settings.
        UpdateComponentVisibility();

        // Small shell icons; SetTreeViewImageList attaches this list to the tree, so node image
        // indexes below are indexes into it.
        m_sysImageList =
          new WelneNex.Utils.SysImageList( WelneNex.Utils.Win32.SysImageListSize.smallIcons );

        WelneNex.Utils.SysImageListHelper.SetTreeViewImageList(
          treeViewWorkspaceSettings, m_sysImageList, false );

        // Selecting the tab here, before Load, makes the workspace tab the first one the user
        // sees; LoadSlowUIComponents uses the same flag to build the tree before the console
        // selections.
        if ( m_bShowWorkspaceTabFirst )
        {
          tabControlReflectorSettings.SelectedTab = tabPageWorkspaceSettings;
        }

        // set form title
        this.Text = "Project: " + m_VSProject.Name;
      }
      catch ( Exception exception )
      {
        BFConnect.Logger.WriteString( WelneNex.Utils.GenericLogger.LogSeverity.Error,
          "{0}\r\n{1}", exception.Message, exception.StackTrace );
      }
    }



    /// <summary>
    /// Runs on the UI thread through Invoke from the loader thread.
    /// </summary>
    private void SetCursorOnCorrectThread( Cursor newCursor )
    {
      Cursor = newCursor;
    }

    /// <summary>
    /// Run on the UI thread; binding the data source can select the first console and so raise
    /// comboBoxConsoles_SelectedIndexChanged, which connects to that console.
    /// </summary>
    private void UpdateComboBoxOnCorrectThread()
    {
      comboBoxConsoles.ValueMember = "Name";
      comboBoxConsoles.DisplayMember = "Name";

      comboBoxConsoles.DataSource = Settings.StaticSettings.ManagementConsoleList;
    }



    /// <summary>
    /// Body of the worker thread started in the Load handler. It does the non-UI work itself and
    /// marshals every control update through Invoke or BeginInvoke, restoring the original cursor
    /// at the end. An exception is logged and the rest of the loading is skipped, which also leaves
    /// the wait cursor in place.
    /// </summary>
    private void LoadSlowUIComponents()
    {
      try
      {
        Cursor curCursor = Cursor;
        SetCursorDelegate setWaitCursor = new SetCursorDelegate( SetCursorOnCorrectThread );
        Invoke( setWaitCursor, new object[] { Cursors.WaitCursor } );

        // cache the folder image indicies
        m_nClosedFolderIndex =
          m_sysImageList.IconIndex( m_sProjectDirectory, true );
        // Both folder indexes must be known before LoadWorkspaceSettings is posted, because tree
        // building uses the closed-folder index for folder and dependency nodes.
        m_nOpenFolderIndex =
          m_sysImageList.IconIndex
          ( m_sProjectDirectory, true, WelneNex.Utils.Win32.ShellIconStateConstants.openFolder );

        UpdateComboBoxDelegate comboFunc = new UpdateComboBoxDelegate( UpdateComboBoxOnCorrectThread );
        Invoke( comboFunc );

        // see if we have reflector settings
        m_ProjectReflectorSettings = ProjectReflectorSettings.GetReflectorSettings( m_VSProject );

        // Null here means the stored settings, if any, are not yet tied to a console.
        m_ManagementConsoleSettingsOriginal = null;
        if ( m_ProjectReflectorSettings != null )
        {
          m_ManagementConsoleSettingsOriginal = m_ProjectReflectorSettings.ManagementConsoleSettings;
        }

        m_projectGuid = VisStudioUtils.GetProjectGuid( m_VSProject );

        // New settings get the project's GUID and unique name so they can be found for this
        // project again.
        if ( m_ProjectReflectorSettings == null )
        {
          m_bNewProjectSettingsCreated = true;
          m_ProjectReflectorSettings = new ProjectReflectorSettings();
          m_ProjectReflectorSettings.GUID = m_projectGuid;
          m_ProjectReflectorSettings.UniqueName = m_VSProject.UniqueName;
        }
        // Must be loaded before the workspace loader is posted, since LoadWorkspaceSettings reads
        // its checked items and environment entries.
        m_ReflectorFileData = m_ProjectReflectorSettings.LoadProjectFileData( m_VSProject );

        LoadWorkspaceSettingsDelegate workspaceFunc = new LoadWorkspaceSettingsDelegate( LoadWorkspaceSettings );
        // Posted to the UI thread without waiting, so the console loading below can overlap with
        // the tree building.
        IAsyncResult result = BeginInvoke( workspaceFunc );

        // need to load only the workspace tab UI before we end the async call
        if ( m_bShowWorkspaceTabFirst )
        {
          // EndInvoke blocks until the posted tree building has finished; with the workspace tab
          // first, the tree is complete before any console connection is attempted.
          EndInvoke( result );

          LoadConsoleSettings();
        }
        else
        {
          // Otherwise the console selections are restored first and the loader waits for the tree
          // afterwards; either way both are done before the cursor is restored.
          LoadConsoleSettings();

          EndInvoke( result );
        }

        SetCursorDelegate restoreCursor = new SetCursorDelegate( SetCursorOnCorrectThread );
        Invoke( restoreCursor, new object[] { curCursor } );
      }
      catch ( Exception exception )
      {
        BFConnect.Logger.WriteString( WelneNex.Utils.GenericLogger.LogSeverity.Error,
          "{0}\r\n{1}", exception.Message, exception.StackTrace );
      }
    }

    /// <summary>
    /// Runs on the UI thread. It adds the solution file, then the edited project with its files and
    /// its dependency projects, applies the stored checks or checks everything for new settings,
    /// and fills the environment list.
    /// </summary>
    private void LoadWorkspaceSettings()
    {
      try
      {
        treeViewWorkspaceSettings.BeginUpdate();

        EnvDTE.Solution solution = m_VSProject.DTE.Solution;
        // The solution file node gets no child nodes; it is added mainly so its path is recorded
        // in m_AllFilesList.
        AddSingleProjectItem( treeViewWorkspaceSettings.Nodes, solution.FileName,
          Path.GetFileName( solution.FileName ), false, solution, false );

        // Passing true keeps the EnvDTE.Project as the node's tag, so AfterCheck handles this node
        // as a project.
        TreeNode topWorkspaceNode = AddSingleProjectItem(
          treeViewWorkspaceSettings.Nodes, m_VSProject.FileName, m_VSProject.Name, false,
          m_VSProject, true );

        if ( topWorkspaceNode != null )
        {
          AddProjectToWorkspace( topWorkspaceNode.Nodes, m_VSProject );

          // expand the treenode, since the entire file list will be listed
          topWorkspaceNode.Expand();
        }

        // For existing settings, files listed in DictionaryCheckedItems are checked before
        // m_bTreeInitialized is set, so AfterCheck only adjusts parents and does not add them
        // again.
        if ( m_bNewProjectSettingsCreated == false )
        {
          // update the treeview of the file list
          CheckNodesInFileList( treeViewWorkspaceSettings.Nodes );
        }

        m_bTreeInitialized = true;

        // For new settings, checking the project node with the leaf flag set lets
        // CheckAllChildNodes run despite the Unknown action, and because the tree is now marked
        // initialized every file ends up in DictionaryCheckedItems.
        if ( m_bNewProjectSettingsCreated && topWorkspaceNode != null )
        {
          m_bLeafNodeUpdating = true;
          topWorkspaceNode.Checked = true;
          m_bLeafNodeUpdating = false;
        }

        treeViewWorkspaceSettings.EndUpdate();
        
        // Each stored environment entry becomes a row with the name in the first column and the
        // value in the second.
        foreach ( DictionaryEntry item in m_ReflectorFileData.DictionaryEnvironmentEntries )
        {
          string[] saTemp = new string[2];
          saTemp[0] = (string) item.Key;
          saTemp[1] = (string) item.Value;

          ListViewItem newItem = new ListViewItem( saTemp );
          listViewEnvironment.Items.Add( newItem );
        }
        
      }
      catch ( Exception exception )
      {
        BFConnect.Logger.WriteString( WelneNex.Utils.GenericLogger.LogSeverity.Error,
          "{0}\r\n{1}", exception.Message, exception.StackTrace );
      }
    }

    /// <summary>
    /// Builds the project's file tree and its dependency tree breadth first: each queue item pairs
    /// a project with the node collection to fill. A dependency seen for the first time gets its
    /// own subtree and is queued; every later occurrence becomes a leaf whose tag is the first
    /// node. For example, if A depends on B and C and B also depends on C, C's full subtree sits
    /// under A's dependency folder and B's folder holds only a leaf pointing to it.
    /// </summary>
    private void AddProjectToWorkspace( TreeNodeCollection nodeCollectionToAdd, EnvDTE.Project projectToAdd )
    {
      Queue queue = new Queue();
      queue.Enqueue( new ProjectQueueItem( nodeCollectionToAdd, projectToAdd ) );

      while ( queue.Count != 0 )
      {
        ProjectQueueItem item = queue.Dequeue() as ProjectQueueItem;
        TreeNodeCollection nodes = item.Nodes;
        EnvDTE.Project project = item.Project;

        // Adds the project file itself as a file node, which gives it a relative-path tag and a
        // place in m_AllFilesList.
        AddSingleProjectItem( nodes, project.FileName, Path.GetFileName( project.FileName ),
          false, project, false );

        AddProjectItems( nodes, project.ProjectItems );

        // keep the dependencies in a seperate folder

        string dependencyFolderText = string.Format(
          Settings.ResourceManager.GetString( "DependencyFolderText" ), project.Name );

        // The dependency folder has no tag; it is only added to the tree if at least one
        // dependency was found.
        TreeNode dependencyFolderNode = new TreeNode( dependencyFolderText,
          m_nClosedFolderIndex, m_nClosedFolderIndex );

        foreach ( EnvDTE.Project dependentProject in VisStudioUtils.GetProjectDependencies( project ) )
        {
          ProjectDependencyMapping existingDependency =
            GetProjectDependencyMapping( dependentProject );

          if ( existingDependency != null )
          {
            // this dependency exists, add a duplicate leaf node
            // its been previously added to the tree
            string leafText = string.Format(
              Settings.ResourceManager.GetString( "DependencyDuplicateText" ),
              dependentProject.Name, existingDependency.Owner.Name );

            TreeNode dependencyNodeLeaf = new TreeNode( leafText,
              existingDependency.ProjectNode.ImageIndex,
              existingDependency.ProjectNode.SelectedImageIndex );
            
            // The tag links the leaf to the project node that owns the subtree; registering the
            // leaf lets a check on that project node reach every duplicate.
            dependencyNodeLeaf.Tag = existingDependency.ProjectNode;
            existingDependency.AssociatedLeaves.Add( dependencyNodeLeaf );
            dependencyFolderNode.Nodes.Add( dependencyNodeLeaf );
          }
          else
          {
            // this is a new dependency
            TreeNode dependentProjectNode = AddSingleProjectItem(
              dependencyFolderNode.Nodes, dependentProject.FileName,
              dependentProject.Name, false, dependentProject, true );

            // keep track of this project so we dont insert its dependencies more than once
            ProjectDependencyMapping mapping =
              new ProjectDependencyMapping( dependentProject, project, dependentProjectNode );

            // Registering before enqueueing means a project met again later in the same walk
            // becomes a leaf instead of a second subtree, which also stops cycles between
            // dependencies from looping.
            m_ProjectDependencyList.Add( mapping );

            queue.Enqueue(
              new ProjectQueueItem( dependentProjectNode.Nodes, dependentProject ) );
          }
        }

        if ( dependencyFolderNode.Nodes.Count > 0 )
        {
          nodes.Add( dependencyFolderNode );
        }
      }
    }

    /// <summary>
    /// Run on the UI thread; setting the console selection raises the console combo handler, which
    /// connects and fills the projects list that LoadConsoleSettings selects from next.
    /// </summary>
    private void UpdateConsoleSettingsOnCorrectThread()
    {
      checkBoxActive.Checked = m_ProjectReflectorSettings.ReflectorFileData.Active;
      textBoxRelativePath.Text = m_ProjectReflectorSettings.RelativeReflectionPath;
      comboBoxConsoles.SelectedItem = m_ManagementConsoleSettingsOriginal;
    }

    private void SetButtonOkOnCorrectThread( bool enabled )
    {
      buttonOK.Enabled = enabled;
    }

    private void SetSelectedItemOnCorrectThread( ComboBox currentComboBox, object selectedItem )
    {
      currentComboBox.SelectedItem = selectedItem;
    }

    /// <summary>
    /// Runs on the loader thread and restores the stored console, project and step into the combos;
    /// new settings have nothing to restore. The project is matched by database ID, the step by
    /// database ID and name. OK is enabled only after both are found; if the console cannot be
    /// read, OK is disabled and the warning is shown once per console name.
    /// </summary>
    private void LoadConsoleSettings()
    {
      if ( m_bNewProjectSettingsCreated )
      {
        return;
      }

      UpdateConsoleSettingsDelegate consoleFunc = new UpdateConsoleSettingsDelegate( UpdateConsoleSettingsOnCorrectThread );
      Invoke( consoleFunc );

      WelneNex.API.Project project = null;

      try
      {
        foreach ( WelneNex.API.Project _project in
          m_ManagementConsoleSettingsOriginal.ManagementConsole.Projects )
        {
          if ( WelneNex.Utils.InternalAPIAccess.GetDatabaseID( _project ) ==
            m_ProjectReflectorSettings.ProjectID )
          {
            project = _project;
            break;
          }
        }

        // A stored project missing from the console leaves the combos on whatever the binding
        // selected.
        if ( project == null )
        {
          BFConnect.Logger.WriteString( WelneNex.Utils.GenericLogger.LogSeverity.Error,
            "null selected project" );
          return;
        }

        SelectedItemDelegate selectedProjectFunc = new SelectedItemDelegate( SetSelectedItemOnCorrectThread );
        Invoke( selectedProjectFunc, new object[] { comboBoxProjects, project } );

        WelneNex.API.Step selectedStep = null;
        foreach ( WelneNex.API.Step step in project.Steps )
        {
          if ( WelneNex.Utils.InternalAPIAccess.GetDatabaseID( step ) ==
            m_ProjectReflectorSettings.StepID && step.Name == m_ProjectReflectorSettings.StepName )
          {
            selectedStep = step;
            break;
          }
        }

        if ( selectedStep == null )
        {
          BFConnect.Logger.WriteString( WelneNex.Utils.GenericLogger.LogSeverity.Error,
            "null selected step" );
          return;
        }

        SelectedItemDelegate selectedStepFunc = new SelectedItemDelegate( SetSelectedItemOnCorrectThread );
        Invoke( selectedStepFunc, new object[] { comboBoxSteps, selectedStep } );

        ButtonOKDelegate okFunc = new ButtonOKDelegate( SetButtonOkOnCorrectThread );
        Invoke( okFunc, new object[] { true } );

      }
      catch ( Exception )
      {
        // guard against failures
        ButtonOKDelegate okFunc = new ButtonOKDelegate( SetButtonOkOnCorrectThread );
        Invoke( okFunc, new object[] { false } );

        if ( m_ErrorNameCollection.Contains( m_ManagementConsoleSettingsOriginal.Name ) )
        {
          return;
        }

        m_ErrorNameCollection.Add( m_ManagementConsoleSettingsOriginal.Name );

        string errorMessage = string.Format(
          Settings.ResourceManager.GetString( "ConsoleCommunicationError" ), m_ManagementConsoleSettingsOriginal.Name );

        MessageBox.Show( this, errorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
      }
    }

    /// <summary>
    /// Adds each project item and recurses into items that have children, so nested folders and
    /// dependent files appear under their parent.
    /// </summary>
    private void AddProjectItems( TreeNodeCollection nodeCollection, EnvDTE.ProjectItems items )
    {
      foreach ( EnvDTE.ProjectItem item in items )
      {
        string sFileName = item.get_FileNames( 0 );
        // An item with children gets the folder icon when its first file name is not an existing
        // file, which keeps it in the tree with its ProjectItem tag.
        bool bUseFolderIcon = item.ProjectItems.Count > 0;
        TreeNode currentNode =
          AddSingleProjectItem( nodeCollection, sFileName, item.Name, bUseFolderIcon, item, false );

        if ( item.ProjectItems.Count > 0 )
        {
          AddProjectItems( currentNode.Nodes, item.ProjectItems );
        }
      }
    }

    // returns the new tree node
    private TreeNode AddSingleProjectItem( TreeNodeCollection nodeCollection, string sFileName,
      string sName, bool bUseFolderIcon, object currentTag, bool bTopLevelProjectRef )
    {
      int nImageIndex;
      if ( File.Exists( sFileName ) )
      {
        nImageIndex = m_sysImageList.IconIndex( sFileName, true );

        // The top-level project reference keeps its EnvDTE.Project tag even though its file
        // exists, and is not recorded in m_AllFilesList.
        if ( bTopLevelProjectRef == false )
        {
          // check files relative to the project directory
          string relativePath = WelneNex.Utils.RelativePath.GetRelativePath( sFileName, m_sProjectDirectory );
          m_AllFilesList[ relativePath ] = null;
          currentTag = relativePath;
        }

      }
      else if ( bUseFolderIcon )
      {
        nImageIndex = m_nClosedFolderIndex;
      }
      else
      {
        // no image
        return null;
      }

      // An index of 0 is logged as a missing icon, and the shell's icon for a .txt file is used
      // instead.
      if ( nImageIndex == 0 )
      {
        BFConnect.Logger.WriteString(
          WelneNex.Utils.GenericLogger.LogSeverity.Warning,
          "Unable to find an icon for *." + Path.GetExtension( sFileName ) );
        nImageIndex = m_sysImageList.IconIndex( "*.txt", false );
      }

      TreeNode treeNode = new TreeNode( sName, nImageIndex, nImageIndex );
      treeNode.Tag = currentTag;
      nodeCollection.Add( treeNode );

      return treeNode;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        if ( components != null )
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// This method is required for Windows Form Designer support.
    /// Do not change the method contents inside the source code editor. The Forms designer might
    /// not be able to load this method if it was changed manually.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditProjectReflectorSettingsForm));
      this.checkBoxActive = new System.Windows.Forms.CheckBox();
      this.tabControlReflectorSettings = new System.Windows.Forms.TabControl();
      this.tabPageConsoleSettings = new System.Windows.Forms.TabPage();
      this.labelRelativePath = new System.Windows.Forms.Label();
      this.labelStep = new System.Windows.Forms.Label();
      this.labelProject = new System.Windows.Forms.Label();
      this.labelConsole = new System.Windows.Forms.Label();
      this.textBoxRelativePath = new System.Windows.Forms.TextBox();
      this.comboBoxSteps = new System.Windows.Forms.ComboBox();
      this.comboBoxProjects = new System.Windows.Forms.ComboBox();
      this.comboBoxConsoles = new System.Windows.Forms.ComboBox();
      this.tabPageWorkspaceSettings = new System.Windows.Forms.TabPage();
      this.treeViewWorkspaceSettings = new System.Windows.Forms.TreeView();
      this.tabPageEnvironment = new System.Windows.Forms.TabPage();
      this.listViewEnvironment = new System.Windows.Forms.ListView();
      this.columnHeaderVariableName = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderVariableValue = new System.Windows.Forms.ColumnHeader();
      this.imageListWorkspaceTreeView = new System.Windows.Forms.ImageList(this.components);
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.buttonAddEnvironment = new System.Windows.Forms.Button();
      this.buttonRemoveEnvironment = new System.Windows.Forms.Button();
      this.textBoxEnvironmentName = new System.Windows.Forms.TextBox();
      this.textBoxEnvironmentValue = new System.Windows.Forms.TextBox();
      this.labelEnvironmentName = new System.Windows.Forms.Label();
      this.labelEnvironmentValue = new System.Windows.Forms.Label();
      this.tabControlReflectorSettings.SuspendLayout();
      this.tabPageConsoleSettings.SuspendLayout();
      this.tabPageWorkspaceSettings.SuspendLayout();
      this.tabPageEnvironment.SuspendLayout();
      this.SuspendLayout();
      // 
      // checkBoxActive
      // 
      this.checkBoxActive.AccessibleDescription = resources.GetString("checkBoxActive.AccessibleDescription");
      this.checkBoxActive.AccessibleName = resources.GetString("checkBoxActive.AccessibleName");
      this.checkBoxActive.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxActive.Anchor")));
      this.checkBoxActive.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxActive.Appearance")));
      this.checkBoxActive.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxActive.BackgroundImage")));
      this.checkBoxActive.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxActive.CheckAlign")));
      this.checkBoxActive.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxActive.Dock")));
      this.checkBoxActive.Enabled = ((bool)(resources.GetObject("checkBoxActive.Enabled")));
      this.checkBoxActive.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxActive.FlatStyle")));
      this.checkBoxActive.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxActive.Font")));
      this.checkBoxActive.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxActive.Image")));
      this.checkBoxActive.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxActive.ImageAlign")));
      this.checkBoxActive.ImageIndex = ((int)(resources.GetObject("checkBoxActive.ImageIndex")));
      this.checkBoxActive.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxActive.ImeMode")));
      this.checkBoxActive.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxActive.Location")));
      this.checkBoxActive.Name = "checkBoxActive";
      this.checkBoxActive.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxActive.RightToLeft")));
      this.checkBoxActive.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxActive.Size")));
      this.checkBoxActive.TabIndex = ((int)(resources.GetObject("checkBoxActive.TabIndex")));
      this.checkBoxActive.Text = resources.GetString("checkBoxActive.Text");
      this.checkBoxActive.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxActive.TextAlign")));
      this.m_toolTip.SetToolTip(this.checkBoxActive, resources.GetString("checkBoxActive.ToolTip"));
      this.checkBoxActive.Visible = ((bool)(resources.GetObject("checkBoxActive.Visible")));
      this.checkBoxActive.CheckedChanged += new System.EventHandler(this.checkBoxActive_CheckedChanged);
      // 
      // tabControlReflectorSettings
      // 
      this.tabControlReflectorSettings.AccessibleDescription = resources.GetString("tabControlReflectorSettings.AccessibleDescription");
      this.tabControlReflectorSettings.AccessibleName = resources.GetString("tabControlReflectorSettings.AccessibleName");
      this.tabControlReflectorSettings.Alignment = ((System.Windows.Forms.TabAlignment)(resources.GetObject("tabControlReflectorSettings.Alignment")));
      this.tabControlReflectorSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabControlReflectorSettings.Anchor")));
      this.tabControlReflectorSettings.Appearance = ((System.Windows.Forms.TabAppearance)(resources.GetObject("tabControlReflectorSettings.Appearance")));
      this.tabControlReflectorSettings.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabControlReflectorSettings.BackgroundImage")));
      this.tabControlReflectorSettings.Controls.Add(this.tabPageConsoleSettings);
      this.tabControlReflectorSettings.Controls.Add(this.tabPageWorkspaceSettings);
      this.tabControlReflectorSettings.Controls.Add(this.tabPageEnvironment);
      this.tabControlReflectorSettings.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabControlReflectorSettings.Dock")));
      this.tabControlReflectorSettings.Enabled = ((bool)(resources.GetObject("tabControlReflectorSettings.Enabled")));
      this.tabControlReflectorSettings.Font = ((System.Drawing.Font)(resources.GetObject("tabControlReflectorSettings.Font")));
      this.tabControlReflectorSettings.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabControlReflectorSettings.ImeMode")));
      this.tabControlReflectorSettings.ItemSize = ((System.Drawing.Size)(resources.GetObject("tabControlReflectorSettings.ItemSize")));
      this.tabControlReflectorSettings.Location = ((System.Drawing.Point)(resources.GetObject("tabControlReflectorSettings.Location")));
      this.tabControlReflectorSettings.Name = "tabControlReflectorSettings";
      this.tabControlReflectorSettings.Padding = ((System.Drawing.Point)(resources.GetObject("tabControlReflectorSettings.Padding")));
      this.tabControlReflectorSettings.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabControlReflectorSettings.RightToLeft")));
      this.tabControlReflectorSettings.SelectedIndex = 0;
      this.tabControlReflectorSettings.ShowToolTips = ((bool)(resources.GetObject("tabControlReflectorSettings.ShowToolTips")));
      this.tabControlReflectorSettings.Size = ((System.Drawing.Size)(resources.GetObject("tabControlReflectorSettings.Size")));
      this.tabControlReflectorSettings.TabIndex = ((int)(resources.GetObject("tabControlReflectorSettings.TabIndex")));
      this.tabControlReflectorSettings.Text = resources.GetString("tabControlReflectorSettings.Text");
      this.m_toolTip.SetToolTip(this.tabControlReflectorSettings, resources.GetString("tabControlReflectorSettings.ToolTip"));
      this.tabControlReflectorSettings.Visible = ((bool)(resources.GetObject("tabControlReflectorSettings.Visible")));
      this.tabControlReflectorSettings.TabIndexChanged += new System.EventHandler(this.tabControlReflectorSettings_TabIndexChanged);
      this.tabControlReflectorSettings.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.tabControlReflectorSettings_HelpRequested);
      this.tabControlReflectorSettings.SelectedIndexChanged += new System.EventHandler(this.tabControlReflectorSettings_SelectedIndexChanged);
      // 
      // tabPageConsoleSettings
      // 
      this.tabPageConsoleSettings.AccessibleDescription = resources.GetString("tabPageConsoleSettings.AccessibleDescription");
      this.tabPageConsoleSettings.AccessibleName = resources.GetString("tabPageConsoleSettings.AccessibleName");
      this.tabPageConsoleSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPageConsoleSettings.Anchor")));
      this.tabPageConsoleSettings.AutoScroll = ((bool)(resources.GetObject("tabPageConsoleSettings.AutoScroll")));
      this.tabPageConsoleSettings.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPageConsoleSettings.AutoScrollMargin")));
      this.tabPageConsoleSettings.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPageConsoleSettings.AutoScrollMinSize")));
      this.tabPageConsoleSettings.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPageConsoleSettings.BackgroundImage")));
      this.tabPageConsoleSettings.Controls.Add(this.labelRelativePath);
      this.tabPageConsoleSettings.Controls.Add(this.labelStep);
      this.tabPageConsoleSettings.Controls.Add(this.labelProject);
      this.tabPageConsoleSettings.Controls.Add(this.labelConsole);
      this.tabPageConsoleSettings.Controls.Add(this.textBoxRelativePath);
      this.tabPageConsoleSettings.Controls.Add(this.comboBoxSteps);
      this.tabPageConsoleSettings.Controls.Add(this.comboBoxProjects);
      this.tabPageConsoleSettings.Controls.Add(this.comboBoxConsoles);
      this.tabPageConsoleSettings.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPageConsoleSettings.Dock")));
      this.tabPageConsoleSettings.Enabled = ((bool)(resources.GetObject("tabPageConsoleSettings.Enabled")));
      this.tabPageConsoleSettings.Font = ((System.Drawing.Font)(resources.GetObject("tabPageConsoleSettings.Font")));
      this.tabPageConsoleSettings.ImageIndex = ((int)(resources.GetObject("tabPageConsoleSettings.ImageIndex")));
      this.tabPageConsoleSettings.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPageConsoleSettings.ImeMode")));
      this.tabPageConsoleSettings.Location = ((System.Drawing.Point)(resources.GetObject("tabPageConsoleSettings.Location")));
      this.tabPageConsoleSettings.Name = "tabPageConsoleSettings";
      this.tabPageConsoleSettings.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPageConsoleSettings.RightToLeft")));
      this.tabPageConsoleSettings.Size = ((System.Drawing.Size)(resources.GetObject("tabPageConsoleSettings.Size")));
      this.tabPageConsoleSettings.TabIndex = ((int)(resources.GetObject("tabPageConsoleSettings.TabIndex")));
      this.tabPageConsoleSettings.Text = resources.GetString("tabPageConsoleSettings.Text");
      this.m_toolTip.SetToolTip(this.tabPageConsoleSettings, resources.GetString("tabPageConsoleSettings.ToolTip"));
      this.tabPageConsoleSettings.ToolTipText = resources.GetString("tabPageConsoleSettings.ToolTipText");
      this.tabPageConsoleSettings.Visible = ((bool)(resources.GetObject("tabPageConsoleSettings.Visible")));
      // 
      // labelRelativePath
      // 
      this.labelRelativePath.AccessibleDescription = resources.GetString("labelRelativePath.AccessibleDescription");
      this.labelRelativePath.AccessibleName = resources.GetString("labelRelativePath.AccessibleName");
      this.labelRelativePath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelRelativePath.Anchor")));
      this.labelRelativePath.AutoSize = ((bool)(resources.GetObject("labelRelativePath.AutoSize")));
      this.labelRelativePath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelRelativePath.Dock")));
      this.labelRelativePath.Enabled = ((bool)(resources.GetObject("labelRelativePath.Enabled")));
      this.labelRelativePath.Font = ((System.Drawing.Font)(resources.GetObject("labelRelativePath.Font")));
      this.labelRelativePath.Image = ((System.Drawing.Image)(resources.GetObject("labelRelativePath.Image")));
      this.labelRelativePath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelRelativePath.ImageAlign")));
      this.labelRelativePath.ImageIndex = ((int)(resources.GetObject("labelRelativePath.ImageIndex")));
      this.labelRelativePath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelRelativePath.ImeMode")));
      this.labelRelativePath.Location = ((System.Drawing.Point)(resources.GetObject("labelRelativePath.Location")));
      this.labelRelativePath.Name = "labelRelativePath";
      this.labelRelativePath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelRelativePath.RightToLeft")));
      this.labelRelativePath.Size = ((System.Drawing.Size)(resources.GetObject("labelRelativePath.Size")));
      this.labelRelativePath.TabIndex = ((int)(resources.GetObject("labelRelativePath.TabIndex")));
      this.labelRelativePath.Text = resources.GetString("labelRelativePath.Text");
      this.labelRelativePath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelRelativePath.TextAlign")));
      this.m_toolTip.SetToolTip(this.labelRelativePath, resources.GetString("labelRelativePath.ToolTip"));
      this.labelRelativePath.Visible = ((bool)(resources.GetObject("labelRelativePath.Visible")));
      // 
      // labelStep
      // 
      this.labelStep.AccessibleDescription = resources.GetString("labelStep.AccessibleDescription");
      this.labelStep.AccessibleName = resources.GetString("labelStep.AccessibleName");
      this.labelStep.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelStep.Anchor")));
      this.labelStep.AutoSize = ((bool)(resources.GetObject("labelStep.AutoSize")));
      this.labelStep.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelStep.Dock")));
      this.labelStep.Enabled = ((bool)(resources.GetObject("labelStep.Enabled")));
      this.labelStep.Font = ((System.Drawing.Font)(resources.GetObject("labelStep.Font")));
      this.labelStep.Image = ((System.Drawing.Image)(resources.GetObject("labelStep.Image")));
      this.labelStep.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelStep.ImageAlign")));
      this.labelStep.ImageIndex = ((int)(resources.GetObject("labelStep.ImageIndex")));
      this.labelStep.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelStep.ImeMode")));
      this.labelStep.Location = ((System.Drawing.Point)(resources.GetObject("labelStep.Location")));
      this.labelStep.Name = "labelStep";
      this.labelStep.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelStep.RightToLeft")));
      this.labelStep.Size = ((System.Drawing.Size)(resources.GetObject("labelStep.Size")));
      this.labelStep.TabIndex = ((int)(resources.GetObject("labelStep.TabIndex")));
      this.labelStep.Text = resources.GetString("labelStep.Text");
      this.labelStep.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelStep.TextAlign")));
      this.m_toolTip.SetToolTip(this.labelStep, resources.GetString("labelStep.ToolTip"));
      this.labelStep.Visible = ((bool)(resources.GetObject("labelStep.Visible")));
      // 
      // labelProject
      // 
      this.labelProject.AccessibleDescription = resources.GetString("labelProject.AccessibleDescription");
      this.labelProject.AccessibleName = resources.GetString("labelProject.AccessibleName");
      this.labelProject.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelProject.Anchor")));
      this.labelProject.AutoSize = ((bool)(resources.GetObject("labelProject.AutoSize")));
      this.labelProject.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelProject.Dock")));
      this.labelProject.Enabled = ((bool)(resources.GetObject("labelProject.Enabled")));
      this.labelProject.Font = ((System.Drawing.Font)(resources.GetObject("labelProject.Font")));
      this.labelProject.Image = ((System.Drawing.Image)(resources.GetObject("labelProject.Image")));
      this.labelProject.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelProject.ImageAlign")));
      this.labelProject.ImageIndex = ((int)(resources.GetObject("labelProject.ImageIndex")));
      this.labelProject.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelProject.ImeMode")));
      this.labelProject.Location = ((System.Drawing.Point)(resources.GetObject("labelProject.Location")));
      this.labelProject.Name = "labelProject";
      this.labelProject.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelProject.RightToLeft")));
      this.labelProject.Size = ((System.Drawing.Size)(resources.GetObject("labelProject.Size")));
      this.labelProject.TabIndex = ((int)(resources.GetObject("labelProject.TabIndex")));
      this.labelProject.Text = resources.GetString("labelProject.Text");
      this.labelProject.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelProject.TextAlign")));
      this.m_toolTip.SetToolTip(this.labelProject, resources.GetString("labelProject.ToolTip"));
      this.labelProject.Visible = ((bool)(resources.GetObject("labelProject.Visible")));
      // 
      // labelConsole
      // 
      this.labelConsole.AccessibleDescription = resources.GetString("labelConsole.AccessibleDescription");
      this.labelConsole.AccessibleName = resources.GetString("labelConsole.AccessibleName");
      this.labelConsole.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelConsole.Anchor")));
      this.labelConsole.AutoSize = ((bool)(resources.GetObject("labelConsole.AutoSize")));
      this.labelConsole.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelConsole.Dock")));
      this.labelConsole.Enabled = ((bool)(resources.GetObject("labelConsole.Enabled")));
      this.labelConsole.Font = ((System.Drawing.Font)(resources.GetObject("labelConsole.Font")));
      this.labelConsole.Image = ((System.Drawing.Image)(resources.GetObject("labelConsole.Image")));
      this.labelConsole.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelConsole.ImageAlign")));
      this.labelConsole.ImageIndex = ((int)(resources.GetObject("labelConsole.ImageIndex")));
      this.labelConsole.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelConsole.ImeMode")));
      this.labelConsole.Location = ((System.Drawing.Point)(resources.GetObject("labelConsole.Location")));
      this.labelConsole.Name = "labelConsole";
      this.labelConsole.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelConsole.RightToLeft")));
      this.labelConsole.Size = ((System.Drawing.Size)(resources.GetObject("labelConsole.Size")));
      this.labelConsole.TabIndex = ((int)(resources.GetObject("labelConsole.TabIndex")));
      this.labelConsole.Text = resources.GetString("labelConsole.Text");
      this.labelConsole.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelConsole.TextAlign")));
      this.m_toolTip.SetToolTip(this.labelConsole, resources.GetString("labelConsole.ToolTip"));
      this.labelConsole.Visible = ((bool)(resources.GetObject("labelConsole.Visible")));
      // 
      // textBoxRelativePath
      // 
      this.textBoxRelativePath.AccessibleDescription = resources.GetString("textBoxRelativePath.AccessibleDescription");
      this.textBoxRelativePath.AccessibleName = resources.GetString("textBoxRelativePath.AccessibleName");
      this.textBoxRelativePath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxRelativePath.Anchor")));
      this.textBoxRelativePath.AutoSize = ((bool)(resources.GetObject("textBoxRelativePath.AutoSize")));
      this.textBoxRelativePath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxRelativePath.BackgroundImage")));
      this.textBoxRelativePath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxRelativePath.Dock")));
      this.textBoxRelativePath.Enabled = ((bool)(resources.GetObject("textBoxRelativePath.Enabled")));
      this.textBoxRelativePath.Font = ((System.Drawing.Font)(resources.GetObject("textBoxRelativePath.Font")));
      this.textBoxRelativePath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxRelativePath.ImeMode")));
      this.textBoxRelativePath.Location = ((System.Drawing.Point)(resources.GetObject("textBoxRelativePath.Location")));
      this.textBoxRelativePath.MaxLength = ((int)(resources.GetObject("textBoxRelativePath.MaxLength")));
      this.textBoxRelativePath.Multiline = ((bool)(resources.GetObject("textBoxRelativePath.Multiline")));
      this.textBoxRelativePath.Name = "textBoxRelativePath";
      this.textBoxRelativePath.PasswordChar = ((char)(resources.GetObject("textBoxRelativePath.PasswordChar")));
      this.textBoxRelativePath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxRelativePath.RightToLeft")));
      this.textBoxRelativePath.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxRelativePath.ScrollBars")));
      this.textBoxRelativePath.Size = ((System.Drawing.Size)(resources.GetObject("textBoxRelativePath.Size")));
      this.textBoxRelativePath.TabIndex = ((int)(resources.GetObject("textBoxRelativePath.TabIndex")));
      this.textBoxRelativePath.Text = resources.GetString("textBoxRelativePath.Text");
      this.textBoxRelativePath.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxRelativePath.TextAlign")));
      this.m_toolTip.SetToolTip(this.textBoxRelativePath, resources.GetString("textBoxRelativePath.ToolTip"));
      this.textBoxRelativePath.Visible = ((bool)(resources.GetObject("textBoxRelativePath.Visible")));
      this.textBoxRelativePath.WordWrap = ((bool)(resources.GetObject("textBoxRelativePath.WordWrap")));
      // 
      // comboBoxSteps
      // 
      this.comboBoxSteps.AccessibleDescription = resources.GetString("comboBoxSteps.AccessibleDescription");
      this.comboBoxSteps.AccessibleName = resources.GetString("comboBoxSteps.AccessibleName");
      this.comboBoxSteps.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxSteps.Anchor")));
      this.comboBoxSteps.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxSteps.BackgroundImage")));
      this.comboBoxSteps.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxSteps.Dock")));
      this.comboBoxSteps.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxSteps.Enabled = ((bool)(resources.GetObject("comboBoxSteps.Enabled")));
      this.comboBoxSteps.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxSteps.Font")));
      this.comboBoxSteps.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxSteps.ImeMode")));
      this.comboBoxSteps.IntegralHeight = ((bool)(resources.GetObject("comboBoxSteps.IntegralHeight")));
      this.comboBoxSteps.ItemHeight = ((int)(resources.GetObject("comboBoxSteps.ItemHeight")));
      this.comboBoxSteps.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxSteps.Location")));
      this.comboBoxSteps.MaxDropDownItems = ((int)(resources.GetObject("comboBoxSteps.MaxDropDownItems")));
      this.comboBoxSteps.MaxLength = ((int)(resources.GetObject("comboBoxSteps.MaxLength")));
      this.comboBoxSteps.Name = "comboBoxSteps";
      this.comboBoxSteps.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxSteps.RightToLeft")));
      this.comboBoxSteps.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxSteps.Size")));
      this.comboBoxSteps.TabIndex = ((int)(resources.GetObject("comboBoxSteps.TabIndex")));
      this.comboBoxSteps.Text = resources.GetString("comboBoxSteps.Text");
      this.m_toolTip.SetToolTip(this.comboBoxSteps, resources.GetString("comboBoxSteps.ToolTip"));
      this.comboBoxSteps.Visible = ((bool)(resources.GetObject("comboBoxSteps.Visible")));
      this.comboBoxSteps.SelectedIndexChanged += new System.EventHandler(this.comboBoxSteps_SelectedIndexChanged);
      // 
      // comboBoxProjects
      // 
      this.comboBoxProjects.AccessibleDescription = resources.GetString("comboBoxProjects.AccessibleDescription");
      this.comboBoxProjects.AccessibleName = resources.GetString("comboBoxProjects.AccessibleName");
      this.comboBoxProjects.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxProjects.Anchor")));
      this.comboBoxProjects.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxProjects.BackgroundImage")));
      this.comboBoxProjects.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxProjects.Dock")));
      this.comboBoxProjects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxProjects.Enabled = ((bool)(resources.GetObject("comboBoxProjects.Enabled")));
      this.comboBoxProjects.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxProjects.Font")));
      this.comboBoxProjects.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxProjects.ImeMode")));
      this.comboBoxProjects.IntegralHeight = ((bool)(resources.GetObject("comboBoxProjects.IntegralHeight")));
      this.comboBoxProjects.ItemHeight = ((int)(resources.GetObject("comboBoxProjects.ItemHeight")));
      this.comboBoxProjects.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxProjects.Location")));
      this.comboBoxProjects.MaxDropDownItems = ((int)(resources.GetObject("comboBoxProjects.MaxDropDownItems")));
      this.comboBoxProjects.MaxLength = ((int)(resources.GetObject("comboBoxProjects.MaxLength")));
      this.comboBoxProjects.Name = "comboBoxProjects";
      this.comboBoxProjects.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxProjects.RightToLeft")));
      this.comboBoxProjects.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxProjects.Size")));
      this.comboBoxProjects.TabIndex = ((int)(resources.GetObject("comboBoxProjects.TabIndex")));
      this.comboBoxProjects.Text = resources.GetString("comboBoxProjects.Text");
      this.m_toolTip.SetToolTip(this.comboBoxProjects, resources.GetString("comboBoxProjects.ToolTip"));
      this.comboBoxProjects.Visible = ((bool)(resources.GetObject("comboBoxProjects.Visible")));
      this.comboBoxProjects.SelectedIndexChanged += new System.EventHandler(this.comboBoxProjects_SelectedIndexChanged);
      // 
      // comboBoxConsoles
      // 
      this.comboBoxConsoles.AccessibleDescription = resources.GetString("comboBoxConsoles.AccessibleDescription");
      this.comboBoxConsoles.AccessibleName = resources.GetString("comboBoxConsoles.AccessibleName");
      this.comboBoxConsoles.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxConsoles.Anchor")));
      this.comboBoxConsoles.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxConsoles.BackgroundImage")));
      this.comboBoxConsoles.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxConsoles.Dock")));
      this.comboBoxConsoles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxConsoles.Enabled = ((bool)(resources.GetObject("comboBoxConsoles.Enabled")));
      this.comboBoxConsoles.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxConsoles.Font")));
      this.comboBoxConsoles.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxConsoles.ImeMode")));
      this.comboBoxConsoles.IntegralHeight = ((bool)(resources.GetObject("comboBoxConsoles.IntegralHeight")));
      this.comboBoxConsoles.ItemHeight = ((int)(resources.GetObject("comboBoxConsoles.ItemHeight")));
      this.comboBoxConsoles.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxConsoles.Location")));
      this.comboBoxConsoles.MaxDropDownItems = ((int)(resources.GetObject("comboBoxConsoles.MaxDropDownItems")));
      this.comboBoxConsoles.MaxLength = ((int)(resources.GetObject("comboBoxConsoles.MaxLength")));
      this.comboBoxConsoles.Name = "comboBoxConsoles";
      this.comboBoxConsoles.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxConsoles.RightToLeft")));
      this.comboBoxConsoles.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxConsoles.Size")));
      this.comboBoxConsoles.TabIndex = ((int)(resources.GetObject("comboBoxConsoles.TabIndex")));
      this.comboBoxConsoles.Text = resources.GetString("comboBoxConsoles.Text");
      this.m_toolTip.SetToolTip(this.comboBoxConsoles, resources.GetString("comboBoxConsoles.ToolTip"));
      this.comboBoxConsoles.Visible = ((bool)(resources.GetObject("comboBoxConsoles.Visible")));
      this.comboBoxConsoles.SelectedIndexChanged += new System.EventHandler(this.comboBoxConsoles_SelectedIndexChanged);
      // 
      // tabPageWorkspaceSettings
      // 
      this.tabPageWorkspaceSettings.AccessibleDescription = resources.GetString("tabPageWorkspaceSettings.AccessibleDescription");
      this.tabPageWorkspaceSettings.AccessibleName = resources.GetString("tabPageWorkspaceSettings.AccessibleName");
      this.tabPageWorkspaceSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPageWorkspaceSettings.Anchor")));
      this.tabPageWorkspaceSettings.AutoScroll = ((bool)(resources.GetObject("tabPageWorkspaceSettings.AutoScroll")));
      this.tabPageWorkspaceSettings.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPageWorkspaceSettings.AutoScrollMargin")));
      this.tabPageWorkspaceSettings.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPageWorkspaceSettings.AutoScrollMinSize")));
      this.tabPageWorkspaceSettings.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPageWorkspaceSettings.BackgroundImage")));
      this.tabPageWorkspaceSettings.Controls.Add(this.treeViewWorkspaceSettings);
      this.tabPageWorkspaceSettings.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPageWorkspaceSettings.Dock")));
      this.tabPageWorkspaceSettings.Enabled = ((bool)(resources.GetObject("tabPageWorkspaceSettings.Enabled")));
      this.tabPageWorkspaceSettings.Font = ((System.Drawing.Font)(resources.GetObject("tabPageWorkspaceSettings.Font")));
      this.tabPageWorkspaceSettings.ImageIndex = ((int)(resources.GetObject("tabPageWorkspaceSettings.ImageIndex")));
      this.tabPageWorkspaceSettings.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPageWorkspaceSettings.ImeMode")));
      this.tabPageWorkspaceSettings.Location = ((System.Drawing.Point)(resources.GetObject("tabPageWorkspaceSettings.Location")));
      this.tabPageWorkspaceSettings.Name = "tabPageWorkspaceSettings";
      this.tabPageWorkspaceSettings.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPageWorkspaceSettings.RightToLeft")));
      this.tabPageWorkspaceSettings.Size = ((System.Drawing.Size)(resources.GetObject("tabPageWorkspaceSettings.Size")));
      this.tabPageWorkspaceSettings.TabIndex = ((int)(resources.GetObject("tabPageWorkspaceSettings.TabIndex")));
      this.tabPageWorkspaceSettings.Text = resources.GetString("tabPageWorkspaceSettings.Text");
      this.m_toolTip.SetToolTip(this.tabPageWorkspaceSettings, resources.GetString("tabPageWorkspaceSettings.ToolTip"));
      this.tabPageWorkspaceSettings.ToolTipText = resources.GetString("tabPageWorkspaceSettings.ToolTipText");
      this.tabPageWorkspaceSettings.Visible = ((bool)(resources.GetObject("tabPageWorkspaceSettings.Visible")));
      // 
      // treeViewWorkspaceSettings
      // 
      this.treeViewWorkspaceSettings.AccessibleDescription = resources.GetString("treeViewWorkspaceSettings.AccessibleDescription");
      this.treeViewWorkspaceSettings.AccessibleName = resources.GetString("treeViewWorkspaceSettings.AccessibleName");
      this.treeViewWorkspaceSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("treeViewWorkspaceSettings.Anchor")));
      this.treeViewWorkspaceSettings.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("treeViewWorkspaceSettings.BackgroundImage")));
      this.treeViewWorkspaceSettings.CheckBoxes = true;
      this.treeViewWorkspaceSettings.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("treeViewWorkspaceSettings.Dock")));
      this.treeViewWorkspaceSettings.Enabled = ((bool)(resources.GetObject("treeViewWorkspaceSettings.Enabled")));
      this.treeViewWorkspaceSettings.Font = ((System.Drawing.Font)(resources.GetObject("treeViewWorkspaceSettings.Font")));
      this.treeViewWorkspaceSettings.ImageIndex = ((int)(resources.GetObject("treeViewWorkspaceSettings.ImageIndex")));
      this.treeViewWorkspaceSettings.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("treeViewWorkspaceSettings.ImeMode")));
      this.treeViewWorkspaceSettings.Indent = ((int)(resources.GetObject("treeViewWorkspaceSettings.Indent")));
      this.treeViewWorkspaceSettings.ItemHeight = ((int)(resources.GetObject("treeViewWorkspaceSettings.ItemHeight")));
      this.treeViewWorkspaceSettings.Location = ((System.Drawing.Point)(resources.GetObject("treeViewWorkspaceSettings.Location")));
      this.treeViewWorkspaceSettings.Name = "treeViewWorkspaceSettings";
      this.treeViewWorkspaceSettings.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("treeViewWorkspaceSettings.RightToLeft")));
      this.treeViewWorkspaceSettings.SelectedImageIndex = ((int)(resources.GetObject("treeViewWorkspaceSettings.SelectedImageIndex")));
      this.treeViewWorkspaceSettings.Size = ((System.Drawing.Size)(resources.GetObject("treeViewWorkspaceSettings.Size")));
      this.treeViewWorkspaceSettings.TabIndex = ((int)(resources.GetObject("treeViewWorkspaceSettings.TabIndex")));
      this.treeViewWorkspaceSettings.Text = resources.GetString("treeViewWorkspaceSettings.Text");
      this.m_toolTip.SetToolTip(this.treeViewWorkspaceSettings, resources.GetString("treeViewWorkspaceSettings.ToolTip"));
      this.treeViewWorkspaceSettings.Visible = ((bool)(resources.GetObject("treeViewWorkspaceSettings.Visible")));
      this.treeViewWorkspaceSettings.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewWorkspaceSettings_AfterExpand);
      this.treeViewWorkspaceSettings.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeViewWorkspaceSettings_AfterCollapse);
      this.treeViewWorkspaceSettings.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewWorkspaceSettings_AfterCheck);
      // 
      // tabPageEnvironment
      // 
      this.tabPageEnvironment.AccessibleDescription = resources.GetString("tabPageEnvironment.AccessibleDescription");
      this.tabPageEnvironment.AccessibleName = resources.GetString("tabPageEnvironment.AccessibleName");
      this.tabPageEnvironment.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPageEnvironment.Anchor")));
      this.tabPageEnvironment.AutoScroll = ((bool)(resources.GetObject("tabPageEnvironment.AutoScroll")));
      this.tabPageEnvironment.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPageEnvironment.AutoScrollMargin")));
      this.tabPageEnvironment.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPageEnvironment.AutoScrollMinSize")));
      this.tabPageEnvironment.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPageEnvironment.BackgroundImage")));
      this.tabPageEnvironment.Controls.Add(this.labelEnvironmentValue);
      this.tabPageEnvironment.Controls.Add(this.labelEnvironmentName);
      this.tabPageEnvironment.Controls.Add(this.textBoxEnvironmentValue);
      this.tabPageEnvironment.Controls.Add(this.textBoxEnvironmentName);
      this.tabPageEnvironment.Controls.Add(this.buttonRemoveEnvironment);
      this.tabPageEnvironment.Controls.Add(this.buttonAddEnvironment);
      this.tabPageEnvironment.Controls.Add(this.listViewEnvironment);
      this.tabPageEnvironment.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPageEnvironment.Dock")));
      this.tabPageEnvironment.Enabled = ((bool)(resources.GetObject("tabPageEnvironment.Enabled")));
      this.tabPageEnvironment.Font = ((System.Drawing.Font)(resources.GetObject("tabPageEnvironment.Font")));
      this.tabPageEnvironment.ImageIndex = ((int)(resources.GetObject("tabPageEnvironment.ImageIndex")));
      this.tabPageEnvironment.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPageEnvironment.ImeMode")));
      this.tabPageEnvironment.Location = ((System.Drawing.Point)(resources.GetObject("tabPageEnvironment.Location")));
      this.tabPageEnvironment.Name = "tabPageEnvironment";
      this.tabPageEnvironment.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPageEnvironment.RightToLeft")));
      this.tabPageEnvironment.Size = ((System.Drawing.Size)(resources.GetObject("tabPageEnvironment.Size")));
      this.tabPageEnvironment.TabIndex = ((int)(resources.GetObject("tabPageEnvironment.TabIndex")));
      this.tabPageEnvironment.Text = resources.GetString("tabPageEnvironment.Text");
      this.m_toolTip.SetToolTip(this.tabPageEnvironment, resources.GetString("tabPageEnvironment.ToolTip"));
      this.tabPageEnvironment.ToolTipText = resources.GetString("tabPageEnvironment.ToolTipText");
      this.tabPageEnvironment.Visible = ((bool)(resources.GetObject("tabPageEnvironment.Visible")));
      // 
      // listViewEnvironment
      // 
      this.listViewEnvironment.AccessibleDescription = resources.GetString("listViewEnvironment.AccessibleDescription");
      this.listViewEnvironment.AccessibleName = resources.GetString("listViewEnvironment.AccessibleName");
      this.listViewEnvironment.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("listViewEnvironment.Alignment")));
      this.listViewEnvironment.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listViewEnvironment.Anchor")));
      this.listViewEnvironment.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listViewEnvironment.BackgroundImage")));
      this.listViewEnvironment.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderVariableName,
            this.columnHeaderVariableValue});
      this.listViewEnvironment.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listViewEnvironment.Dock")));
      this.listViewEnvironment.Enabled = ((bool)(resources.GetObject("listViewEnvironment.Enabled")));
      this.listViewEnvironment.Font = ((System.Drawing.Font)(resources.GetObject("listViewEnvironment.Font")));
      this.listViewEnvironment.FullRowSelect = true;
      this.listViewEnvironment.GridLines = true;
      this.listViewEnvironment.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listViewEnvironment.ImeMode")));
      this.listViewEnvironment.LabelWrap = ((bool)(resources.GetObject("listViewEnvironment.LabelWrap")));
      this.listViewEnvironment.Location = ((System.Drawing.Point)(resources.GetObject("listViewEnvironment.Location")));
      this.listViewEnvironment.Name = "listViewEnvironment";
      this.listViewEnvironment.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listViewEnvironment.RightToLeft")));
      this.listViewEnvironment.Size = ((System.Drawing.Size)(resources.GetObject("listViewEnvironment.Size")));
      this.listViewEnvironment.TabIndex = ((int)(resources.GetObject("listViewEnvironment.TabIndex")));
      this.listViewEnvironment.Text = resources.GetString("listViewEnvironment.Text");
      this.m_toolTip.SetToolTip(this.listViewEnvironment, resources.GetString("listViewEnvironment.ToolTip"));
      this.listViewEnvironment.View = System.Windows.Forms.View.Details;
      this.listViewEnvironment.Visible = ((bool)(resources.GetObject("listViewEnvironment.Visible")));
      this.listViewEnvironment.SelectedIndexChanged += new System.EventHandler(this.listViewEnvironment_SelectedIndexChanged);
      // 
      // columnHeaderVariableName
      // 
      this.columnHeaderVariableName.Text = resources.GetString("columnHeaderVariableName.Text");
      this.columnHeaderVariableName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderVariableName.TextAlign")));
      this.columnHeaderVariableName.Width = ((int)(resources.GetObject("columnHeaderVariableName.Width")));
      // 
      // columnHeaderVariableValue
      // 
      this.columnHeaderVariableValue.Text = resources.GetString("columnHeaderVariableValue.Text");
      this.columnHeaderVariableValue.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderVariableValue.TextAlign")));
      this.columnHeaderVariableValue.Width = ((int)(resources.GetObject("columnHeaderVariableValue.Width")));
      // 
      // imageListWorkspaceTreeView
      // 
      this.imageListWorkspaceTreeView.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListWorkspaceTreeView.ImageSize")));
      this.imageListWorkspaceTreeView.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // buttonOK
      // 
      this.buttonOK.AccessibleDescription = resources.GetString("buttonOK.AccessibleDescription");
      this.buttonOK.AccessibleName = resources.GetString("buttonOK.AccessibleName");
      this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonOK.Anchor")));
      this.buttonOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonOK.BackgroundImage")));
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.None;
      this.buttonOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonOK.Dock")));
      this.buttonOK.Enabled = ((bool)(resources.GetObject("buttonOK.Enabled")));
      this.buttonOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonOK.FlatStyle")));
      this.buttonOK.Font = ((System.Drawing.Font)(resources.GetObject("buttonOK.Font")));
      this.buttonOK.Image = ((System.Drawing.Image)(resources.GetObject("buttonOK.Image")));
      this.buttonOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.ImageAlign")));
      this.buttonOK.ImageIndex = ((int)(resources.GetObject("buttonOK.ImageIndex")));
      this.buttonOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonOK.ImeMode")));
      this.buttonOK.Location = ((System.Drawing.Point)(resources.GetObject("buttonOK.Location")));
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonOK.RightToLeft")));
      this.buttonOK.Size = ((System.Drawing.Size)(resources.GetObject("buttonOK.Size")));
      this.buttonOK.TabIndex = ((int)(resources.GetObject("buttonOK.TabIndex")));
      this.buttonOK.Text = resources.GetString("buttonOK.Text");
      this.buttonOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.TextAlign")));
      this.m_toolTip.SetToolTip(this.buttonOK, resources.GetString("buttonOK.ToolTip"));
      this.buttonOK.Visible = ((bool)(resources.GetObject("buttonOK.Visible")));
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.AccessibleDescription = resources.GetString("buttonCancel.AccessibleDescription");
      this.buttonCancel.AccessibleName = resources.GetString("buttonCancel.AccessibleName");
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCancel.Anchor")));
      this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCancel.BackgroundImage")));
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCancel.Dock")));
      this.buttonCancel.Enabled = ((bool)(resources.GetObject("buttonCancel.Enabled")));
      this.buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCancel.FlatStyle")));
      this.buttonCancel.Font = ((System.Drawing.Font)(resources.GetObject("buttonCancel.Font")));
      this.buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("buttonCancel.Image")));
      this.buttonCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.ImageAlign")));
      this.buttonCancel.ImageIndex = ((int)(resources.GetObject("buttonCancel.ImageIndex")));
      this.buttonCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCancel.ImeMode")));
      this.buttonCancel.Location = ((System.Drawing.Point)(resources.GetObject("buttonCancel.Location")));
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCancel.RightToLeft")));
      this.buttonCancel.Size = ((System.Drawing.Size)(resources.GetObject("buttonCancel.Size")));
      this.buttonCancel.TabIndex = ((int)(resources.GetObject("buttonCancel.TabIndex")));
      this.buttonCancel.Text = resources.GetString("buttonCancel.Text");
      this.buttonCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.TextAlign")));
      this.m_toolTip.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
      this.buttonCancel.Visible = ((bool)(resources.GetObject("buttonCancel.Visible")));
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // m_toolTip
      // 
      this.m_toolTip.ShowAlways = true;
      // 
      // buttonAddEnvironment
      // 
      this.buttonAddEnvironment.AccessibleDescription = resources.GetString("buttonAddEnvironment.AccessibleDescription");
      this.buttonAddEnvironment.AccessibleName = resources.GetString("buttonAddEnvironment.AccessibleName");
      this.buttonAddEnvironment.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonAddEnvironment.Anchor")));
      this.buttonAddEnvironment.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAddEnvironment.BackgroundImage")));
      this.buttonAddEnvironment.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonAddEnvironment.Dock")));
      this.buttonAddEnvironment.Enabled = ((bool)(resources.GetObject("buttonAddEnvironment.Enabled")));
      this.buttonAddEnvironment.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonAddEnvironment.FlatStyle")));
      this.buttonAddEnvironment.Font = ((System.Drawing.Font)(resources.GetObject("buttonAddEnvironment.Font")));
      this.buttonAddEnvironment.Image = ((System.Drawing.Image)(resources.GetObject("buttonAddEnvironment.Image")));
      this.buttonAddEnvironment.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAddEnvironment.ImageAlign")));
      this.buttonAddEnvironment.ImageIndex = ((int)(resources.GetObject("buttonAddEnvironment.ImageIndex")));
      this.buttonAddEnvironment.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonAddEnvironment.ImeMode")));
      this.buttonAddEnvironment.Location = ((System.Drawing.Point)(resources.GetObject("buttonAddEnvironment.Location")));
      this.buttonAddEnvironment.Name = "buttonAddEnvironment";
      this.buttonAddEnvironment.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonAddEnvironment.RightToLeft")));
      this.buttonAddEnvironment.Size = ((System.Drawing.Size)(resources.GetObject("buttonAddEnvironment.Size")));
      this.buttonAddEnvironment.TabIndex = ((int)(resources.GetObject("buttonAddEnvironment.TabIndex")));
      this.buttonAddEnvironment.Text = resources.GetString("buttonAddEnvironment.Text");
      this.buttonAddEnvironment.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonAddEnvironment.TextAlign")));
      this.m_toolTip.SetToolTip(this.buttonAddEnvironment, resources.GetString("buttonAddEnvironment.ToolTip"));
      this.buttonAddEnvironment.Visible = ((bool)(resources.GetObject("buttonAddEnvironment.Visible")));
      this.buttonAddEnvironment.Click += new System.EventHandler(this.buttonAddEnvironment_Click);
      // 
      // buttonRemoveEnvironment
      // 
      this.buttonRemoveEnvironment.AccessibleDescription = resources.GetString("buttonRemoveEnvironment.AccessibleDescription");
      this.buttonRemoveEnvironment.AccessibleName = resources.GetString("buttonRemoveEnvironment.AccessibleName");
      this.buttonRemoveEnvironment.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonRemoveEnvironment.Anchor")));
      this.buttonRemoveEnvironment.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRemoveEnvironment.BackgroundImage")));
      this.buttonRemoveEnvironment.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonRemoveEnvironment.Dock")));
      this.buttonRemoveEnvironment.Enabled = ((bool)(resources.GetObject("buttonRemoveEnvironment.Enabled")));
      this.buttonRemoveEnvironment.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonRemoveEnvironment.FlatStyle")));
      this.buttonRemoveEnvironment.Font = ((System.Drawing.Font)(resources.GetObject("buttonRemoveEnvironment.Font")));
      this.buttonRemoveEnvironment.Image = ((System.Drawing.Image)(resources.GetObject("buttonRemoveEnvironment.Image")));
      this.buttonRemoveEnvironment.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonRemoveEnvironment.ImageAlign")));
      this.buttonRemoveEnvironment.ImageIndex = ((int)(resources.GetObject("buttonRemoveEnvironment.ImageIndex")));
      this.buttonRemoveEnvironment.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonRemoveEnvironment.ImeMode")));
      this.buttonRemoveEnvironment.Location = ((System.Drawing.Point)(resources.GetObject("buttonRemoveEnvironment.Location")));
      this.buttonRemoveEnvironment.Name = "buttonRemoveEnvironment";
      this.buttonRemoveEnvironment.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonRemoveEnvironment.RightToLeft")));
      this.buttonRemoveEnvironment.Size = ((System.Drawing.Size)(resources.GetObject("buttonRemoveEnvironment.Size")));
      this.buttonRemoveEnvironment.TabIndex = ((int)(resources.GetObject("buttonRemoveEnvironment.TabIndex")));
      this.buttonRemoveEnvironment.Text = resources.GetString("buttonRemoveEnvironment.Text");
      this.buttonRemoveEnvironment.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonRemoveEnvironment.TextAlign")));
      this.m_toolTip.SetToolTip(this.buttonRemoveEnvironment, resources.GetString("buttonRemoveEnvironment.ToolTip"));
      this.buttonRemoveEnvironment.Visible = ((bool)(resources.GetObject("buttonRemoveEnvironment.Visible")));
      this.buttonRemoveEnvironment.Click += new System.EventHandler(this.buttonRemoveEnvironment_Click);
      // 
      // textBoxEnvironmentName
      // 
      this.textBoxEnvironmentName.AccessibleDescription = resources.GetString("textBoxEnvironmentName.AccessibleDescription");
      this.textBoxEnvironmentName.AccessibleName = resources.GetString("textBoxEnvironmentName.AccessibleName");
      this.textBoxEnvironmentName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxEnvironmentName.Anchor")));
      this.textBoxEnvironmentName.AutoSize = ((bool)(resources.GetObject("textBoxEnvironmentName.AutoSize")));
      this.textBoxEnvironmentName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxEnvironmentName.BackgroundImage")));
      this.textBoxEnvironmentName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxEnvironmentName.Dock")));
      this.textBoxEnvironmentName.Enabled = ((bool)(resources.GetObject("textBoxEnvironmentName.Enabled")));
      this.textBoxEnvironmentName.Font = ((System.Drawing.Font)(resources.GetObject("textBoxEnvironmentName.Font")));
      this.textBoxEnvironmentName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxEnvironmentName.ImeMode")));
      this.textBoxEnvironmentName.Location = ((System.Drawing.Point)(resources.GetObject("textBoxEnvironmentName.Location")));
      this.textBoxEnvironmentName.MaxLength = ((int)(resources.GetObject("textBoxEnvironmentName.MaxLength")));
      this.textBoxEnvironmentName.Multiline = ((bool)(resources.GetObject("textBoxEnvironmentName.Multiline")));
      this.textBoxEnvironmentName.Name = "textBoxEnvironmentName";
      this.textBoxEnvironmentName.PasswordChar = ((char)(resources.GetObject("textBoxEnvironmentName.PasswordChar")));
      this.textBoxEnvironmentName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxEnvironmentName.RightToLeft")));
      this.textBoxEnvironmentName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxEnvironmentName.ScrollBars")));
      this.textBoxEnvironmentName.Size = ((System.Drawing.Size)(resources.GetObject("textBoxEnvironmentName.Size")));
      this.textBoxEnvironmentName.TabIndex = ((int)(resources.GetObject("textBoxEnvironmentName.TabIndex")));
      this.textBoxEnvironmentName.Text = resources.GetString("textBoxEnvironmentName.Text");
      this.textBoxEnvironmentName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxEnvironmentName.TextAlign")));
      this.m_toolTip.SetToolTip(this.textBoxEnvironmentName, resources.GetString("textBoxEnvironmentName.ToolTip"));
      this.textBoxEnvironmentName.Visible = ((bool)(resources.GetObject("textBoxEnvironmentName.Visible")));
      this.textBoxEnvironmentName.WordWrap = ((bool)(resources.GetObject("textBoxEnvironmentName.WordWrap")));
      // 
      // textBoxEnvironmentValue
      // 
      this.textBoxEnvironmentValue.AccessibleDescription = resources.GetString("textBoxEnvironmentValue.AccessibleDescription");
      this.textBoxEnvironmentValue.AccessibleName = resources.GetString("textBoxEnvironmentValue.AccessibleName");
      this.textBoxEnvironmentValue.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxEnvironmentValue.Anchor")));
      this.textBoxEnvironmentValue.AutoSize = ((bool)(resources.GetObject("textBoxEnvironmentValue.AutoSize")));
      this.textBoxEnvironmentValue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxEnvironmentValue.BackgroundImage")));
      this.textBoxEnvironmentValue.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxEnvironmentValue.Dock")));
      this.textBoxEnvironmentValue.Enabled = ((bool)(resources.GetObject("textBoxEnvironmentValue.Enabled")));
      this.textBoxEnvironmentValue.Font = ((System.Drawing.Font)(resources.GetObject("textBoxEnvironmentValue.Font")));
      this.textBoxEnvironmentValue.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxEnvironmentValue.ImeMode")));
      this.textBoxEnvironmentValue.Location = ((System.Drawing.Point)(resources.GetObject("textBoxEnvironmentValue.Location")));
      this.textBoxEnvironmentValue.MaxLength = ((int)(resources.GetObject("textBoxEnvironmentValue.MaxLength")));
      this.textBoxEnvironmentValue.Multiline = ((bool)(resources.GetObject("textBoxEnvironmentValue.Multiline")));
      this.textBoxEnvironmentValue.Name = "textBoxEnvironmentValue";
      this.textBoxEnvironmentValue.PasswordChar = ((char)(resources.GetObject("textBoxEnvironmentValue.PasswordChar")));
      this.textBoxEnvironmentValue.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxEnvironmentValue.RightToLeft")));
      this.textBoxEnvironmentValue.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxEnvironmentValue.ScrollBars")));
      this.textBoxEnvironmentValue.Size = ((System.Drawing.Size)(resources.GetObject("textBoxEnvironmentValue.Size")));
      this.textBoxEnvironmentValue.TabIndex = ((int)(resources.GetObject("textBoxEnvironmentValue.TabIndex")));
      this.textBoxEnvironmentValue.Text = resources.GetString("textBoxEnvironmentValue.Text");
      this.textBoxEnvironmentValue.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxEnvironmentValue.TextAlign")));
      this.m_toolTip.SetToolTip(this.textBoxEnvironmentValue, resources.GetString("textBoxEnvironmentValue.ToolTip"));
      this.textBoxEnvironmentValue.Visible = ((bool)(resources.GetObject("textBoxEnvironmentValue.Visible")));
      this.textBoxEnvironmentValue.WordWrap = ((bool)(resources.GetObject("textBoxEnvironmentValue.WordWrap")));
      // 
      // labelEnvironmentName
      // 
      this.labelEnvironmentName.AccessibleDescription = resources.GetString("labelEnvironmentName.AccessibleDescription");
      this.labelEnvironmentName.AccessibleName = resources.GetString("labelEnvironmentName.AccessibleName");
      this.labelEnvironmentName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelEnvironmentName.Anchor")));
      this.labelEnvironmentName.AutoSize = ((bool)(resources.GetObject("labelEnvironmentName.AutoSize")));
      this.labelEnvironmentName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelEnvironmentName.Dock")));
      this.labelEnvironmentName.Enabled = ((bool)(resources.GetObject("labelEnvironmentName.Enabled")));
      this.labelEnvironmentName.Font = ((System.Drawing.Font)(resources.GetObject("labelEnvironmentName.Font")));
      this.labelEnvironmentName.Image = ((System.Drawing.Image)(resources.GetObject("labelEnvironmentName.Image")));
      this.labelEnvironmentName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelEnvironmentName.ImageAlign")));
      this.labelEnvironmentName.ImageIndex = ((int)(resources.GetObject("labelEnvironmentName.ImageIndex")));
      this.labelEnvironmentName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelEnvironmentName.ImeMode")));
      this.labelEnvironmentName.Location = ((System.Drawing.Point)(resources.GetObject("labelEnvironmentName.Location")));
      this.labelEnvironmentName.Name = "labelEnvironmentName";
      this.labelEnvironmentName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelEnvironmentName.RightToLeft")));
      this.labelEnvironmentName.Size = ((System.Drawing.Size)(resources.GetObject("labelEnvironmentName.Size")));
      this.labelEnvironmentName.TabIndex = ((int)(resources.GetObject("labelEnvironmentName.TabIndex")));
      this.labelEnvironmentName.Text = resources.GetString("labelEnvironmentName.Text");
      this.labelEnvironmentName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelEnvironmentName.TextAlign")));
      this.m_toolTip.SetToolTip(this.labelEnvironmentName, resources.GetString("labelEnvironmentName.ToolTip"));
      this.labelEnvironmentName.Visible = ((bool)(resources.GetObject("labelEnvironmentName.Visible")));
      // 
      // labelEnvironmentValue
      // 
      this.labelEnvironmentValue.AccessibleDescription = resources.GetString("labelEnvironmentValue.AccessibleDescription");
      this.labelEnvironmentValue.AccessibleName = resources.GetString("labelEnvironmentValue.AccessibleName");
      this.labelEnvironmentValue.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelEnvironmentValue.Anchor")));
      this.labelEnvironmentValue.AutoSize = ((bool)(resources.GetObject("labelEnvironmentValue.AutoSize")));
      this.labelEnvironmentValue.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelEnvironmentValue.Dock")));
      this.labelEnvironmentValue.Enabled = ((bool)(resources.GetObject("labelEnvironmentValue.Enabled")));
      this.labelEnvironmentValue.Font = ((System.Drawing.Font)(resources.GetObject("labelEnvironmentValue.Font")));
      this.labelEnvironmentValue.Image = ((System.Drawing.Image)(resources.GetObject("labelEnvironmentValue.Image")));
      this.labelEnvironmentValue.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelEnvironmentValue.ImageAlign")));
      this.labelEnvironmentValue.ImageIndex = ((int)(resources.GetObject("labelEnvironmentValue.ImageIndex")));
      this.labelEnvironmentValue.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelEnvironmentValue.ImeMode")));
      this.labelEnvironmentValue.Location = ((System.Drawing.Point)(resources.GetObject("labelEnvironmentValue.Location")));
      this.labelEnvironmentValue.Name = "labelEnvironmentValue";
      this.labelEnvironmentValue.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelEnvironmentValue.RightToLeft")));
      this.labelEnvironmentValue.Size = ((System.Drawing.Size)(resources.GetObject("labelEnvironmentValue.Size")));
      this.labelEnvironmentValue.TabIndex = ((int)(resources.GetObject("labelEnvironmentValue.TabIndex")));
      this.labelEnvironmentValue.Text = resources.GetString("labelEnvironmentValue.Text");
      this.labelEnvironmentValue.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelEnvironmentValue.TextAlign")));
      this.m_toolTip.SetToolTip(this.labelEnvironmentValue, resources.GetString("labelEnvironmentValue.ToolTip"));
      this.labelEnvironmentValue.Visible = ((bool)(resources.GetObject("labelEnvironmentValue.Visible")));
      // 
      // EditProjectReflectorSettingsForm
      // 
      this.AcceptButton = this.buttonOK;
      this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
      this.AccessibleName = resources.GetString("$this.AccessibleName");
      this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
      this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
      this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
      this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.CancelButton = this.buttonCancel;
      this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.tabControlReflectorSettings);
      this.Controls.Add(this.checkBoxActive);
      this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
      this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
      this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
      this.MaximizeBox = false;
      this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
      this.MinimizeBox = false;
      this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
      this.Name = "EditProjectReflectorSettingsForm";
      this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
      this.ShowInTaskbar = false;
      this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
      this.Text = resources.GetString("$this.Text");
      this.m_toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
      this.TopMost = true;
      this.Load += new System.EventHandler(this.EditProjectReflectorSettingsForm_Load);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.EditProjectReflectorSettingsForm_HelpRequested);
      this.tabControlReflectorSettings.ResumeLayout(false);
      this.tabPageConsoleSettings.ResumeLayout(false);
      this.tabPageWorkspaceSettings.ResumeLayout(false);
      this.tabPageEnvironment.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    private void checkBoxActive_CheckedChanged(object sender, System.EventArgs e)
    {
      UpdateComponentVisibility();
    }

    /// <summary>
    /// The three tabs follow the Active checkbox; the checkbox, OK and Cancel stay usable.
    /// </summary>
    private void UpdateComponentVisibility()
    {
      tabPageConsoleSettings.Enabled = checkBoxActive.Checked;
      tabPageWorkspaceSettings.Enabled = checkBoxActive.Checked;
      tabPageEnvironment.Enabled = checkBoxActive.Checked;
    }

    /// <summary>
    /// Connects to the newly selected console and fills the project combo with its non-library
    /// projects, which can in turn raise the project handler. A failed connection or read empties
    /// both lists, disables OK and warns once per console name.
    /// </summary>
    private void comboBoxConsoles_SelectedIndexChanged( object sender, System.EventArgs e )
    {
      m_ManagementConsoleSettings = (ManagementConsoleSettings) comboBoxConsoles.SelectedItem;
      m_ManagementConsole = m_ManagementConsoleSettings.ManagementConsole;

      comboBoxProjects.Enabled = true;

      ArrayList nonLibraryProjects = new ArrayList();

      try
      {
        m_ManagementConsoleSettings.Connect();
        foreach ( WelneNex.API.Project project in m_ManagementConsole.Projects )
        {
          if ( !project.IsLibrary )
          {
            nonLibraryProjects.Add( project );
          }
        }

        // The filtered projects are copied into a typed array that becomes the combo's data
        // source.
        WelneNex.API.Project[] nonLibraryProjectArray = new WelneNex.API.Project[nonLibraryProjects.Count];
        for ( int i = 0; i < nonLibraryProjects.Count; i++ )
        {
          nonLibraryProjectArray[i] = (WelneNex.API.Project) nonLibraryProjects[i];
        }

        comboBoxProjects.DataSource = nonLibraryProjectArray;
        buttonOK.Enabled = true;
      }
      catch ( Exception )
      {
        comboBoxProjects.DataSource = new WelneNex.API.Project[0];
        comboBoxSteps.DataSource = new WelneNex.API.Step[0];
        buttonOK.Enabled = false;

        if ( m_ErrorNameCollection.Contains( m_ManagementConsoleSettings.Name ) )
        {
          return;
        }

        m_ErrorNameCollection.Add( m_ManagementConsoleSettings.Name );

        string errorMessage = string.Format(
          Settings.ResourceManager.GetString( "ConsoleCommunicationError" ), m_ManagementConsoleSettings.Name );

        MessageBox.Show( this, errorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
      }
    }

    /// <summary>
    /// Binds the chosen project's steps to the step combo; a failure empties it, disables OK and
    /// reports the error under the current console's name.
    /// </summary>
    private void comboBoxProjects_SelectedIndexChanged( object sender, System.EventArgs e )
    {
      m_WelneNexProject = (WelneNex.API.Project) comboBoxProjects.SelectedItem;
      comboBoxSteps.Enabled = true;

      try
      {
        comboBoxSteps.DataSource = m_WelneNexProject.Steps;
        buttonOK.Enabled = true;
      }
      catch ( Exception )
      {
        comboBoxSteps.DataSource = new WelneNex.API.Step[0];
        buttonOK.Enabled = false;

        if ( m_ErrorNameCollection.Contains( m_ManagementConsoleSettings.Name ) )
        {
          return;
        }

        m_ErrorNameCollection.Add( m_ManagementConsoleSettings.Name );

        string errorMessage = string.Format(
          Settings.ResourceManager.GetString( "ConsoleCommunicationError" ), m_ManagementConsoleSettings.Name );

        MessageBox.Show( this, errorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Warning );
      }
    }

    private void comboBoxSteps_SelectedIndexChanged( object sender, System.EventArgs e )
    {
      m_Step = (WelneNex.API.Step) comboBoxSteps.SelectedItem;
    }

    /// <summary>
    /// With Active checked, at least one file must be checked; otherwise the workspace tab is
    /// brought forward and an error is shown, and the form stays open.
    /// </summary>
    private void buttonOK_Click( object sender, System.EventArgs e )
    {
      if ( checkBoxActive.Checked && m_ReflectorFileData.DictionaryCheckedItems.Count == 0 )
      {
        string errorMessage =
          string.Format( Settings.ResourceManager.GetString( "NoFilesSelectedText" ), m_VSProject.Name );

        string errorTitle = Settings.ResourceManager.GetString( "NoFilesSelectedTitle" );

        tabControlReflectorSettings.SelectedTab = tabPageWorkspaceSettings;
        MessageBox.Show( errorMessage, errorTitle, MessageBoxButtons.OK,
          MessageBoxIcon.Error );
        return;
      }

      SaveSettings();

      // Set here, not by the button, so that the warning above leaves the dialog open.
      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// m_WelneNexProject and m_Step come from the combo handlers. A new entry is added to the
    /// chosen console, and an existing one changing console is removed from the old one and added
    /// to the new.
    /// </summary>
    private void SaveSettings()
    {
      // Depends on m_WelneNexProject and m_Step having been set by the combo handlers; they are
      // read here without checks.
      m_ProjectReflectorSettings.ReflectorFileData.Active = checkBoxActive.Checked;

      m_ProjectReflectorSettings.ProjectID =
        WelneNex.Utils.InternalAPIAccess.GetDatabaseID( m_WelneNexProject );
      m_ProjectReflectorSettings.StepName = m_Step.Name;
      m_ProjectReflectorSettings.StepID =
        WelneNex.Utils.InternalAPIAccess.GetDatabaseID( m_Step );

      m_ProjectReflectorSettings.RelativeReflectionPath = textBoxRelativePath.Text;
      
      // New settings join the chosen console; existing ones move only when the console changed,
      // and otherwise stay where they are.
      if ( m_bNewProjectSettingsCreated )
      {
        // add to new connection
        m_ManagementConsoleSettings.AddProjectReflectorSettings( m_ProjectReflectorSettings );
      }
      else if ( m_ManagementConsoleSettings != m_ManagementConsoleSettingsOriginal )
      {
        // move settings to new connection
        m_ManagementConsoleSettingsOriginal.RemoveProjectReflectorSettings(
          m_ProjectReflectorSettings );
        m_ManagementConsoleSettings.AddProjectReflectorSettings( m_ProjectReflectorSettings );
      }

      // m_AllFilesList fills as the tree is built. It replaces the stored list only if the
      // workspace or environment tab was shown, or the settings are new (every file checked).
      if ( m_bWorkspaceTabShown || m_bEnvironmentTabShown || m_bNewProjectSettingsCreated )
      {
        // only update project files when all data is known
        m_ProjectReflectorSettings.ReflectorFileData.DictionaryAllFiles = this.m_AllFilesList;
        // A checked file gone from the project has no node to uncheck, so it is removed from the
        // checked items here.
        foreach ( string file in new ArrayList( m_ReflectorFileData.DictionaryCheckedItems.Keys ) )
          if ( !m_AllFilesList.ContainsKey( file ) )
            m_ReflectorFileData.DictionaryCheckedItems.Remove( file );
      }

      // Both the file data and the global settings are marked dirty before being written.
      m_ProjectReflectorSettings.ReflectorFileData.Dirty = true;
      Settings.StaticSettings.ClassDataDirty = true;
      // Saved at once, not only when the IDE exits: a command-line RunReflection reads them.
      m_ProjectReflectorSettings.ReflectorFileData.WriteToDisk();
      Settings.StaticSettings.WriteToDisk();
    }

    /// <summary>
    /// Clearing Dirty marks the file data as unchanged; checks and environment edits already went
    /// into it while the form was open.
    /// </summary>
    private void buttonCancel_Click( object sender, System.EventArgs e )
    {
      m_ProjectReflectorSettings.ReflectorFileData.Dirty = false;
      Close();
    }

    /// <summary>
    /// Dispatches on the node's tag: null for dependency folders, a relative path for files,
    /// EnvDTE.Project for project nodes, EnvDTE.ProjectItem for folders, and TreeNode for duplicate
    /// dependency leaves. Each branch pushes the state down where needed and then lets
    /// CheckParentNode fix the ancestors. Programmatic changes arrive with the Unknown action,
    /// which CheckAllChildNodes ignores unless the leaf flag is set.
    /// </summary>
    private void treeViewWorkspaceSettings_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
    {
      try
      {

        if ( e.Node.Tag == null )
        {
          // entire solution is checked
          CheckAllChildNodes( e.Node, e.Node.Checked, e.Action );
          CheckParentNode( e.Node );
        }
        else if ( e.Node.Tag is string )
        {
          CheckParentNode( e.Node );

          // During the initial pass from the saved list the entries are already in
          // DictionaryCheckedItems, so adding them is skipped until the tree is marked initialized.
          if ( m_bTreeInitialized == false )
          {
            return;
          }

          // within the project. add to the project file's dictionary
          string relativeChildFile = (string) e.Node.Tag;
          if ( e.Node.Checked )
          {
            // Files are stored as keys with null values, so the dictionary works as a set of
            // checked relative paths.
            m_ReflectorFileData.DictionaryCheckedItems[ relativeChildFile ] = null;
          }
          else
          {
            m_ReflectorFileData.DictionaryCheckedItems.Remove( relativeChildFile );
          }
        }
        else if ( e.Node.Tag is EnvDTE.Project )
        {
          // Both flags set means this project node is being changed from a leaf while project
          // leaves are already being updated; returning stops the two branches from triggering
          // each other.
          if ( m_bLeafNodeUpdating && m_bProjectNodeUpdating )
          {
            return;
          }

          m_bProjectNodeUpdating = true;

          // project is selected, need to enumerate through all files within the project
          CheckAllChildNodes( e.Node, e.Node.Checked, e.Action );
          CheckParentNode( e.Node );

          // update all leaves
          EnvDTE.Project project = (EnvDTE.Project) e.Node.Tag;

          // Only dependency projects have a mapping; the top project node has none and stops here.
          ProjectDependencyMapping mapping = GetProjectDependencyMapping( project );

          if ( mapping == null )
          {
            m_bProjectNodeUpdating = false;
            return;
          }

          foreach ( TreeNode leafNode in mapping.AssociatedLeaves )
          {
            if ( leafNode.Checked != e.Node.Checked )
            {
              leafNode.Checked = e.Node.Checked;
            }
          }

          m_bProjectNodeUpdating = false;
        }
        else if ( e.Node.Tag is EnvDTE.ProjectItem )
        {
          // project item is selected, need to enumerate through all children
          CheckAllChildNodes( e.Node, e.Node.Checked, e.Action );
          CheckParentNode( e.Node );      
        }
        else if ( e.Node.Tag is TreeNode )
        {
          // While a project node is updating its own leaves, a leaf must not push its state back.
          if ( m_bProjectNodeUpdating )
          {
            return;  // avoid recursion
          }
          
          // dependency leaf has been checked
          // need to also check its main dependency node
          TreeNode originalProjectNode = (TreeNode) e.Node.Tag;
          if ( originalProjectNode.Checked != e.Node.Checked )
          {
            // With the leaf flag set, the original project node's handler propagates to its
            // subtree even though the change is programmatic.
            m_bLeafNodeUpdating = true;
            originalProjectNode.Checked = e.Node.Checked;
            m_bLeafNodeUpdating = false;
          }

          CheckParentNode( e.Node );
        }
        else
        {
          BFConnect.Logger.WriteString(
            WelneNex.Utils.GenericLogger.LogSeverity.Error,
            "Unexpected Node Tag: " + e.Node.Tag.GetType().ToString() );
        }
      }
      catch ( Exception exception )
      {
        BFConnect.Logger.WriteString( WelneNex.Utils.GenericLogger.LogSeverity.Error,
          "{0}\r\n{1}", exception.Message, exception.StackTrace );
      }
    }

    /// <summary>
    /// Sets the parent to match when all of its direct children share the changed node's state, and
    /// clears it when they differ. For example, with three children where two are checked, checking
    /// the third checks the parent, and unchecking any one unchecks it. The parent's own AfterCheck
    /// then repeats this one level higher; its Unknown action keeps it from pushing the state back
    /// down.
    /// </summary>
    private void CheckParentNode( TreeNode nodeToCheck )
    {
      TreeNode parent = nodeToCheck.Parent;

      if ( parent == null ||
        parent.GetType() != typeof( TreeNode ) )
      {
        // root node or not a folder node
        return;
      }

      // if all nodes are checked (not nested), we also need to check the parent
      bool nodeChecked = nodeToCheck.Checked;
      foreach ( TreeNode child in parent.Nodes )
      {
        if ( child.Checked != nodeChecked )
        {
          if ( parent.Checked )
          {
            parent.Checked = false;
          }
          return;
        }
      }

      if ( parent.Checked != nodeChecked )
      {
        parent.Checked = nodeChecked;
      }
    }

    /// <summary>
    /// Walks the whole tree and checks each file node whose relative path is in
    /// DictionaryCheckedItems, descending through nodes without a path tag; file nodes with
    /// children of their own are not descended into.
    /// </summary>
    private void CheckNodesInFileList( TreeNodeCollection treenodes )
    {
      foreach ( TreeNode currentNode in treenodes )
      {
        if ( currentNode.Tag == null || !( currentNode.Tag is string ) )
        {
          CheckNodesInFileList( currentNode.Nodes );
        }
        else
        {
          string file = currentNode.Tag as string;

          if ( m_ReflectorFileData.DictionaryCheckedItems.ContainsKey( file ) &&
                currentNode.Checked == false )
          {
            currentNode.Checked = true;
          }
        }
      }
    }

    /// <summary>
    /// Sets every descendant to the given state. The recursion here walks the subtree, because each
    /// child's own AfterCheck arrives with the Unknown action and returns at the first test.
    /// </summary>
    private void CheckAllChildNodes( TreeNode treeNode, bool nodeChecked, TreeViewAction action )
    {
      if ( ( action == TreeViewAction.Unknown ) && ( m_bLeafNodeUpdating == false ) )
      {
        // happens when initializing the tree.
        // if leaf node being updated, we know its always an event
        // to avoid an endless recusive loop
        return;
      }

      foreach ( TreeNode tn in treeNode.Nodes )
      {
        if ( tn.Checked != nodeChecked )
        {
          tn.Checked = nodeChecked;
        }
        if ( tn.Nodes.Count > 0 )
        {
          CheckAllChildNodes( tn, nodeChecked, action );
        }
      }
    }

    /// <summary>
    /// Swaps between closed and open folder icons on collapse and expand; project nodes keep their
    /// own icon.
    /// </summary>
    private void treeViewWorkspaceSettings_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
    {
      if ( e.Node.Tag != null && e.Node.Tag is EnvDTE.Project )
      {
        return;
      }

      e.Node.ImageIndex = m_nClosedFolderIndex;
      e.Node.SelectedImageIndex = m_nClosedFolderIndex;
    }

    private void treeViewWorkspaceSettings_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
    {
      if ( e.Node.Tag != null && e.Node.Tag is EnvDTE.Project )
      {
        return;
      }

      e.Node.ImageIndex = m_nOpenFolderIndex;
      e.Node.SelectedImageIndex = m_nOpenFolderIndex;
    }

    /// <summary>
    /// Linear search comparing project references with ==; returns null when the project has no
    /// mapping yet.
    /// </summary>
    private ProjectDependencyMapping GetProjectDependencyMapping( EnvDTE.Project project )
    {
      foreach ( ProjectDependencyMapping mapping in m_ProjectDependencyList )
      {
        if ( mapping.Project == project )
        {
          return mapping;
        }
      }

      return null;
    }

    /// <summary>
    /// The loading runs on a named worker thread in the same apartment state as the UI thread, so
    /// that the form shows before the slow loading finishes.
    /// </summary>
    private void EditProjectReflectorSettingsForm_Load(object sender, System.EventArgs e)
    {
      ThreadStart start = new ThreadStart( LoadSlowUIComponents );
      Thread t = new Thread( start );
      t.Name = "Reflector Settings";
      t.SetApartmentState( Thread.CurrentThread.GetApartmentState() );
      t.Start();
    }

    private void tabControlReflectorSettings_TabIndexChanged(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// Feeds the shown flags that let SaveSettings replace the stored file list.
    /// </summary>
    private void tabControlReflectorSettings_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if ( tabControlReflectorSettings.SelectedTab == tabPageWorkspaceSettings )
      {
        m_bWorkspaceTabShown = true;
      }
      else if ( tabControlReflectorSettings.SelectedTab == tabPageEnvironment )
      {
        m_bEnvironmentTabShown = true;
      }
    }

    private void EditProjectReflectorSettingsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      BFConnect.ShowHelp( "WelneNex_EditProjectReflectorSettingsForm" );
      hlpevent.Handled = true;
    }

    /// <summary>
    /// Shows the help for the selected tab; an unknown tab is logged and the event is left
    /// unhandled.
    /// </summary>
    private void tabControlReflectorSettings_HelpRequested( object sender, HelpEventArgs hlpevent )
    {
      hlpevent.Handled = true;
      
      if ( tabControlReflectorSettings.SelectedTab == tabPageConsoleSettings )
      {
        BFConnect.ShowHelp( "WelneNex_ReflectionSettingsConsole" );
      }
      else if ( tabControlReflectorSettings.SelectedTab == tabPageWorkspaceSettings )
      {
        BFConnect.ShowHelp( "WelneNex_ReflectionSettingsWorkspace" );
      }
      else if ( tabControlReflectorSettings.SelectedTab == tabPageEnvironment )
      {
        BFConnect.ShowHelp( "WelneNex_ReflectionSettingsEnvironment" );
      }
      else
      {
        BFConnect.Logger.WriteString( WelneNex.Utils.GenericLogger.LogSeverity.Error,
          "unhandled help tab: " + tabControlReflectorSettings.SelectedTab.Name );
        hlpevent.Handled = false;
      }      

    }

    private void listViewEnvironment_SelectedIndexChanged( object sender, System.EventArgs e )
    {
    
    }

    /// <summary>
    /// Removes each selected row and the environment entry with the same name, taken from the row's
    /// first column.
    /// </summary>
    private void buttonRemoveEnvironment_Click( object sender, System.EventArgs e )
    {
      foreach ( ListViewItem selectedItem in listViewEnvironment.SelectedItems )
      {
        listViewEnvironment.Items.Remove( selectedItem );
        m_ReflectorFileData.DictionaryEnvironment.Remove( selectedItem.Text );
      }
    }

    /// <summary>
    /// Adds or replaces an environment variable, both as a list row and in DictionaryEnvironment,
    /// then clears the inputs for the next entry.
    /// </summary>
    private void buttonAddEnvironment_Click( object sender, System.EventArgs e )
    {
      string variableName = textBoxEnvironmentName.Text;
      string variableValue = textBoxEnvironmentValue.Text;

      string[] saVariables = new string[2];
      saVariables[0] = variableName;
      saVariables[1] = variableValue;

      // A name already listed takes the new value: its old row goes.
      foreach ( ListViewItem item in listViewEnvironment.Items )
      {
        // The match ignores case, so a name differing only in case replaces the old row.
        if ( string.Compare( item.Text, variableName, true ) == 0 )
        {
          listViewEnvironment.Items.Remove( item );
          break;
        }
      }

      ListViewItem newItem = new ListViewItem( saVariables );
      listViewEnvironment.Items.Add( newItem );
      m_ReflectorFileData.DictionaryEnvironment[ variableName ] = variableValue;

      textBoxEnvironmentName.Clear();
      textBoxEnvironmentValue.Clear();
    }

    /// <summary>
    /// Delegate types used by the loader thread to marshal UI updates onto the form's thread.
    /// </summary>
    public delegate void UpdateConsoleSettingsDelegate();
    public delegate void SetCursorDelegate( Cursor newCursor );
    public delegate void UpdateComboBoxDelegate();
    public delegate void ButtonOKDelegate( bool enabled );
    public delegate void SelectedItemDelegate( ComboBox currentBox, object selectedItem );
  }

  internal partial class ProjectQueueItem
  {
    private TreeNodeCollection m_Nodes;
    private EnvDTE.Project m_Project;

    public TreeNodeCollection Nodes
    {
      get { return m_Nodes; }
    }

    public EnvDTE.Project Project
    {
      get { return m_Project; }
    }

    internal ProjectQueueItem( TreeNodeCollection nodes, EnvDTE.Project project )
    {
      m_Nodes = nodes;
      m_Project = project;
    }
  }
}
