using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Reflection;

namespace WelneNex.Utils
{
	/// <summary>
	/// A logger class.  The log file has both a maximum size and a 
	/// maximum count on the output kept after the log file becomes too large
	/// </summary>
	public partial class GenericLogger
	{
		///<summary> The severity levels for the logger</summary>
		public enum LogSeverity
		{
			///<summary> Debug </summary>
			Debug, 

			///<summary> Information </summary>
			Info, 

			///<summary> Warning </summary>
			Warning, 

			///<summary> Error </summary>
			Error
		};	// public enum

		/// <summary>
		/// Only the last 5120 characters of an oversized log are kept (5 * 1024).
		/// </summary>
		private const int LogFileTruncatedSize = 5120;

		private LogSeverity m_LogSeverityFile;
		private LogSeverity m_LogSeverityDebugString;

		private StreamWriter m_LogFileStreamWriter;

        private bool m_bInitialized;

		private int m_nProcessID;

        public GenericLogger()
        {
            m_bInitialized = false;
            m_LogSeverityFile = LogSeverity.Warning;
            m_LogSeverityDebugString = LogSeverity.Warning;
            m_nProcessID = 0;
            m_LogFileStreamWriter = null;
		}



		/// <summary>
		/// This function starts the log file
		/// </summary>
		public void Initialize( LogSeverity logSeverityFile, LogSeverity logSeverityDebugString, string sLogDir, string sLogFileName, System.Reflection.Assembly currentAssembly )
		{
            string sVersionInfo = "unknown";
            try
            {
				m_LogSeverityDebugString = logSeverityDebugString;
				m_LogSeverityFile = logSeverityFile;

				Process process  = Process.GetCurrentProcess();
				m_nProcessID = process.Id;

                
                string sVersion = currentAssembly.GetName().Version.ToString();
                sVersionInfo = string.Format( "Version of {0}: {1}", System.IO.Path.GetFileName( currentAssembly.Location ), sVersion ); 
                
                // A null name falls back to the assembly file name, e.g. Plugin.dll gives
                // Plugin.log.
                if ( sLogFileName == null )
                {
                    sLogFileName = System.IO.Path.GetFileNameWithoutExtension( currentAssembly.Location );
                }

                //---------------------------------------------------------------------------------
                // Ensure that the log file name ends in .log
                //---------------------------------------------------------------------------------

                if ( !sLogFileName.EndsWith( ".log" ) )
                {
                    sLogFileName += ".log";
                }

                //---------------------------------------------------------------------------------
                // Establish where the log file will be written
                //---------------------------------------------------------------------------------
                if ( sLogDir == null )
                {
                    string pathUsersAppData = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData );

                    //---------------------------------------------------------------------------------
                    // retrieve these from a custom attribute attached to the main program
                    //---------------------------------------------------------------------------------
                    object[] attributes = currentAssembly.GetCustomAttributes( true );
                    string sCompany = "";
                    string sTitle = "";

                    foreach ( object attribute in attributes )
                    {
                         if ( attribute is AssemblyCompanyAttribute )
                         {
                             sCompany = ((AssemblyCompanyAttribute) attribute).Company;
                         }

                         if ( attribute is AssemblyTitleAttribute )
                         {
                             sTitle = ((AssemblyTitleAttribute) attribute).Title;
                         }
                    }
                   
                    string pathCompanyAppData = Path.Combine( pathUsersAppData,  sCompany );
                    sLogDir = Path.Combine( pathCompanyAppData, sTitle );
                }

				if ( ! Directory.Exists( sLogDir ) )
				{
					Directory.CreateDirectory( sLogDir );
				}

                string sLogFile = Path.Combine( sLogDir, sLogFileName );
                // Must run before the file is opened for appending, since rotation deletes and
                // rewrites it.
                RotateLogFile( sLogFile );

                m_LogFileStreamWriter = File.AppendText( sLogFile );
            }
            catch ( Exception )
            {
                return;
            }

            m_bInitialized = true;

            m_LogFileStreamWriter.WriteLine( "\r\n------------------------- Logger Initialized -------------------------" );
            // Logged at Warning so it passes the default file threshold set in the constructor.
            WriteString( LogSeverity.Warning, sVersionInfo );
        }


	}	// class GenericLogger

}	// namespace WelneNex.Utils
