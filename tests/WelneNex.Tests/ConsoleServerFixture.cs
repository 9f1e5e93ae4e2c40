/*
 * Starts the ConsoleServer executable as a child process on a loopback port, with its database in
 * a new temp folder, and exposes the server's URL along with a way to connect a ManagementConsole
 * to it. The constructor finds the executable relative to the test's own bin folder and picks a
 * free port. It then starts the process, through mono when the tests run on Mono, and blocks until
 * the server prints a line containing "listening". Dispose kills the process if it is still
 * running and deletes the temp folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using WelneNex.API;

namespace WelneNex.Tests
{
	/// <summary>
	/// Runs the console stand-in (stubs/ConsoleServer) on a free loopback port with a fresh database
	/// in a temp folder, and kills it at the end.
	/// </summary>
	public sealed class ConsoleServerFixture : IDisposable
	{
		public const string Login = "admin";
		public const string Password = "secret";

		readonly Process m_Process;
		readonly string m_Folder;

		public Uri Url { get; private set; }

		public ConsoleServerFixture() : this(0) { }

		/// <summary>
		/// The value is passed on as --session-timeout; the public constructor passes 0.
		/// </summary>
		internal ConsoleServerFixture(int sessionTimeoutSeconds)
		{
			// The test runs from tests/WelneNex.Tests/bin/<Configuration>/net48: the stand-in is
			// built (ProjectReference) to stubs/ConsoleServer/bin/<Configuration>/net48.
			DirectoryInfo bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
			// Five steps up from the bin folder reach the repository root: net48 → Debug → bin →
			// WelneNex.Tests → tests → root.
			string root = bin.Parent.Parent.Parent.Parent.Parent.FullName;
			// Reusing bin.Parent.Name (the configuration) and bin.Name (the framework folder)
			// makes the server path match the test's own build, for example bin/Debug/net48.
			string exe = Path.Combine(root, "stubs", "ConsoleServer", "bin", bin.Parent.Name, bin.Name, "ConsoleServer.exe");

			m_Folder = Path.Combine(Path.GetTempPath(), "wnconsole-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(m_Folder);
			// Port 0 makes the OS choose a free port, which is read back and released so the
			// server can bind it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			string arguments = string.Format("--port {0} --db \"{1}\" --login {2} --password {3} --session-timeout {4}",
				port, Path.Combine(m_Folder, "console.db"), Login, Password, sessionTimeoutSeconds);
			// The Mono.Runtime type exists only under Mono, where the .exe is given to mono as its
			// first argument.
			bool onMono = Type.GetType("Mono.Runtime") != null;
			ProcessStartInfo start = new ProcessStartInfo(onMono ? "mono" : exe, onMono ? "\"" + exe + "\" " + arguments : arguments);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			ManualResetEvent listening = new ManualResetEvent(false);
			m_Process = new Process { StartInfo = start };
			// This runs on the asynchronous output-reader thread and releases the WaitOne below
			// once the server reports that it is listening.
			m_Process.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.Contains("listening")) listening.Set(); };
			// Server errors are echoed with a prefix so they show up in the test output.
			m_Process.ErrorDataReceived += (sender, e) => { if (e.Data != null) Console.Error.WriteLine("ConsoleServer: " + e.Data); };
			m_Process.Start();
			m_Process.BeginOutputReadLine();
			m_Process.BeginErrorReadLine();
			if (!listening.WaitOne(TimeSpan.FromSeconds(60)))
			{
				// A throwing constructor leaves the caller nothing to dispose, so the process and
				// folder are cleaned up here first.
				Dispose();
				throw new InvalidOperationException("ConsoleServer did not start: " + exe);
			}
			Url = new Uri("http://127.0.0.1:" + port + "/console");
		}

		public ManagementConsole Connect()
		{
			return new ManagementConsole(Login, Password, null, Url);
		}

		public void Dispose()
		{
			if (!m_Process.HasExited)
			{
				m_Process.Kill();
				m_Process.WaitForExit();
			}
			Directory.Delete(m_Folder, true);
		}
	}
}
