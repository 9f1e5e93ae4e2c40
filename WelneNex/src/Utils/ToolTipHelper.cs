using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WelneNex.Utils
{
	/// <summary>
	/// Tool windows and dialogs hosted by Visual Studio are often not the active window, and a
	/// plain ToolTip then stays hidden or behind them.
	/// </summary>
	public sealed class ToolTipHelper
	{
		private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
		private const uint SWP_NOSIZE = 0x0001;
		private const uint SWP_NOMOVE = 0x0002;
		private const uint SWP_NOACTIVATE = 0x0010;

		[DllImport("user32.dll")]
		private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

		private ToolTipHelper()
		{
		}

		/// <summary>
		/// Makes the tips of <paramref name="toolTip"/> show over every other window, also while
		/// <paramref name="owner"/> is not active. The tip window is raised as soon as the owner has
		/// its window handle.
		/// </summary>
		public static void CreateTopMostToolTip(ToolTip toolTip, Control owner)
		{
			if (toolTip == null)
				throw new ArgumentNullException("toolTip");
			if (owner == null)
				throw new ArgumentNullException("owner");

			toolTip.ShowAlways = true;

			if (owner.IsHandleCreated)
				RaiseToTop(toolTip);
			else
				owner.HandleCreated += delegate(object sender, EventArgs e) { RaiseToTop(toolTip); };
		}

		private static void RaiseToTop(ToolTip toolTip)
		{
			// The tip's own window handle is not public; where the ToolTip has none (another
			// Windows Forms implementation) ShowAlways is all there is.
			PropertyInfo handleProperty = typeof(ToolTip).GetProperty("Handle", BindingFlags.Instance | BindingFlags.NonPublic);
			if (handleProperty == null || handleProperty.PropertyType != typeof(IntPtr))
				return;

			try
			{
				IntPtr handle = (IntPtr)handleProperty.GetValue(toolTip, null);
				if (handle != IntPtr.Zero)
					SetWindowPos(handle, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
			}
			catch (DllNotFoundException)
			{
			}
			catch (EntryPointNotFoundException)
			{
			}
		}
	}
}
