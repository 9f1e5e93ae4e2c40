/*
 * Part of a user control that manages consoles: AddNewConsole builds empty settings around a new
 * ManagementConsole, lets the user edit them in a modal dialog, and passes them to AddConsole only
 * when the dialog returns OK. LoadProjectInfo hands LoadSlowUIComponents to a separate thread so
 * the caller is not blocked.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EnvDTE;
using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
    /// <summary>
    /// Summary description for ConsoleExplorer.
    /// </summary>
    public partial class ConsoleExplorer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared static reference to a console explorer; it starts null, so callers must check it
        /// before use.
        /// </summary>
        public static ConsoleExplorer s_ConsoleExplorer = null;

        private static readonly int ICON_Console_Selected = 0;










        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components is null when the designer created no components, so it is checked first.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        #endregion



        /// <returns>True if a user configured a new console, false if they cancelled</returns>
        public bool AddNewConsole()
        {
            ManagementConsoleSettings newConsoleSettings = new ManagementConsoleSettings();
            newConsoleSettings.ManagementConsole = new WelneNex.API.ManagementConsole();

            string titleString = Settings.ResourceManager.GetString( "EditConsoleNewTitle" );
            EditConsolePropertiesForm editForm = new EditConsolePropertiesForm( titleString, newConsoleSettings );
            DialogResult editResult = editForm.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // explicitly.
            editForm.Dispose();

            // On Cancel or any other result the new settings are discarded and nothing is added.
            if ( editResult != System.Windows.Forms.DialogResult.OK )
            {
                return false;
            }

            this.AddConsole( newConsoleSettings );

            return true;
        }









        public void LoadProjectInfo()
        {
            ThreadStart threadDelegate = new ThreadStart( this.LoadSlowUIComponents );
            System.Threading.Thread newThread = new System.Threading.Thread( threadDelegate );
            // The thread is a foreground thread by default, so it can keep the process running
            // until LoadSlowUIComponents returns.
            newThread.Start();
        }


        /// <summary>
        /// Matches a call that adds one node to a node collection, for use with Control.Invoke from
        /// a non-UI thread.
        /// </summary>
        public delegate void AddTreeNodeDelegate( TreeNodeCollection nodes, TreeNode nodeToAdd );


    }
}
