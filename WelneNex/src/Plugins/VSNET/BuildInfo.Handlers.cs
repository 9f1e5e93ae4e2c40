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
	public partial class BuildInfo : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Positions in imageListToggleButtons: each state has a "shown" image at an even index and
		/// its "hidden" image at the next odd one, e.g. Running is 2 and 3. Reordering the image
		/// strip breaks this pairing.
		/// </summary>
		private static readonly int COMPLETED_ICON_INDEX = 0;


		/// <summary>
		/// Destructor
		/// </summary>
		~BuildInfo()
		{
			// The finalizer may run on the finalizer thread, which is not the thread that owns the
			// timer.
			this.timerBuildInfoRefresh.Enabled = false;
		}



		#region Component Designer generated code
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
		private void UpdateShownBuildsList()
		{
			//NOTE:
			//this function is called to load the build info control
			//initially, and also whenever the toggle buttons are clicked

			//first invoke this method on the corrent thread
			UpdateShownBuildsListDelegate updateMethod = new UpdateShownBuildsListDelegate(UpdateShownBuildsListOnCorrectThread);
			// Invoke runs the fill on the thread that owns the control and blocks until it ends,
			// so callers may come from other threads. It throws if the control's handle has not
			// been created yet.
			base.Invoke(updateMethod);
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
					// The shown project's builds are read again from the console, as a forced
					// LoadProjectInfo reads them.
					if (m_CurrentProject != null)
						m_CurrentProject.SyncAllBuilds();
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



	}
}
