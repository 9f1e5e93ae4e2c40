using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace HelpRegistration
{
	/// <summary>
	/// Installer that registers and unregisters help files through H2Reg.
	/// </summary>
	[RunInstaller(true)]
	public class HelpInstaller : System.Configuration.Install.Installer
	{
		/// <summary>
		/// These constants and the user32 imports below are not used by this installer.
		/// </summary>
		const int SWP_NOMOVE  = 0x0002;   
		const int SWP_NOSIZE  = 0x0001;   
		const int HWND_TOPMOST = (-1);
		const int HWND_NOTOPMOST = (-2);

		[DllImport("user32")]
		public static extern int SetWindowPos(IntPtr hWnd, 
			int hWndInsertAfter, 
			uint x, uint y, 
			uint cx, uint cy,  
			int wFlags);
		[DllImport("user32")]
		public static extern int SetForegroundWindow(IntPtr hWnd);
  
		[DllImport("user32.dll")]
		public static extern IntPtr FindWindowEx(IntPtr parent,
			IntPtr afterChild,
			string className,
			string windowName);

    private static readonly String INSTALL_DIR_KEY = "installDir";
    private static readonly String H2REG_EXE = "H2Reg.exe";
    /// <summary>
    /// Path to the directory that holds H2Reg.
    /// </summary>
    private String m_InstallDir;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public HelpInstaller()
		{
      InitializeComponent();
      m_InstallDir = String.Empty;
    }

    /// <summary>
    /// Runs H2Reg with specified args.
    /// </summary>
    private void RunH2RegCommand(String arguments)
    {
      // Rereads the install folder on every call, because Install and Uninstall each run with
      // their own Context; the field keeps only the last value used.
      m_InstallDir = Context.Parameters[INSTALL_DIR_KEY];

      // The directory might have changed, so let's verify that it's valid.  If not,
      // fall back to the directory of this assembly.
      if (!System.IO.Directory.Exists(m_InstallDir))
      {
        // Fallback when the "installDir" parameter is missing or names a folder that no longer
        // exists.
        m_InstallDir = Path.GetDirectoryName(
          Assembly.GetExecutingAssembly().Location);

        if(!Directory.Exists(m_InstallDir))
        {
          throw new InstallException(m_InstallDir +
                                     " doesn't exist");
        }

      }

      String h2RegPath = Path.Combine(m_InstallDir, H2REG_EXE);
      if (!File.Exists(h2RegPath))
      {
        throw new InstallException (h2RegPath + " doesn't exist");
      }

      Process h2reg = new Process();
      h2reg.StartInfo.FileName = h2RegPath;
      h2reg.StartInfo.Arguments = arguments;
      h2reg.StartInfo.CreateNoWindow = true;
      h2reg.StartInfo.WorkingDirectory = m_InstallDir;
      // Start and WaitForExit wait for the tool to end; a non-zero exit code is a failed
      // registration, and the process handle is released either way.
      h2reg.Start();
      h2reg.WaitForExit();
      int exitCode = h2reg.ExitCode;
      h2reg.Close();
      if (exitCode != 0)
      {
        throw new InstallException(h2RegPath + " exited with code " + exitCode);
      }
    }

    public override void Install(System.Collections.IDictionary mySavedState)
		{
			base.Install(mySavedState);
			try
			{
        RunH2RegCommand("-r -m");
			}
			catch (Exception e)
			{
				// Install never fails: any error, including a missing H2Reg.exe, is only shown in
				// a message box and setup goes on.
				MessageBox.Show(e.ToString());
			}
		}

		public override void Uninstall(System.Collections.IDictionary mySavedState)
		{
			// Without saved state there is nothing to undo, so neither the base uninstall nor
			// H2Reg runs.
			if (null == mySavedState)
				return;
			base.Uninstall(mySavedState);

			// Errors are swallowed so that a missing tool or folder never stops the product from
			// being removed.
			try
			{
        RunH2RegCommand("-u");
			}
			catch (Exception)
			{
			}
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
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
