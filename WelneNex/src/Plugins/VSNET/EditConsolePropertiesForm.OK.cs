/*
 * Dialog that edits one management console entry. The constructor records the entry's original URL
 * and login, then fills the text boxes from the settings object. The OK handler parses the URL and
 * rejects a duplicate of another console. If the entry has linked reflectors and its URL or login
 * changed, the user must confirm. Only then are the edited values written back and the dialog
 * closed with OK. Any failure or refusal leaves the dialog open with nothing saved.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace WelneNex.Plugins.VSNET
{
	public partial class EditConsolePropertiesForm : System.Windows.Forms.Form
	{

		#region Properties






		#endregion Properties

		public EditConsolePropertiesForm(string sFormTitle, ManagementConsoleSettings managementConsoleSettings)
		{
			// The original URL and login are kept so the OK handler can tell whether the link
			// changed and can put the boxes back if the user cancels.
			m_managementConsoleSettings = managementConsoleSettings;
			m_OriginalConsoleURI = m_managementConsoleSettings.ManagementConsole.WelneNexConsoleURL;
			m_OriginalConsoleLogin = m_managementConsoleSettings.ManagementConsole.Login;
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These calls must follow InitializeComponent, which creates the controls; each
			// tooltip reuses the box's accessible description.
			m_ToolTip.SetToolTip(m_textBoxConsoleName, m_textBoxConsoleName.AccessibleDescription);
			m_ToolTip.SetToolTip(m_textBoxConsoleURL, m_textBoxConsoleURL.AccessibleDescription);
			m_ToolTip.SetToolTip(m_textBoxUserName, m_textBoxUserName.AccessibleDescription);
			m_ToolTip.SetToolTip(m_textBoxPassword, m_textBoxPassword.AccessibleDescription);
			m_ToolTip.SetToolTip(m_textBoxDomain, m_textBoxDomain.AccessibleDescription);

			this.Text = sFormTitle;
			m_textBoxConsoleName.Text = managementConsoleSettings.Name;
			// A console with no URL yet shows an empty box instead of throwing on ToString.
			if( m_managementConsoleSettings.ManagementConsole.WelneNexConsoleURL != null )
			{
				m_textBoxConsoleURL.Text = m_managementConsoleSettings.ManagementConsole.WelneNexConsoleURL.ToString();
			}
			else
			{
				m_textBoxConsoleURL.Text = "";
			}
			m_textBoxUserName.Text = m_managementConsoleSettings.ManagementConsole.Login;
			m_textBoxPassword.Text = m_managementConsoleSettings.ManagementConsole.Password;
			m_textBoxDomain.Text = m_managementConsoleSettings.ManagementConsole.Domain;
		}

		#region Dispose

		#endregion Dispose

		#region Windows Form Designer generated code
		#endregion

		#region Event Handlers

		private void m_buttonOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Build a new URI from the edit Text so that we can check to see if the console still exists, ignoring the UserName info
				System.UriBuilder newURI = new System.UriBuilder(m_textBoxConsoleURL.Text);

				// Go through all console and check for duplicates
				foreach (WelneNex.Plugins.VSNET.ManagementConsoleSettings currManagementConsoleSettings in Settings.StaticSettings.ManagementConsoleList)
				{
					if(currManagementConsoleSettings != m_managementConsoleSettings)
					{
						//	make sure none of these would be duplicates and send a warning
						if((currManagementConsoleSettings.ManagementConsole.WelneNexConsoleURL.GetLeftPart(UriPartial.Path)
							== newURI.Uri.GetLeftPart(UriPartial.Path)) && (currManagementConsoleSettings.ManagementConsole.Login == m_textBoxUserName.Text))
						{
							// display warning
							string sMessage = string.Format(Settings.ResourceManager.GetString("DuplicateConsoleText"), currManagementConsoleSettings.Name);
							string sTitle = Settings.ResourceManager.GetString("DuplicateConsoleTitle");
							MessageBox.Show(sMessage, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					}
				}

				//only check for linked reflectors when the link changes
				if(m_managementConsoleSettings.ProjectReflectorSettingsList.Length > 0)
				{
					// Uri's inequality operator compares values, so retyping the same address is
					// no change. An entry whose original URL was null always counts as changed.
					if(m_OriginalConsoleURI != newURI.Uri || m_OriginalConsoleLogin != m_textBoxUserName.Text)
					{
						string sMessage = Settings.ResourceManager.GetString("UpdateLinkedReflectorsText");
						string sTitle = Settings.ResourceManager.GetString("UpdateLinkedReflectorsTitle");
						if(MessageBox.Show(sMessage, sTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
						{
							// On cancel the boxes go back to their original values and nothing is
							// written to the settings.
							m_textBoxConsoleURL.Text = m_OriginalConsoleURI == null ? "" : m_OriginalConsoleURI.ToString();
							m_textBoxUserName.Text = m_OriginalConsoleLogin;
							return;
						}
					}
				}
				// Fields are written only after the URL parsed and both checks passed, so a
				// rejected edit never leaves the entry half-updated.
				m_managementConsoleSettings.Name = m_textBoxConsoleName.Text;
				m_managementConsoleSettings.ManagementConsole.Login = m_textBoxUserName.Text;
				m_managementConsoleSettings.ManagementConsole.Password = m_textBoxPassword.Text;
				m_managementConsoleSettings.ManagementConsole.Domain = m_textBoxDomain.Text;
				m_managementConsoleSettings.ManagementConsole.WelneNexConsoleURL = newURI.Uri;
			}
			catch(System.UriFormatException uriFormatException)
			{
				// UriBuilder throws this for text it can't parse; the user sees the error and can
				// correct the box.
				MessageBox.Show(uriFormatException.ToString());
				return;
			}
			catch (Exception exception)
			{
				// Any other unusual exception: shown, and the dialog stays open with nothing saved.
				Debug.Assert(false, exception.ToString());
				MessageBox.Show(exception.ToString());
				return;
			}
			// Reached only after the values were saved, so OK is returned only for an accepted
			// edit.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}



		#endregion Event Handlers

	}
}
