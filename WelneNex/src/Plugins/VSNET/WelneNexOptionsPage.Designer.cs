using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

using EnvDTE;
using Extensibility;

using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET {
  /// <summary>
  /// This class implements the IDTToolsOptionsPage interface in order to 
  /// create a custom options page in the Options dialog, in order to
  /// control the behavior of the WelneNex.Plugins.VSNET add-in.
  /// </summary>
	public partial class WelneNexOptionsPage : System.Windows.Forms.UserControl, EnvDTE.IDTToolsOptionsPage {
    #region Class Data

    #region Constants

    #endregion


    #region Instance Data




    #endregion
    #endregion

    #region Relations
    #endregion

    #region Windows Designer Generated Code
    #endregion

    #region Class Constructors

    #endregion

    #region Class Properties
    #endregion

    #region Interface Implementations
    #endregion

    #region Instance Properties
    #endregion

    #region Class Methods

    #endregion
    #region Instance Methods

    protected override void Dispose( bool disposing ) {
      if( disposing && (components != null) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WelneNexOptionsPage));
      this.textBoxMinutes = new System.Windows.Forms.TextBox();
      this.checkBoxTurnOnRefresh = new System.Windows.Forms.CheckBox();
      this.groupBoxBuildRefresh = new System.Windows.Forms.GroupBox();
      this.labelMinutes = new System.Windows.Forms.Label();
      this.labelRefresh = new System.Windows.Forms.Label();
      this.m_toolTip = new System.Windows.Forms.ToolTip( this.components );
      this.groupBoxWelneNexWindows = new System.Windows.Forms.GroupBox();
      this.checkBoxShowBuildLog = new System.Windows.Forms.CheckBox();
      this.checkBoxShowBuildInfo = new System.Windows.Forms.CheckBox();
      this.checkBoxShowConsoleExplorer = new System.Windows.Forms.CheckBox();
      this.m_helpProvider = new System.Windows.Forms.HelpProvider();
      this.groupBoxBuildRefresh.SuspendLayout();
      this.groupBoxWelneNexWindows.SuspendLayout();
      this.SuspendLayout();
      // 
      // textBoxMinutes
      // 
      this.textBoxMinutes.AccessibleDescription = resources.GetString("textBoxMinutes.AccessibleDescription");
      this.textBoxMinutes.AccessibleName = resources.GetString("textBoxMinutes.AccessibleName");
      this.textBoxMinutes.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("textBoxMinutes.Anchor")));
      this.textBoxMinutes.AutoSize = ((bool)(resources.GetObject("textBoxMinutes.AutoSize")));
      this.textBoxMinutes.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("textBoxMinutes.BackgroundImage")));
      this.textBoxMinutes.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("textBoxMinutes.Dock")));
      this.textBoxMinutes.Enabled = ((bool)(resources.GetObject("textBoxMinutes.Enabled")));
      this.textBoxMinutes.Font = ((System.Drawing.Font)(resources.GetObject("textBoxMinutes.Font")));
      this.m_helpProvider.SetHelpKeyword(this.textBoxMinutes, resources.GetString("textBoxMinutes.HelpKeyword"));
      this.m_helpProvider.SetHelpNavigator(this.textBoxMinutes, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("textBoxMinutes.HelpNavigator"))));
      this.m_helpProvider.SetHelpString(this.textBoxMinutes, resources.GetString("textBoxMinutes.HelpString"));
      this.textBoxMinutes.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("textBoxMinutes.ImeMode")));
      this.textBoxMinutes.Location = ((System.Drawing.Point)(resources.GetObject("textBoxMinutes.Location")));
      this.textBoxMinutes.MaxLength = ((int)(resources.GetObject("textBoxMinutes.MaxLength")));
      this.textBoxMinutes.Multiline = ((bool)(resources.GetObject("textBoxMinutes.Multiline")));
      this.textBoxMinutes.Name = "textBoxMinutes";
      this.textBoxMinutes.PasswordChar = ((char)(resources.GetObject("textBoxMinutes.PasswordChar")));
      this.textBoxMinutes.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("textBoxMinutes.RightToLeft")));
      this.textBoxMinutes.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("textBoxMinutes.ScrollBars")));
      this.m_helpProvider.SetShowHelp(this.textBoxMinutes, ((bool)(resources.GetObject("textBoxMinutes.ShowHelp"))));
      this.textBoxMinutes.Size = ((System.Drawing.Size)(resources.GetObject("textBoxMinutes.Size")));
      this.textBoxMinutes.TabIndex = ((int)(resources.GetObject("textBoxMinutes.TabIndex")));
      this.textBoxMinutes.Text = resources.GetString("textBoxMinutes.Text");
      this.textBoxMinutes.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("textBoxMinutes.TextAlign")));
      this.m_toolTip.SetToolTip(this.textBoxMinutes, resources.GetString("textBoxMinutes.ToolTip"));
      this.textBoxMinutes.Visible = ((bool)(resources.GetObject("textBoxMinutes.Visible")));
      this.textBoxMinutes.WordWrap = ((bool)(resources.GetObject("textBoxMinutes.WordWrap")));
      this.textBoxMinutes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxMinutes_KeyPress);
      this.textBoxMinutes.TextChanged += new System.EventHandler(this.textBoxMinutes_TextChanged);
      this.textBoxMinutes.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.textBoxMinutes_HelpRequested);
      // 
      // checkBoxTurnOnRefresh
      // 
      this.checkBoxTurnOnRefresh.AccessibleDescription = resources.GetString("checkBoxTurnOnRefresh.AccessibleDescription");
      this.checkBoxTurnOnRefresh.AccessibleName = resources.GetString("checkBoxTurnOnRefresh.AccessibleName");
      this.checkBoxTurnOnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxTurnOnRefresh.Anchor")));
      this.checkBoxTurnOnRefresh.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxTurnOnRefresh.Appearance")));
      this.checkBoxTurnOnRefresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxTurnOnRefresh.BackgroundImage")));
      this.checkBoxTurnOnRefresh.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxTurnOnRefresh.CheckAlign")));
      this.checkBoxTurnOnRefresh.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxTurnOnRefresh.Dock")));
      this.checkBoxTurnOnRefresh.Enabled = ((bool)(resources.GetObject("checkBoxTurnOnRefresh.Enabled")));
      this.checkBoxTurnOnRefresh.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxTurnOnRefresh.FlatStyle")));
      this.checkBoxTurnOnRefresh.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxTurnOnRefresh.Font")));
      this.m_helpProvider.SetHelpKeyword(this.checkBoxTurnOnRefresh, resources.GetString("checkBoxTurnOnRefresh.HelpKeyword"));
      this.m_helpProvider.SetHelpNavigator(this.checkBoxTurnOnRefresh, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("checkBoxTurnOnRefresh.HelpNavigator"))));
      this.m_helpProvider.SetHelpString(this.checkBoxTurnOnRefresh, resources.GetString("checkBoxTurnOnRefresh.HelpString"));
      this.checkBoxTurnOnRefresh.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxTurnOnRefresh.Image")));
      this.checkBoxTurnOnRefresh.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxTurnOnRefresh.ImageAlign")));
      this.checkBoxTurnOnRefresh.ImageIndex = ((int)(resources.GetObject("checkBoxTurnOnRefresh.ImageIndex")));
      this.checkBoxTurnOnRefresh.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxTurnOnRefresh.ImeMode")));
      this.checkBoxTurnOnRefresh.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxTurnOnRefresh.Location")));
      this.checkBoxTurnOnRefresh.Name = "checkBoxTurnOnRefresh";
      this.checkBoxTurnOnRefresh.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxTurnOnRefresh.RightToLeft")));
      this.m_helpProvider.SetShowHelp(this.checkBoxTurnOnRefresh, ((bool)(resources.GetObject("checkBoxTurnOnRefresh.ShowHelp"))));
      this.checkBoxTurnOnRefresh.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxTurnOnRefresh.Size")));
      this.checkBoxTurnOnRefresh.TabIndex = ((int)(resources.GetObject("checkBoxTurnOnRefresh.TabIndex")));
      this.checkBoxTurnOnRefresh.Text = resources.GetString("checkBoxTurnOnRefresh.Text");
      this.checkBoxTurnOnRefresh.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxTurnOnRefresh.TextAlign")));
      this.m_toolTip.SetToolTip(this.checkBoxTurnOnRefresh, resources.GetString("checkBoxTurnOnRefresh.ToolTip"));
      this.checkBoxTurnOnRefresh.Visible = ((bool)(resources.GetObject("checkBoxTurnOnRefresh.Visible")));
      this.checkBoxTurnOnRefresh.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.checkBoxTurnOnRefresh_HelpRequested);
      this.checkBoxTurnOnRefresh.CheckedChanged += new System.EventHandler(this.checkBoxTurnOnRefresh_CheckedChanged);
      // 
      // groupBoxBuildRefresh
      // 
      this.groupBoxBuildRefresh.AccessibleDescription = resources.GetString("groupBoxBuildRefresh.AccessibleDescription");
      this.groupBoxBuildRefresh.AccessibleName = resources.GetString("groupBoxBuildRefresh.AccessibleName");
      this.groupBoxBuildRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBoxBuildRefresh.Anchor")));
      this.groupBoxBuildRefresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBoxBuildRefresh.BackgroundImage")));
      this.groupBoxBuildRefresh.Controls.Add(this.labelMinutes);
      this.groupBoxBuildRefresh.Controls.Add(this.labelRefresh);
      this.groupBoxBuildRefresh.Controls.Add(this.checkBoxTurnOnRefresh);
      this.groupBoxBuildRefresh.Controls.Add(this.textBoxMinutes);
      this.groupBoxBuildRefresh.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBoxBuildRefresh.Dock")));
      this.groupBoxBuildRefresh.Enabled = ((bool)(resources.GetObject("groupBoxBuildRefresh.Enabled")));
      this.groupBoxBuildRefresh.Font = ((System.Drawing.Font)(resources.GetObject("groupBoxBuildRefresh.Font")));
      this.m_helpProvider.SetHelpKeyword(this.groupBoxBuildRefresh, resources.GetString("groupBoxBuildRefresh.HelpKeyword"));
      this.m_helpProvider.SetHelpNavigator(this.groupBoxBuildRefresh, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBoxBuildRefresh.HelpNavigator"))));
      this.m_helpProvider.SetHelpString(this.groupBoxBuildRefresh, resources.GetString("groupBoxBuildRefresh.HelpString"));
      this.groupBoxBuildRefresh.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBoxBuildRefresh.ImeMode")));
      this.groupBoxBuildRefresh.Location = ((System.Drawing.Point)(resources.GetObject("groupBoxBuildRefresh.Location")));
      this.groupBoxBuildRefresh.Name = "groupBoxBuildRefresh";
      this.groupBoxBuildRefresh.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBoxBuildRefresh.RightToLeft")));
      this.m_helpProvider.SetShowHelp(this.groupBoxBuildRefresh, ((bool)(resources.GetObject("groupBoxBuildRefresh.ShowHelp"))));
      this.groupBoxBuildRefresh.Size = ((System.Drawing.Size)(resources.GetObject("groupBoxBuildRefresh.Size")));
      this.groupBoxBuildRefresh.TabIndex = ((int)(resources.GetObject("groupBoxBuildRefresh.TabIndex")));
      this.groupBoxBuildRefresh.TabStop = false;
      this.groupBoxBuildRefresh.Text = resources.GetString("groupBoxBuildRefresh.Text");
      this.m_toolTip.SetToolTip(this.groupBoxBuildRefresh, resources.GetString("groupBoxBuildRefresh.ToolTip"));
      this.groupBoxBuildRefresh.Visible = ((bool)(resources.GetObject("groupBoxBuildRefresh.Visible")));
      this.groupBoxBuildRefresh.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.groupBoxBuildRefresh_HelpRequested);
      // 
      // labelMinutes
      // 
      this.labelMinutes.AccessibleDescription = resources.GetString("labelMinutes.AccessibleDescription");
      this.labelMinutes.AccessibleName = resources.GetString("labelMinutes.AccessibleName");
      this.labelMinutes.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelMinutes.Anchor")));
      this.labelMinutes.AutoSize = ((bool)(resources.GetObject("labelMinutes.AutoSize")));
      this.labelMinutes.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelMinutes.Dock")));
      this.labelMinutes.Enabled = ((bool)(resources.GetObject("labelMinutes.Enabled")));
      this.labelMinutes.Font = ((System.Drawing.Font)(resources.GetObject("labelMinutes.Font")));
      this.m_helpProvider.SetHelpKeyword(this.labelMinutes, resources.GetString("labelMinutes.HelpKeyword"));
      this.m_helpProvider.SetHelpNavigator(this.labelMinutes, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("labelMinutes.HelpNavigator"))));
      this.m_helpProvider.SetHelpString(this.labelMinutes, resources.GetString("labelMinutes.HelpString"));
      this.labelMinutes.Image = ((System.Drawing.Image)(resources.GetObject("labelMinutes.Image")));
      this.labelMinutes.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMinutes.ImageAlign")));
      this.labelMinutes.ImageIndex = ((int)(resources.GetObject("labelMinutes.ImageIndex")));
      this.labelMinutes.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelMinutes.ImeMode")));
      this.labelMinutes.Location = ((System.Drawing.Point)(resources.GetObject("labelMinutes.Location")));
      this.labelMinutes.Name = "labelMinutes";
      this.labelMinutes.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelMinutes.RightToLeft")));
      this.m_helpProvider.SetShowHelp(this.labelMinutes, ((bool)(resources.GetObject("labelMinutes.ShowHelp"))));
      this.labelMinutes.Size = ((System.Drawing.Size)(resources.GetObject("labelMinutes.Size")));
      this.labelMinutes.TabIndex = ((int)(resources.GetObject("labelMinutes.TabIndex")));
      this.labelMinutes.Text = resources.GetString("labelMinutes.Text");
      this.labelMinutes.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMinutes.TextAlign")));
      this.m_toolTip.SetToolTip(this.labelMinutes, resources.GetString("labelMinutes.ToolTip"));
      this.labelMinutes.Visible = ((bool)(resources.GetObject("labelMinutes.Visible")));
      this.labelMinutes.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.labelMinutes_HelpRequested);
      // 
      // labelRefresh
      // 
      this.labelRefresh.AccessibleDescription = resources.GetString("labelRefresh.AccessibleDescription");
      this.labelRefresh.AccessibleName = resources.GetString("labelRefresh.AccessibleName");
      this.labelRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelRefresh.Anchor")));
      this.labelRefresh.AutoSize = ((bool)(resources.GetObject("labelRefresh.AutoSize")));
      this.labelRefresh.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelRefresh.Dock")));
      this.labelRefresh.Enabled = ((bool)(resources.GetObject("labelRefresh.Enabled")));
      this.labelRefresh.Font = ((System.Drawing.Font)(resources.GetObject("labelRefresh.Font")));
      this.m_helpProvider.SetHelpKeyword(this.labelRefresh, resources.GetString("labelRefresh.HelpKeyword"));
      this.m_helpProvider.SetHelpNavigator(this.labelRefresh, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("labelRefresh.HelpNavigator"))));
      this.m_helpProvider.SetHelpString(this.labelRefresh, resources.GetString("labelRefresh.HelpString"));
      this.labelRefresh.Image = ((System.Drawing.Image)(resources.GetObject("labelRefresh.Image")));
      this.labelRefresh.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelRefresh.ImageAlign")));
      this.labelRefresh.ImageIndex = ((int)(resources.GetObject("labelRefresh.ImageIndex")));
      this.labelRefresh.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelRefresh.ImeMode")));
      this.labelRefresh.Location = ((System.Drawing.Point)(resources.GetObject("labelRefresh.Location")));
      this.labelRefresh.Name = "labelRefresh";
      this.labelRefresh.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelRefresh.RightToLeft")));
      this.m_helpProvider.SetShowHelp(this.labelRefresh, ((bool)(resources.GetObject("labelRefresh.ShowHelp"))));
      this.labelRefresh.Size = ((System.Drawing.Size)(resources.GetObject("labelRefresh.Size")));
      this.labelRefresh.TabIndex = ((int)(resources.GetObject("labelRefresh.TabIndex")));
      this.labelRefresh.Text = resources.GetString("labelRefresh.Text");
      this.labelRefresh.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelRefresh.TextAlign")));
      this.m_toolTip.SetToolTip(this.labelRefresh, resources.GetString("labelRefresh.ToolTip"));
      this.labelRefresh.Visible = ((bool)(resources.GetObject("labelRefresh.Visible")));
      this.labelRefresh.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.labelRefresh_HelpRequested);
      // 
      // groupBoxWelneNexWindows
      // 
      this.groupBoxWelneNexWindows.AccessibleDescription = resources.GetString("groupBoxWelneNexWindows.AccessibleDescription");
      this.groupBoxWelneNexWindows.AccessibleName = resources.GetString("groupBoxWelneNexWindows.AccessibleName");
      this.groupBoxWelneNexWindows.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBoxWelneNexWindows.Anchor")));
      this.groupBoxWelneNexWindows.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBoxWelneNexWindows.BackgroundImage")));
      this.groupBoxWelneNexWindows.Controls.Add(this.checkBoxShowBuildLog);
      this.groupBoxWelneNexWindows.Controls.Add(this.checkBoxShowBuildInfo);
      this.groupBoxWelneNexWindows.Controls.Add(this.checkBoxShowConsoleExplorer);
      this.groupBoxWelneNexWindows.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBoxWelneNexWindows.Dock")));
      this.groupBoxWelneNexWindows.Enabled = ((bool)(resources.GetObject("groupBoxWelneNexWindows.Enabled")));
      this.groupBoxWelneNexWindows.Font = ((System.Drawing.Font)(resources.GetObject("groupBoxWelneNexWindows.Font")));
      this.m_helpProvider.SetHelpKeyword(this.groupBoxWelneNexWindows, resources.GetString("groupBoxWelneNexWindows.HelpKeyword"));
      this.m_helpProvider.SetHelpNavigator(this.groupBoxWelneNexWindows, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBoxWelneNexWindows.HelpNavigator"))));
      this.m_helpProvider.SetHelpString(this.groupBoxWelneNexWindows, resources.GetString("groupBoxWelneNexWindows.HelpString"));
      this.groupBoxWelneNexWindows.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBoxWelneNexWindows.ImeMode")));
      this.groupBoxWelneNexWindows.Location = ((System.Drawing.Point)(resources.GetObject("groupBoxWelneNexWindows.Location")));
      this.groupBoxWelneNexWindows.Name = "groupBoxWelneNexWindows";
      this.groupBoxWelneNexWindows.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBoxWelneNexWindows.RightToLeft")));
      this.m_helpProvider.SetShowHelp(this.groupBoxWelneNexWindows, ((bool)(resources.GetObject("groupBoxWelneNexWindows.ShowHelp"))));
      this.groupBoxWelneNexWindows.Size = ((System.Drawing.Size)(resources.GetObject("groupBoxWelneNexWindows.Size")));
      this.groupBoxWelneNexWindows.TabIndex = ((int)(resources.GetObject("groupBoxWelneNexWindows.TabIndex")));
      this.groupBoxWelneNexWindows.TabStop = false;
      this.groupBoxWelneNexWindows.Text = resources.GetString("groupBoxWelneNexWindows.Text");
      this.m_toolTip.SetToolTip(this.groupBoxWelneNexWindows, resources.GetString("groupBoxWelneNexWindows.ToolTip"));
      this.groupBoxWelneNexWindows.Visible = ((bool)(resources.GetObject("groupBoxWelneNexWindows.Visible")));
      // 
      // checkBoxShowBuildLog
      // 
      this.checkBoxShowBuildLog.AccessibleDescription = resources.GetString("checkBoxShowBuildLog.AccessibleDescription");
      this.checkBoxShowBuildLog.AccessibleName = resources.GetString("checkBoxShowBuildLog.AccessibleName");
      this.checkBoxShowBuildLog.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxShowBuildLog.Anchor")));
      this.checkBoxShowBuildLog.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxShowBuildLog.Appearance")));
      this.checkBoxShowBuildLog.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxShowBuildLog.BackgroundImage")));
      this.checkBoxShowBuildLog.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowBuildLog.CheckAlign")));
      this.checkBoxShowBuildLog.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxShowBuildLog.Dock")));
      this.checkBoxShowBuildLog.Enabled = ((bool)(resources.GetObject("checkBoxShowBuildLog.Enabled")));
      this.checkBoxShowBuildLog.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxShowBuildLog.FlatStyle")));
      this.checkBoxShowBuildLog.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxShowBuildLog.Font")));
      this.m_helpProvider.SetHelpKeyword(this.checkBoxShowBuildLog, resources.GetString("checkBoxShowBuildLog.HelpKeyword"));
      this.m_helpProvider.SetHelpNavigator(this.checkBoxShowBuildLog, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("checkBoxShowBuildLog.HelpNavigator"))));
      this.m_helpProvider.SetHelpString(this.checkBoxShowBuildLog, resources.GetString("checkBoxShowBuildLog.HelpString"));
      this.checkBoxShowBuildLog.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxShowBuildLog.Image")));
      this.checkBoxShowBuildLog.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowBuildLog.ImageAlign")));
      this.checkBoxShowBuildLog.ImageIndex = ((int)(resources.GetObject("checkBoxShowBuildLog.ImageIndex")));
      this.checkBoxShowBuildLog.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxShowBuildLog.ImeMode")));
      this.checkBoxShowBuildLog.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxShowBuildLog.Location")));
      this.checkBoxShowBuildLog.Name = "checkBoxShowBuildLog";
      this.checkBoxShowBuildLog.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxShowBuildLog.RightToLeft")));
      this.m_helpProvider.SetShowHelp(this.checkBoxShowBuildLog, ((bool)(resources.GetObject("checkBoxShowBuildLog.ShowHelp"))));
      this.checkBoxShowBuildLog.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxShowBuildLog.Size")));
      this.checkBoxShowBuildLog.TabIndex = ((int)(resources.GetObject("checkBoxShowBuildLog.TabIndex")));
      this.checkBoxShowBuildLog.Text = resources.GetString("checkBoxShowBuildLog.Text");
      this.checkBoxShowBuildLog.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowBuildLog.TextAlign")));
      this.m_toolTip.SetToolTip(this.checkBoxShowBuildLog, resources.GetString("checkBoxShowBuildLog.ToolTip"));
      this.checkBoxShowBuildLog.Visible = ((bool)(resources.GetObject("checkBoxShowBuildLog.Visible")));
      // 
      // checkBoxShowBuildInfo
      // 
      this.checkBoxShowBuildInfo.AccessibleDescription = resources.GetString("checkBoxShowBuildInfo.AccessibleDescription");
      this.checkBoxShowBuildInfo.AccessibleName = resources.GetString("checkBoxShowBuildInfo.AccessibleName");
      this.checkBoxShowBuildInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxShowBuildInfo.Anchor")));
      this.checkBoxShowBuildInfo.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxShowBuildInfo.Appearance")));
      this.checkBoxShowBuildInfo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxShowBuildInfo.BackgroundImage")));
      this.checkBoxShowBuildInfo.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowBuildInfo.CheckAlign")));
      this.checkBoxShowBuildInfo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxShowBuildInfo.Dock")));
      this.checkBoxShowBuildInfo.Enabled = ((bool)(resources.GetObject("checkBoxShowBuildInfo.Enabled")));
      this.checkBoxShowBuildInfo.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxShowBuildInfo.FlatStyle")));
      this.checkBoxShowBuildInfo.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxShowBuildInfo.Font")));
      this.m_helpProvider.SetHelpKeyword(this.checkBoxShowBuildInfo, resources.GetString("checkBoxShowBuildInfo.HelpKeyword"));
      this.m_helpProvider.SetHelpNavigator(this.checkBoxShowBuildInfo, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("checkBoxShowBuildInfo.HelpNavigator"))));
      this.m_helpProvider.SetHelpString(this.checkBoxShowBuildInfo, resources.GetString("checkBoxShowBuildInfo.HelpString"));
      this.checkBoxShowBuildInfo.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxShowBuildInfo.Image")));
      this.checkBoxShowBuildInfo.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowBuildInfo.ImageAlign")));
      this.checkBoxShowBuildInfo.ImageIndex = ((int)(resources.GetObject("checkBoxShowBuildInfo.ImageIndex")));
      this.checkBoxShowBuildInfo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxShowBuildInfo.ImeMode")));
      this.checkBoxShowBuildInfo.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxShowBuildInfo.Location")));
      this.checkBoxShowBuildInfo.Name = "checkBoxShowBuildInfo";
      this.checkBoxShowBuildInfo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxShowBuildInfo.RightToLeft")));
      this.m_helpProvider.SetShowHelp(this.checkBoxShowBuildInfo, ((bool)(resources.GetObject("checkBoxShowBuildInfo.ShowHelp"))));
      this.checkBoxShowBuildInfo.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxShowBuildInfo.Size")));
      this.checkBoxShowBuildInfo.TabIndex = ((int)(resources.GetObject("checkBoxShowBuildInfo.TabIndex")));
      this.checkBoxShowBuildInfo.Text = resources.GetString("checkBoxShowBuildInfo.Text");
      this.checkBoxShowBuildInfo.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowBuildInfo.TextAlign")));
      this.m_toolTip.SetToolTip(this.checkBoxShowBuildInfo, resources.GetString("checkBoxShowBuildInfo.ToolTip"));
      this.checkBoxShowBuildInfo.Visible = ((bool)(resources.GetObject("checkBoxShowBuildInfo.Visible")));
      // 
      // checkBoxShowConsoleExplorer
      // 
      this.checkBoxShowConsoleExplorer.AccessibleDescription = resources.GetString("checkBoxShowConsoleExplorer.AccessibleDescription");
      this.checkBoxShowConsoleExplorer.AccessibleName = resources.GetString("checkBoxShowConsoleExplorer.AccessibleName");
      this.checkBoxShowConsoleExplorer.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxShowConsoleExplorer.Anchor")));
      this.checkBoxShowConsoleExplorer.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxShowConsoleExplorer.Appearance")));
      this.checkBoxShowConsoleExplorer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxShowConsoleExplorer.BackgroundImage")));
      this.checkBoxShowConsoleExplorer.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowConsoleExplorer.CheckAlign")));
      this.checkBoxShowConsoleExplorer.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxShowConsoleExplorer.Dock")));
      this.checkBoxShowConsoleExplorer.Enabled = ((bool)(resources.GetObject("checkBoxShowConsoleExplorer.Enabled")));
      this.checkBoxShowConsoleExplorer.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxShowConsoleExplorer.FlatStyle")));
      this.checkBoxShowConsoleExplorer.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxShowConsoleExplorer.Font")));
      this.m_helpProvider.SetHelpKeyword(this.checkBoxShowConsoleExplorer, resources.GetString("checkBoxShowConsoleExplorer.HelpKeyword"));
      this.m_helpProvider.SetHelpNavigator(this.checkBoxShowConsoleExplorer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("checkBoxShowConsoleExplorer.HelpNavigator"))));
      this.m_helpProvider.SetHelpString(this.checkBoxShowConsoleExplorer, resources.GetString("checkBoxShowConsoleExplorer.HelpString"));
      this.checkBoxShowConsoleExplorer.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxShowConsoleExplorer.Image")));
      this.checkBoxShowConsoleExplorer.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowConsoleExplorer.ImageAlign")));
      this.checkBoxShowConsoleExplorer.ImageIndex = ((int)(resources.GetObject("checkBoxShowConsoleExplorer.ImageIndex")));
      this.checkBoxShowConsoleExplorer.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxShowConsoleExplorer.ImeMode")));
      this.checkBoxShowConsoleExplorer.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxShowConsoleExplorer.Location")));
      this.checkBoxShowConsoleExplorer.Name = "checkBoxShowConsoleExplorer";
      this.checkBoxShowConsoleExplorer.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxShowConsoleExplorer.RightToLeft")));
      this.m_helpProvider.SetShowHelp(this.checkBoxShowConsoleExplorer, ((bool)(resources.GetObject("checkBoxShowConsoleExplorer.ShowHelp"))));
      this.checkBoxShowConsoleExplorer.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxShowConsoleExplorer.Size")));
      this.checkBoxShowConsoleExplorer.TabIndex = ((int)(resources.GetObject("checkBoxShowConsoleExplorer.TabIndex")));
      this.checkBoxShowConsoleExplorer.Text = resources.GetString("checkBoxShowConsoleExplorer.Text");
      this.checkBoxShowConsoleExplorer.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxShowConsoleExplorer.TextAlign")));
      this.m_toolTip.SetToolTip(this.checkBoxShowConsoleExplorer, resources.GetString("checkBoxShowConsoleExplorer.ToolTip"));
      this.checkBoxShowConsoleExplorer.Visible = ((bool)(resources.GetObject("checkBoxShowConsoleExplorer.Visible")));
      // 
      // m_helpProvider
      // 
      this.m_helpProvider.HelpNamespace = resources.GetString("m_helpProvider.HelpNamespace");
      // 
      // WelneNexOptionsPage
      // 
      this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
      this.AccessibleName = resources.GetString("$this.AccessibleName");
      this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
      this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
      this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.Controls.Add(this.groupBoxWelneNexWindows);
      this.Controls.Add(this.groupBoxBuildRefresh);
      this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
      this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
      this.m_helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
      this.m_helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
      this.m_helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
      this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
      this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
      this.Name = "WelneNexOptionsPage";
      this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
      this.m_helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
      this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
      this.m_toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
      this.Load += new System.EventHandler(this.WelneNexOptionsPage_Load);
      this.groupBoxBuildRefresh.ResumeLayout(false);
      this.groupBoxWelneNexWindows.ResumeLayout(false);
      this.ResumeLayout(false);

    }






    #endregion

    #region Instance Event Handlers






    /// <summary>
    /// Any failure while toggling the enabled state is ignored so that clicking the check box never
    /// raises an exception inside the Options dialog.
    /// </summary>
    private void checkBoxTurnOnRefresh_CheckedChanged(object sender, System.EventArgs e) {
      try {
        UpdateRefreshSettingsEnabled();
      } catch (Exception) {
      }
    }


    private void textBoxMinutes_TextChanged(object sender, System.EventArgs e) {
      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      string theString = textBoxMinutes.Text;
     
      // Pasted text bypasses key filtering, so every change is filtered character by character
      // here.
      for( int i = 0; i < theString.Length; i++ ) {  
        switch( theString[i] ) {
          case( '0' ):
          case( '1' ):
          case( '2' ):
          case( '3' ):
          case( '4' ):
          case( '5' ):
          case( '6' ):
          case( '7' ):
          case( '8' ):
          case( '9' ):
            builder.Append( theString[i] );
            break;
        }
      }
      // Only the digits '0' to '9' survive, so "1a5" becomes "15". Assigning Text re-enters this
      // handler, but the text is already digits only, so the second pass produces the same string.
      textBoxMinutes.Text = builder.ToString();
    }

    private void textBoxMinutes_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
      char ch = e.KeyChar;

      string digit = ch.ToString();

      switch( digit ) {
        case( "0" ):
        case( "1" ):
        case( "2" ):
        case( "3" ):
        case( "4" ):
        case( "5" ):
        case( "6" ):
        case( "7" ):
        case( "8" ):
        case( "9" ):
          break;
      }
    }
    #endregion
	}
}
