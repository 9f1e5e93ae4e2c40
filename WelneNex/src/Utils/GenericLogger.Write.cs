using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Threading;

namespace WelneNex.Utils
{
	/// <summary>
	/// Writes timestamped lines to a log file; every call does nothing until Initialize has
	/// succeeded.
	/// </summary>
	public partial class GenericLogger
	{




		/// <summary>
		/// 5 * 1024 * 1024 = 5242880 bytes; a file at or above this is cut down when the logger
		/// starts.
		/// </summary>
		const int LogFileMaxSize = 5242880;  // 5 megs = 5*1024*1024



		/// <summary>
		/// Closes the writer if it is still open; any exception is swallowed, since an exception
		/// escaping a finalizer ends the process.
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
			catch( Exception )
			{
				// swallow exceptions
			}

		
		}


		
		public void WriteString( LogSeverity logSeverity, string format, params object[] objects)
		{
			if ( ! m_bInitialized )
			{
				return;
			}

			lock (this)
			{

				// Levels are compared by enum order, Debug < Info < Warning < Error; messages
				// below the file level are dropped.
				if ( logSeverity < m_LogSeverityFile )
				{
					return;
				}

				// Gather information about the current time
				//
				DateTime currentTime = DateTime.Now;
				int nHashCode = Thread.CurrentThread.GetHashCode();
				
				if ( logSeverity == LogSeverity.Error )
				{
					m_LogFileStreamWriter.Write("ERROR: ");
				}


				// Gather information about the method
				//
				string sMethodName = "unknown";
				StackTrace stackTrace = new StackTrace();
				if ( stackTrace.FrameCount > 0 )
				{
					// Frame 1 is the caller of WriteString, so the log names the method that
					// logged rather than this one.
					StackFrame stackFrame = stackTrace.GetFrame(1);
					MethodBase methodBase = stackFrame.GetMethod();


					// Class name retrieval is a bit messy because we only
					// want the local class name, not the whole namespace and class.
					// So we get the full name with namespace, lop off the part that
					// goes with the namespace, then combine that with the 
					// method name.

					string type = methodBase.DeclaringType.ToString();
					int nPos = type.LastIndexOf('.');
					if ( nPos > 0 )
					{
						// "WelneNex.Utils.GenericLogger" becomes "GenericLogger".
						type = type.Substring( nPos + 1 );
					}

					sMethodName = type + "." + methodBase.Name;
				}

				string sLogMessage = string.Format(format, objects );

				m_LogFileStreamWriter.WriteLine("[{0} {1} PID:{2} Thread: {3}] : [Method: {4}] : {5}",
					currentTime.ToLongTimeString(),
					currentTime.ToLongDateString(),
					m_nProcessID,
					nHashCode,
					sMethodName,
					sLogMessage );

				// Flushed on every call so entries survive a crash.
				m_LogFileStreamWriter.Flush();
			}

		}

		private void RotateLogFile( string sLogFileName )
		{
			lock ( this )
			{

				try
				{
					if (! File.Exists( sLogFileName ) )
					{
						// doesn't exist, we don't have to touch it
						return;
					}

					FileInfo fi = new FileInfo( sLogFileName );
					// The cast is fine only because rotation happens at about 5 MB, well inside
					// int range.
					int nFileSize = (int)fi.Length;

					if ( nFileSize < LogFileMaxSize )
					{
						// File is still below the max, so we don't touch it
						return;
					}

					string sText;
					using( StreamReader reader = new StreamReader( sLogFileName ) )
					{
						sText = reader.ReadToEnd();
					}

					File.Delete( sLogFileName );

					// Keeps the last 5120 characters; if the text has fewer, Substring throws and
					// the catch below deletes the whole file.
					sText = sText.Substring( sText.Length - LogFileTruncatedSize );

					StreamWriter writer = File.AppendText( sLogFileName );
					writer.Write( sText );
					writer.Flush();
					writer.Close();
				}
				catch(Exception)
				{
					File.Delete( sLogFileName );
				}
			}
		}
	}
}
