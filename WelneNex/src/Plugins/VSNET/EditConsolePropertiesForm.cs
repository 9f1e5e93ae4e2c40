/*
 * Collects a console's name, URL, user name, password and domain in a dialog whose callers read
 * the entries back through read-only properties. InitializeComponent loads layout and text from
 * resources. Cancel returns DialogResult.Cancel, and a help request opens a named help topic.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelneNex.Plugins.VSNET
{
    public partial class EditConsolePropertiesForm : System.Windows.Forms.Form
    {
        private ManagementConsoleSettings m_managementConsoleSettings;

        private System.Uri m_OriginalConsoleURI;
        private String m_OriginalConsoleLogin;

        private System.Windows.Forms.Label m_labelConsoleName;
        private System.Windows.Forms.Label m_labelConsoleURL;
        private System.Windows.Forms.GroupBox m_groupBoxAuthenticationInfo;
        private System.Windows.Forms.Label m_labelUserName;
        private System.Windows.Forms.Label m_labelPassword;
        private System.Windows.Forms.TextBox m_textBoxConsoleName;
        private System.Windows.Forms.TextBox m_textBoxConsoleURL;
        private System.Windows.Forms.TextBox m_textBoxUserName;
        private System.Windows.Forms.TextBox m_textBoxPassword;
        private System.Windows.Forms.Button m_buttonOK;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.ToolTip m_ToolTip;
        private System.Windows.Forms.Label m_labelDomain;
        private System.Windows.Forms.TextBox m_textBoxDomain;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Each getter reads its text box at call time, so callers see whatever is in the box at
        /// that moment.
        /// </summary>
        public String ConsoleName
        {
            get { return m_textBoxConsoleName.Text; }
        }

        public String ConsoleURL
        {
            get { return m_textBoxConsoleURL.Text; }
        }

        public String UserName
        {
            get { return m_textBoxUserName.Text; }
        }

        public String Password
        {
            get { return m_textBoxPassword.Text; }
        }

        public String Domain
        {
            get { return m_textBoxDomain.Text; }
        }



        /// <summary>
        /// The components container owns the tooltip, so disposing it releases the tooltip before
        /// base disposal handles the child controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        /// <summary>
        /// Most property values come from the resource manager under "controlName.Property" keys,
        /// so layout and captions change in the resource file rather than here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditConsolePropertiesForm));
            this.m_labelConsoleName = new System.Windows.Forms.Label();
            this.m_labelConsoleURL = new System.Windows.Forms.Label();
            this.m_groupBoxAuthenticationInfo = new System.Windows.Forms.GroupBox();
            this.m_labelDomain = new System.Windows.Forms.Label();
            this.m_textBoxDomain = new System.Windows.Forms.TextBox();
            this.m_labelPassword = new System.Windows.Forms.Label();
            this.m_labelUserName = new System.Windows.Forms.Label();
            this.m_textBoxConsoleName = new System.Windows.Forms.TextBox();
            this.m_textBoxConsoleURL = new System.Windows.Forms.TextBox();
            this.m_textBoxUserName = new System.Windows.Forms.TextBox();
            this.m_textBoxPassword = new System.Windows.Forms.TextBox();
            this.m_buttonOK = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_groupBoxAuthenticationInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_labelConsoleName
            // 
            this.m_labelConsoleName.AccessibleDescription = resources.GetString("m_labelConsoleName.AccessibleDescription");
            this.m_labelConsoleName.AccessibleName = resources.GetString("m_labelConsoleName.AccessibleName");
            this.m_labelConsoleName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_labelConsoleName.Anchor")));
            this.m_labelConsoleName.AutoSize = ((bool)(resources.GetObject("m_labelConsoleName.AutoSize")));
            this.m_labelConsoleName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_labelConsoleName.Dock")));
            this.m_labelConsoleName.Enabled = ((bool)(resources.GetObject("m_labelConsoleName.Enabled")));
            this.m_labelConsoleName.Font = ((System.Drawing.Font)(resources.GetObject("m_labelConsoleName.Font")));
            this.m_labelConsoleName.Image = ((System.Drawing.Image)(resources.GetObject("m_labelConsoleName.Image")));
            this.m_labelConsoleName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_labelConsoleName.ImageAlign")));
            this.m_labelConsoleName.ImageIndex = ((int)(resources.GetObject("m_labelConsoleName.ImageIndex")));
            this.m_labelConsoleName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_labelConsoleName.ImeMode")));
            this.m_labelConsoleName.Location = ((System.Drawing.Point)(resources.GetObject("m_labelConsoleName.Location")));
            this.m_labelConsoleName.Name = "m_labelConsoleName";
            this.m_labelConsoleName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_labelConsoleName.RightToLeft")));
            this.m_labelConsoleName.Size = ((System.Drawing.Size)(resources.GetObject("m_labelConsoleName.Size")));
            this.m_labelConsoleName.TabIndex = ((int)(resources.GetObject("m_labelConsoleName.TabIndex")));
            this.m_labelConsoleName.Text = resources.GetString("m_labelConsoleName.Text");
            this.m_labelConsoleName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_labelConsoleName.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_labelConsoleName, resources.GetString("m_labelConsoleName.ToolTip"));
            this.m_labelConsoleName.Visible = ((bool)(resources.GetObject("m_labelConsoleName.Visible")));
            // 
            // m_labelConsoleURL
            // 
            this.m_labelConsoleURL.AccessibleDescription = resources.GetString("m_labelConsoleURL.AccessibleDescription");
            this.m_labelConsoleURL.AccessibleName = resources.GetString("m_labelConsoleURL.AccessibleName");
            this.m_labelConsoleURL.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_labelConsoleURL.Anchor")));
            this.m_labelConsoleURL.AutoSize = ((bool)(resources.GetObject("m_labelConsoleURL.AutoSize")));
            this.m_labelConsoleURL.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_labelConsoleURL.Dock")));
            this.m_labelConsoleURL.Enabled = ((bool)(resources.GetObject("m_labelConsoleURL.Enabled")));
            this.m_labelConsoleURL.Font = ((System.Drawing.Font)(resources.GetObject("m_labelConsoleURL.Font")));
            this.m_labelConsoleURL.Image = ((System.Drawing.Image)(resources.GetObject("m_labelConsoleURL.Image")));
            this.m_labelConsoleURL.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_labelConsoleURL.ImageAlign")));
            this.m_labelConsoleURL.ImageIndex = ((int)(resources.GetObject("m_labelConsoleURL.ImageIndex")));
            this.m_labelConsoleURL.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_labelConsoleURL.ImeMode")));
            this.m_labelConsoleURL.Location = ((System.Drawing.Point)(resources.GetObject("m_labelConsoleURL.Location")));
            this.m_labelConsoleURL.Name = "m_labelConsoleURL";
            this.m_labelConsoleURL.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_labelConsoleURL.RightToLeft")));
            this.m_labelConsoleURL.Size = ((System.Drawing.Size)(resources.GetObject("m_labelConsoleURL.Size")));
            this.m_labelConsoleURL.TabIndex = ((int)(resources.GetObject("m_labelConsoleURL.TabIndex")));
            this.m_labelConsoleURL.Text = resources.GetString("m_labelConsoleURL.Text");
            this.m_labelConsoleURL.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_labelConsoleURL.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_labelConsoleURL, resources.GetString("m_labelConsoleURL.ToolTip"));
            this.m_labelConsoleURL.Visible = ((bool)(resources.GetObject("m_labelConsoleURL.Visible")));
            // 
            // m_groupBoxAuthenticationInfo
            // 
            this.m_groupBoxAuthenticationInfo.AccessibleDescription = resources.GetString("m_groupBoxAuthenticationInfo.AccessibleDescription");
            this.m_groupBoxAuthenticationInfo.AccessibleName = resources.GetString("m_groupBoxAuthenticationInfo.AccessibleName");
            this.m_groupBoxAuthenticationInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_groupBoxAuthenticationInfo.Anchor")));
            this.m_groupBoxAuthenticationInfo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_groupBoxAuthenticationInfo.BackgroundImage")));
            this.m_groupBoxAuthenticationInfo.Controls.Add(this.m_textBoxDomain);
            this.m_groupBoxAuthenticationInfo.Controls.Add(this.m_labelDomain);
            this.m_groupBoxAuthenticationInfo.Controls.Add(this.m_labelPassword);
            this.m_groupBoxAuthenticationInfo.Controls.Add(this.m_labelUserName);
            this.m_groupBoxAuthenticationInfo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_groupBoxAuthenticationInfo.Dock")));
            this.m_groupBoxAuthenticationInfo.Enabled = ((bool)(resources.GetObject("m_groupBoxAuthenticationInfo.Enabled")));
            this.m_groupBoxAuthenticationInfo.Font = ((System.Drawing.Font)(resources.GetObject("m_groupBoxAuthenticationInfo.Font")));
            this.m_groupBoxAuthenticationInfo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_groupBoxAuthenticationInfo.ImeMode")));
            this.m_groupBoxAuthenticationInfo.Location = ((System.Drawing.Point)(resources.GetObject("m_groupBoxAuthenticationInfo.Location")));
            this.m_groupBoxAuthenticationInfo.Name = "m_groupBoxAuthenticationInfo";
            this.m_groupBoxAuthenticationInfo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_groupBoxAuthenticationInfo.RightToLeft")));
            this.m_groupBoxAuthenticationInfo.Size = ((System.Drawing.Size)(resources.GetObject("m_groupBoxAuthenticationInfo.Size")));
            this.m_groupBoxAuthenticationInfo.TabIndex = ((int)(resources.GetObject("m_groupBoxAuthenticationInfo.TabIndex")));
            this.m_groupBoxAuthenticationInfo.TabStop = false;
            this.m_groupBoxAuthenticationInfo.Text = resources.GetString("m_groupBoxAuthenticationInfo.Text");
            this.m_ToolTip.SetToolTip(this.m_groupBoxAuthenticationInfo, resources.GetString("m_groupBoxAuthenticationInfo.ToolTip"));
            this.m_groupBoxAuthenticationInfo.Visible = ((bool)(resources.GetObject("m_groupBoxAuthenticationInfo.Visible")));
            // 
            // m_labelDomain
            // 
            this.m_labelDomain.AccessibleDescription = resources.GetString("m_labelDomain.AccessibleDescription");
            this.m_labelDomain.AccessibleName = resources.GetString("m_labelDomain.AccessibleName");
            this.m_labelDomain.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_labelDomain.Anchor")));
            this.m_labelDomain.AutoSize = ((bool)(resources.GetObject("m_labelDomain.AutoSize")));
            this.m_labelDomain.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_labelDomain.Dock")));
            this.m_labelDomain.Enabled = ((bool)(resources.GetObject("m_labelDomain.Enabled")));
            this.m_labelDomain.Font = ((System.Drawing.Font)(resources.GetObject("m_labelDomain.Font")));
            this.m_labelDomain.Image = ((System.Drawing.Image)(resources.GetObject("m_labelDomain.Image")));
            this.m_labelDomain.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_labelDomain.ImageAlign")));
            this.m_labelDomain.ImageIndex = ((int)(resources.GetObject("m_labelDomain.ImageIndex")));
            this.m_labelDomain.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_labelDomain.ImeMode")));
            this.m_labelDomain.Location = ((System.Drawing.Point)(resources.GetObject("m_labelDomain.Location")));
            this.m_labelDomain.Name = "m_labelDomain";
            this.m_labelDomain.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_labelDomain.RightToLeft")));
            this.m_labelDomain.Size = ((System.Drawing.Size)(resources.GetObject("m_labelDomain.Size")));
            this.m_labelDomain.TabIndex = ((int)(resources.GetObject("m_labelDomain.TabIndex")));
            this.m_labelDomain.Text = resources.GetString("m_labelDomain.Text");
            this.m_labelDomain.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_labelDomain.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_labelDomain, resources.GetString("m_labelDomain.ToolTip"));
            this.m_labelDomain.Visible = ((bool)(resources.GetObject("m_labelDomain.Visible")));
            // 
            // m_textBoxDomain
            // 
            this.m_textBoxDomain.AccessibleDescription = resources.GetString("m_textBoxDomain.AccessibleDescription");
            this.m_textBoxDomain.AccessibleName = resources.GetString("m_textBoxDomain.AccessibleName");
            this.m_textBoxDomain.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_textBoxDomain.Anchor")));
            this.m_textBoxDomain.AutoSize = ((bool)(resources.GetObject("m_textBoxDomain.AutoSize")));
            this.m_textBoxDomain.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_textBoxDomain.BackgroundImage")));
            this.m_textBoxDomain.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_textBoxDomain.Dock")));
            this.m_textBoxDomain.Enabled = ((bool)(resources.GetObject("m_textBoxDomain.Enabled")));
            this.m_textBoxDomain.Font = ((System.Drawing.Font)(resources.GetObject("m_textBoxDomain.Font")));
            this.m_textBoxDomain.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_textBoxDomain.ImeMode")));
            this.m_textBoxDomain.Location = ((System.Drawing.Point)(resources.GetObject("m_textBoxDomain.Location")));
            this.m_textBoxDomain.MaxLength = ((int)(resources.GetObject("m_textBoxDomain.MaxLength")));
            this.m_textBoxDomain.Multiline = ((bool)(resources.GetObject("m_textBoxDomain.Multiline")));
            this.m_textBoxDomain.Name = "m_textBoxDomain";
            this.m_textBoxDomain.PasswordChar = ((char)(resources.GetObject("m_textBoxDomain.PasswordChar")));
            this.m_textBoxDomain.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_textBoxDomain.RightToLeft")));
            this.m_textBoxDomain.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_textBoxDomain.ScrollBars")));
            this.m_textBoxDomain.Size = ((System.Drawing.Size)(resources.GetObject("m_textBoxDomain.Size")));
            this.m_textBoxDomain.TabIndex = ((int)(resources.GetObject("m_textBoxDomain.TabIndex")));
            this.m_textBoxDomain.Text = resources.GetString("m_textBoxDomain.Text");
            this.m_textBoxDomain.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_textBoxDomain.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_textBoxDomain, resources.GetString("m_textBoxDomain.ToolTip"));
            this.m_textBoxDomain.Visible = ((bool)(resources.GetObject("m_textBoxDomain.Visible")));
            this.m_textBoxDomain.WordWrap = ((bool)(resources.GetObject("m_textBoxDomain.WordWrap")));
            // 
            // m_labelPassword
            // 
            this.m_labelPassword.AccessibleDescription = resources.GetString("m_labelPassword.AccessibleDescription");
            this.m_labelPassword.AccessibleName = resources.GetString("m_labelPassword.AccessibleName");
            this.m_labelPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_labelPassword.Anchor")));
            this.m_labelPassword.AutoSize = ((bool)(resources.GetObject("m_labelPassword.AutoSize")));
            this.m_labelPassword.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_labelPassword.Dock")));
            this.m_labelPassword.Enabled = ((bool)(resources.GetObject("m_labelPassword.Enabled")));
            this.m_labelPassword.Font = ((System.Drawing.Font)(resources.GetObject("m_labelPassword.Font")));
            this.m_labelPassword.Image = ((System.Drawing.Image)(resources.GetObject("m_labelPassword.Image")));
            this.m_labelPassword.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_labelPassword.ImageAlign")));
            this.m_labelPassword.ImageIndex = ((int)(resources.GetObject("m_labelPassword.ImageIndex")));
            this.m_labelPassword.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_labelPassword.ImeMode")));
            this.m_labelPassword.Location = ((System.Drawing.Point)(resources.GetObject("m_labelPassword.Location")));
            this.m_labelPassword.Name = "m_labelPassword";
            this.m_labelPassword.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_labelPassword.RightToLeft")));
            this.m_labelPassword.Size = ((System.Drawing.Size)(resources.GetObject("m_labelPassword.Size")));
            this.m_labelPassword.TabIndex = ((int)(resources.GetObject("m_labelPassword.TabIndex")));
            this.m_labelPassword.Text = resources.GetString("m_labelPassword.Text");
            this.m_labelPassword.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_labelPassword.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_labelPassword, resources.GetString("m_labelPassword.ToolTip"));
            this.m_labelPassword.Visible = ((bool)(resources.GetObject("m_labelPassword.Visible")));
            // 
            // m_labelUserName
            // 
            this.m_labelUserName.AccessibleDescription = resources.GetString("m_labelUserName.AccessibleDescription");
            this.m_labelUserName.AccessibleName = resources.GetString("m_labelUserName.AccessibleName");
            this.m_labelUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_labelUserName.Anchor")));
            this.m_labelUserName.AutoSize = ((bool)(resources.GetObject("m_labelUserName.AutoSize")));
            this.m_labelUserName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_labelUserName.Dock")));
            this.m_labelUserName.Enabled = ((bool)(resources.GetObject("m_labelUserName.Enabled")));
            this.m_labelUserName.Font = ((System.Drawing.Font)(resources.GetObject("m_labelUserName.Font")));
            this.m_labelUserName.Image = ((System.Drawing.Image)(resources.GetObject("m_labelUserName.Image")));
            this.m_labelUserName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_labelUserName.ImageAlign")));
            this.m_labelUserName.ImageIndex = ((int)(resources.GetObject("m_labelUserName.ImageIndex")));
            this.m_labelUserName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_labelUserName.ImeMode")));
            this.m_labelUserName.Location = ((System.Drawing.Point)(resources.GetObject("m_labelUserName.Location")));
            this.m_labelUserName.Name = "m_labelUserName";
            this.m_labelUserName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_labelUserName.RightToLeft")));
            this.m_labelUserName.Size = ((System.Drawing.Size)(resources.GetObject("m_labelUserName.Size")));
            this.m_labelUserName.TabIndex = ((int)(resources.GetObject("m_labelUserName.TabIndex")));
            this.m_labelUserName.Text = resources.GetString("m_labelUserName.Text");
            this.m_labelUserName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_labelUserName.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_labelUserName, resources.GetString("m_labelUserName.ToolTip"));
            this.m_labelUserName.Visible = ((bool)(resources.GetObject("m_labelUserName.Visible")));
            // 
            // m_textBoxConsoleName
            // 
            this.m_textBoxConsoleName.AccessibleDescription = resources.GetString("m_textBoxConsoleName.AccessibleDescription");
            this.m_textBoxConsoleName.AccessibleName = resources.GetString("m_textBoxConsoleName.AccessibleName");
            this.m_textBoxConsoleName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_textBoxConsoleName.Anchor")));
            this.m_textBoxConsoleName.AutoSize = ((bool)(resources.GetObject("m_textBoxConsoleName.AutoSize")));
            this.m_textBoxConsoleName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_textBoxConsoleName.BackgroundImage")));
            this.m_textBoxConsoleName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_textBoxConsoleName.Dock")));
            this.m_textBoxConsoleName.Enabled = ((bool)(resources.GetObject("m_textBoxConsoleName.Enabled")));
            this.m_textBoxConsoleName.Font = ((System.Drawing.Font)(resources.GetObject("m_textBoxConsoleName.Font")));
            this.m_textBoxConsoleName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_textBoxConsoleName.ImeMode")));
            this.m_textBoxConsoleName.Location = ((System.Drawing.Point)(resources.GetObject("m_textBoxConsoleName.Location")));
            this.m_textBoxConsoleName.MaxLength = ((int)(resources.GetObject("m_textBoxConsoleName.MaxLength")));
            this.m_textBoxConsoleName.Multiline = ((bool)(resources.GetObject("m_textBoxConsoleName.Multiline")));
            this.m_textBoxConsoleName.Name = "m_textBoxConsoleName";
            this.m_textBoxConsoleName.PasswordChar = ((char)(resources.GetObject("m_textBoxConsoleName.PasswordChar")));
            this.m_textBoxConsoleName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_textBoxConsoleName.RightToLeft")));
            this.m_textBoxConsoleName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_textBoxConsoleName.ScrollBars")));
            this.m_textBoxConsoleName.Size = ((System.Drawing.Size)(resources.GetObject("m_textBoxConsoleName.Size")));
            this.m_textBoxConsoleName.TabIndex = ((int)(resources.GetObject("m_textBoxConsoleName.TabIndex")));
            this.m_textBoxConsoleName.Text = resources.GetString("m_textBoxConsoleName.Text");
            this.m_textBoxConsoleName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_textBoxConsoleName.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_textBoxConsoleName, resources.GetString("m_textBoxConsoleName.ToolTip"));
            this.m_textBoxConsoleName.Visible = ((bool)(resources.GetObject("m_textBoxConsoleName.Visible")));
            this.m_textBoxConsoleName.WordWrap = ((bool)(resources.GetObject("m_textBoxConsoleName.WordWrap")));
            // 
            // m_textBoxConsoleURL
            // 
            this.m_textBoxConsoleURL.AccessibleDescription = resources.GetString("m_textBoxConsoleURL.AccessibleDescription");
            this.m_textBoxConsoleURL.AccessibleName = resources.GetString("m_textBoxConsoleURL.AccessibleName");
            this.m_textBoxConsoleURL.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_textBoxConsoleURL.Anchor")));
            this.m_textBoxConsoleURL.AutoSize = ((bool)(resources.GetObject("m_textBoxConsoleURL.AutoSize")));
            this.m_textBoxConsoleURL.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_textBoxConsoleURL.BackgroundImage")));
            this.m_textBoxConsoleURL.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_textBoxConsoleURL.Dock")));
            this.m_textBoxConsoleURL.Enabled = ((bool)(resources.GetObject("m_textBoxConsoleURL.Enabled")));
            this.m_textBoxConsoleURL.Font = ((System.Drawing.Font)(resources.GetObject("m_textBoxConsoleURL.Font")));
            this.m_textBoxConsoleURL.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_textBoxConsoleURL.ImeMode")));
            this.m_textBoxConsoleURL.Location = ((System.Drawing.Point)(resources.GetObject("m_textBoxConsoleURL.Location")));
            this.m_textBoxConsoleURL.MaxLength = ((int)(resources.GetObject("m_textBoxConsoleURL.MaxLength")));
            this.m_textBoxConsoleURL.Multiline = ((bool)(resources.GetObject("m_textBoxConsoleURL.Multiline")));
            this.m_textBoxConsoleURL.Name = "m_textBoxConsoleURL";
            this.m_textBoxConsoleURL.PasswordChar = ((char)(resources.GetObject("m_textBoxConsoleURL.PasswordChar")));
            this.m_textBoxConsoleURL.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_textBoxConsoleURL.RightToLeft")));
            this.m_textBoxConsoleURL.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_textBoxConsoleURL.ScrollBars")));
            this.m_textBoxConsoleURL.Size = ((System.Drawing.Size)(resources.GetObject("m_textBoxConsoleURL.Size")));
            this.m_textBoxConsoleURL.TabIndex = ((int)(resources.GetObject("m_textBoxConsoleURL.TabIndex")));
            this.m_textBoxConsoleURL.Text = resources.GetString("m_textBoxConsoleURL.Text");
            this.m_textBoxConsoleURL.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_textBoxConsoleURL.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_textBoxConsoleURL, resources.GetString("m_textBoxConsoleURL.ToolTip"));
            this.m_textBoxConsoleURL.Visible = ((bool)(resources.GetObject("m_textBoxConsoleURL.Visible")));
            this.m_textBoxConsoleURL.WordWrap = ((bool)(resources.GetObject("m_textBoxConsoleURL.WordWrap")));
            // 
            // m_textBoxUserName
            // 
            this.m_textBoxUserName.AccessibleDescription = resources.GetString("m_textBoxUserName.AccessibleDescription");
            this.m_textBoxUserName.AccessibleName = resources.GetString("m_textBoxUserName.AccessibleName");
            this.m_textBoxUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_textBoxUserName.Anchor")));
            this.m_textBoxUserName.AutoSize = ((bool)(resources.GetObject("m_textBoxUserName.AutoSize")));
            this.m_textBoxUserName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_textBoxUserName.BackgroundImage")));
            this.m_textBoxUserName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_textBoxUserName.Dock")));
            this.m_textBoxUserName.Enabled = ((bool)(resources.GetObject("m_textBoxUserName.Enabled")));
            this.m_textBoxUserName.Font = ((System.Drawing.Font)(resources.GetObject("m_textBoxUserName.Font")));
            this.m_textBoxUserName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_textBoxUserName.ImeMode")));
            this.m_textBoxUserName.Location = ((System.Drawing.Point)(resources.GetObject("m_textBoxUserName.Location")));
            this.m_textBoxUserName.MaxLength = ((int)(resources.GetObject("m_textBoxUserName.MaxLength")));
            this.m_textBoxUserName.Multiline = ((bool)(resources.GetObject("m_textBoxUserName.Multiline")));
            this.m_textBoxUserName.Name = "m_textBoxUserName";
            this.m_textBoxUserName.PasswordChar = ((char)(resources.GetObject("m_textBoxUserName.PasswordChar")));
            this.m_textBoxUserName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_textBoxUserName.RightToLeft")));
            this.m_textBoxUserName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_textBoxUserName.ScrollBars")));
            this.m_textBoxUserName.Size = ((System.Drawing.Size)(resources.GetObject("m_textBoxUserName.Size")));
            this.m_textBoxUserName.TabIndex = ((int)(resources.GetObject("m_textBoxUserName.TabIndex")));
            this.m_textBoxUserName.Text = resources.GetString("m_textBoxUserName.Text");
            this.m_textBoxUserName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_textBoxUserName.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_textBoxUserName, resources.GetString("m_textBoxUserName.ToolTip"));
            this.m_textBoxUserName.Visible = ((bool)(resources.GetObject("m_textBoxUserName.Visible")));
            this.m_textBoxUserName.WordWrap = ((bool)(resources.GetObject("m_textBoxUserName.WordWrap")));
            // 
            // m_textBoxPassword
            // 
            this.m_textBoxPassword.AccessibleDescription = resources.GetString("m_textBoxPassword.AccessibleDescription");
            this.m_textBoxPassword.AccessibleName = resources.GetString("m_textBoxPassword.AccessibleName");
            this.m_textBoxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_textBoxPassword.Anchor")));
            this.m_textBoxPassword.AutoSize = ((bool)(resources.GetObject("m_textBoxPassword.AutoSize")));
            this.m_textBoxPassword.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_textBoxPassword.BackgroundImage")));
            this.m_textBoxPassword.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_textBoxPassword.Dock")));
            this.m_textBoxPassword.Enabled = ((bool)(resources.GetObject("m_textBoxPassword.Enabled")));
            this.m_textBoxPassword.Font = ((System.Drawing.Font)(resources.GetObject("m_textBoxPassword.Font")));
            this.m_textBoxPassword.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_textBoxPassword.ImeMode")));
            this.m_textBoxPassword.Location = ((System.Drawing.Point)(resources.GetObject("m_textBoxPassword.Location")));
            this.m_textBoxPassword.MaxLength = ((int)(resources.GetObject("m_textBoxPassword.MaxLength")));
            this.m_textBoxPassword.Multiline = ((bool)(resources.GetObject("m_textBoxPassword.Multiline")));
            this.m_textBoxPassword.Name = "m_textBoxPassword";
            this.m_textBoxPassword.PasswordChar = ((char)(resources.GetObject("m_textBoxPassword.PasswordChar")));
            this.m_textBoxPassword.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_textBoxPassword.RightToLeft")));
            this.m_textBoxPassword.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_textBoxPassword.ScrollBars")));
            this.m_textBoxPassword.Size = ((System.Drawing.Size)(resources.GetObject("m_textBoxPassword.Size")));
            this.m_textBoxPassword.TabIndex = ((int)(resources.GetObject("m_textBoxPassword.TabIndex")));
            this.m_textBoxPassword.Text = resources.GetString("m_textBoxPassword.Text");
            this.m_textBoxPassword.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_textBoxPassword.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_textBoxPassword, resources.GetString("m_textBoxPassword.ToolTip"));
            this.m_textBoxPassword.Visible = ((bool)(resources.GetObject("m_textBoxPassword.Visible")));
            this.m_textBoxPassword.WordWrap = ((bool)(resources.GetObject("m_textBoxPassword.WordWrap")));
            // 
            // m_buttonOK
            // 
            this.m_buttonOK.AccessibleDescription = resources.GetString("m_buttonOK.AccessibleDescription");
            this.m_buttonOK.AccessibleName = resources.GetString("m_buttonOK.AccessibleName");
            this.m_buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_buttonOK.Anchor")));
            this.m_buttonOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_buttonOK.BackgroundImage")));
            this.m_buttonOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_buttonOK.Dock")));
            this.m_buttonOK.Enabled = ((bool)(resources.GetObject("m_buttonOK.Enabled")));
            this.m_buttonOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_buttonOK.FlatStyle")));
            this.m_buttonOK.Font = ((System.Drawing.Font)(resources.GetObject("m_buttonOK.Font")));
            this.m_buttonOK.Image = ((System.Drawing.Image)(resources.GetObject("m_buttonOK.Image")));
            this.m_buttonOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_buttonOK.ImageAlign")));
            this.m_buttonOK.ImageIndex = ((int)(resources.GetObject("m_buttonOK.ImageIndex")));
            this.m_buttonOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_buttonOK.ImeMode")));
            this.m_buttonOK.Location = ((System.Drawing.Point)(resources.GetObject("m_buttonOK.Location")));
            this.m_buttonOK.Name = "m_buttonOK";
            this.m_buttonOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_buttonOK.RightToLeft")));
            this.m_buttonOK.Size = ((System.Drawing.Size)(resources.GetObject("m_buttonOK.Size")));
            this.m_buttonOK.TabIndex = ((int)(resources.GetObject("m_buttonOK.TabIndex")));
            this.m_buttonOK.Text = resources.GetString("m_buttonOK.Text");
            this.m_buttonOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_buttonOK.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_buttonOK, resources.GetString("m_buttonOK.ToolTip"));
            this.m_buttonOK.Visible = ((bool)(resources.GetObject("m_buttonOK.Visible")));
            this.m_buttonOK.Click += new System.EventHandler(this.m_buttonOK_Click);
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.AccessibleDescription = resources.GetString("m_buttonCancel.AccessibleDescription");
            this.m_buttonCancel.AccessibleName = resources.GetString("m_buttonCancel.AccessibleName");
            this.m_buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_buttonCancel.Anchor")));
            this.m_buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_buttonCancel.BackgroundImage")));
            this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_buttonCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_buttonCancel.Dock")));
            this.m_buttonCancel.Enabled = ((bool)(resources.GetObject("m_buttonCancel.Enabled")));
            this.m_buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_buttonCancel.FlatStyle")));
            this.m_buttonCancel.Font = ((System.Drawing.Font)(resources.GetObject("m_buttonCancel.Font")));
            this.m_buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_buttonCancel.Image")));
            this.m_buttonCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_buttonCancel.ImageAlign")));
            this.m_buttonCancel.ImageIndex = ((int)(resources.GetObject("m_buttonCancel.ImageIndex")));
            this.m_buttonCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_buttonCancel.ImeMode")));
            this.m_buttonCancel.Location = ((System.Drawing.Point)(resources.GetObject("m_buttonCancel.Location")));
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_buttonCancel.RightToLeft")));
            this.m_buttonCancel.Size = ((System.Drawing.Size)(resources.GetObject("m_buttonCancel.Size")));
            this.m_buttonCancel.TabIndex = ((int)(resources.GetObject("m_buttonCancel.TabIndex")));
            this.m_buttonCancel.Text = resources.GetString("m_buttonCancel.Text");
            this.m_buttonCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_buttonCancel.TextAlign")));
            this.m_ToolTip.SetToolTip(this.m_buttonCancel, resources.GetString("m_buttonCancel.ToolTip"));
            this.m_buttonCancel.Visible = ((bool)(resources.GetObject("m_buttonCancel.Visible")));
            this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
            // 
            // EditConsolePropertiesForm
            // 
            this.AcceptButton = this.m_buttonOK;
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.CancelButton = this.m_buttonCancel;
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.m_textBoxPassword);
            this.Controls.Add(this.m_textBoxUserName);
            this.Controls.Add(this.m_buttonCancel);
            this.Controls.Add(this.m_buttonOK);
            this.Controls.Add(this.m_textBoxConsoleURL);
            this.Controls.Add(this.m_textBoxConsoleName);
            this.Controls.Add(this.m_labelConsoleURL);
            this.Controls.Add(this.m_labelConsoleName);
            this.Controls.Add(this.m_groupBoxAuthenticationInfo);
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
            this.Name = "EditConsolePropertiesForm";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.ShowInTaskbar = false;
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.m_ToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.EditConsolePropertiesForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.EditConsolePropertiesForm_HelpRequested);
            this.m_groupBoxAuthenticationInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }



        private void m_buttonCancel_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult before Close lets a caller of ShowDialog tell cancellation
            // apart from other outcomes.
            DialogResult = DialogResult.Cancel;
            Close();
        }


        private void EditConsolePropertiesForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            BFConnect.ShowHelp( "WelneNex_EditConsolePropertiesForm" );
            // Marking the event handled stops it from reaching parent controls' help handling.
            hlpevent.Handled = true;
        }

        private void EditConsolePropertiesForm_Load(object sender, System.EventArgs e)
        {
        }
    }
}
