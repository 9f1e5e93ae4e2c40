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
	public class GenericLogger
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
		/// Five megabytes (5 * 1024 * 1024); rotation starts once the file reaches this size.
		/// </summary>
		private const int LogFileMaxSize = 5242880;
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
        /// This function closes the logger
        /// </summary>
        ~GenericLogger()
        {
            try
            {
                if ( m_LogFileStreamWriter != null )
                {
                    m_LogFileStreamWriter.Close();
                    m_LogFileStreamWriter = null;
                }
            }
            catch ( Exception )
            {
            }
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

		public void WriteString( LogSeverity logSeverity, string format, params object[] objects )
		{
            if ( ! m_bInitialized )
                return;

            // Locking on this serializes writes from several threads to the one writer.
            lock( this )
            {
                // Only the file threshold is applied here; m_LogSeverityDebugString is stored but
                // never read in this method.
                if ( logSeverity < m_LogSeverityFile )
                    return;

                System.DateTime currentTime = System.DateTime.Now;
                int nThreadID = System.Threading.Thread.CurrentThread.GetHashCode();
                
                if ( logSeverity == LogSeverity.Error )
                    m_LogFileStreamWriter.Write( "ERROR: " );

                //---------------------------------------------------------------------------------
                // This section of code tries to get the name of the calling method.  If it
                // can't, it just writes out "unknown"
                //---------------------------------------------------------------------------------
                string sMethodName = "unknown";
                StackTrace stackTrace = new StackTrace();
                if ( stackTrace.FrameCount > 0 )
                {
                    // Frame 0 is WriteString itself; frame 1 is its caller.
                    StackFrame stackFrame = stackTrace.GetFrame( 1 );
                    MethodBase methodReflection = stackFrame.GetMethod();
                    string sFullPath = methodReflection.DeclaringType.ToString();

                    // This gets just the type name without its namespace.
                    int nLastSlash = sFullPath.LastIndexOf( '.' );
                    // Keeps the text after the last dot, e.g. WelneNex.Utils.Foo becomes Foo; a
                    // nested type keeps its Outer+Inner form.
                    if ( nLastSlash > 0 )
                    {
                        sFullPath = sFullPath.Substring( sFullPath.LastIndexOf( '.' ) + 1 );
                    }
                
                    sMethodName = sFullPath + '.' + methodReflection.Name;
                }

                // Throws FormatException when the format and arguments disagree, and that
                // exception escapes to the caller.
                string sWriteString = String.Format( format, objects );
                m_LogFileStreamWriter.WriteLine( "[{0} {1} PID:{2} Thread: {3}] : [Method: {4}] : {5}",
                    currentTime.ToLongTimeString(), currentTime.ToLongDateString(),
                    m_nProcessID, nThreadID, sMethodName, sWriteString );

                m_LogFileStreamWriter.Flush();
            }
		}

        private void RotateLogFile( string sLogFileName )
        {
            lock( this )
            {
                try
                {
                    if ( ! File.Exists( sLogFileName ) )
                    {
                        return;
                    }

                    FileInfo fileInfo = new FileInfo( sLogFileName );
                    // The cast limits this to files under 2 GB; larger lengths wrap and can skip
                    // rotation.
                    int nLength = (int) fileInfo.Length;

                    if ( nLength < LogFileMaxSize )
                    {
                        return;
                    }


                    string sFileOutput;
                    using ( StreamReader sr = new StreamReader( sLogFileName ) )
                    {
                        sFileOutput = sr.ReadToEnd();
                    }

                    File.Delete( sLogFileName );

                    // Cut by characters, not bytes, and the kept text may begin mid-line.
                    sFileOutput = sFileOutput.Substring( sFileOutput.Length - LogFileTruncatedSize );

                    StreamWriter sw = File.AppendText( sLogFileName );
                    sw.Write( sFileOutput );
                    sw.Flush();
                    sw.Close();
                }
                catch ( Exception )
                {
                    // If trimming fails the whole log is deleted so it cannot keep growing; a
                    // throw here escapes to Initialize, which then leaves the logger
                    // uninitialized.
                    File.Delete( sLogFileName );
                }
            }
        }
	}	// class GenericLogger

}	// namespace WelneNex.Utils
