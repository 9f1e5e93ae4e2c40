/*
 * Tests the add-in's connect class as the DevEnv Ide class hosts it. The first test checks that
 * connecting registers four commands and their menu controls, that reconnecting replaces them, and
 * that disconnecting removes them. The second test checks RunReflection's messages for missing or
 * unknown arguments, both in process and through a separate DevEnv.exe run under mono with
 * /command. The collection definition keeps these tests from running in parallel with the others,
 * because the connect class keeps its host in statics.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DevEnv;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;
using WelneNex.Plugins.VSNET;
using Xunit;

namespace WelneNex.Tests
{
	/// <summary>The add-in's connect class keeps its host in statics, so these run apart from other tests.</summary>
	[CollectionDefinition("DevEnv", DisableParallelization = true)]
	public class DevEnvCollection : ICollectionFixture<AddinSettingsHome>
	{
	}

	/// <summary>The add-in as the Visual Studio stand-in (stubs/DevEnv) starts and runs it.</summary>
	[Collection("DevEnv")]
	public class DevEnvTests
	{
		/// <summary>
		/// Command names carry this prefix, and the tests strip it to compare short names.
		/// </summary>
		const string Prefix = "WelneNex.Plugins.VSNET.BFConnect.";

		static string SampleSolution()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			// The loop walks up from the bin folder. If no folder has the sample, GetDirectoryName
			// eventually returns null and Path.Combine throws.
			while (!File.Exists(Path.Combine(dir, "stubs/sample/Sample.sln")))
				dir = Path.GetDirectoryName(dir);
			return Path.Combine(dir, "stubs/sample/Sample.sln");
		}

		static string[] Captions(CommandBarControls controls)
		{
			return controls.Cast<CommandBarControl>().Select(c => c.Caption).ToArray();
		}

		[Fact]
		public void V1_StartupRegistersTheCommandsWithTheirMenuControls_AndAReconnectReplacesTheOldOnes()
		{
			Ide ide = new Ide(Ide.FindAddInFile(), false);
			// The same Ide is viewed as a DTE2 so the commands and command bars that Connect
			// registered can be read.
			DTE2 dte = (DTE2)Proxy.Wrap(ide);
			Assert.True(ide.Connect(ext_ConnectMode.ext_cm_AfterStartup));
			// The first set of commands is kept so the reconnect can be shown to replace every one
			// of them.
			Command[] first = dte.Commands.Cast<Command>().ToArray();

			// Loaded again without an unload in between: the old commands must go first.
			Assert.True(ide.Connect(ext_ConnectMode.ext_cm_AfterStartup));

			Command[] second = dte.Commands.Cast<Command>().ToArray();
			Assert.Equal(new[] { "RunReflection", "RunSelectedReflection", "SetReflection", "ShowWelneNexWindows" },
				second.Select(c => c.Name.Substring(Prefix.Length)).OrderBy(n => n));
			// No command object from the first connect may survive the second.
			Assert.Empty(second.Intersect(first));
			CommandBars bars = (CommandBars)dte.CommandBars;
			// The Project context menu must hold exactly these two captions, in this order.
			Assert.Equal(new[] { Settings.ResourceManager.GetString("ProjectContextMenuText"), Settings.ResourceManager.GetString("RunReflectorMenuText") },
				Captions(bars["Project"].Controls));
			CommandBarPopup view = (CommandBarPopup)bars["MenuBar"].Controls["&View"];
			Assert.Equal(new[] { Settings.ResourceManager.GetString("MenuText") },
				Captions(((CommandBarPopup)view.Controls["Oth&er Windows"]).Controls));
			ide.Disconnect();
			// Disconnect must leave no command registered.
			Assert.Empty(dte.Commands.Cast<Command>());
		}

		[Fact]
		public void V10_RunReflectionFromTheCommandWindowAndFromSlashCommandSaysWhatIsMissing()
		{
			string solution = SampleSolution();
			Ide ide = new Ide(Ide.FindAddInFile(), false);
			Assert.True(ide.Connect(ext_ConnectMode.ext_cm_AfterStartup));
			// Each call appends its message to OutputText with no separator, so the expected text
			// below is the three messages joined together.
			ide.Run(Prefix + "RunReflection");
			ide.Run(Prefix + "RunReflection Sample /no/such/App.sln");
			ide.Run(Prefix + "RunReflection Nope " + solution);
			ide.Disconnect();
			Assert.Equal(Prefix + "RunReflection must be provided with a project argument."
				+ "/no/such/App.sln wasn't found!"
				+ "Nope not found in " + solution + "!", ide.OutputText);

			// Run through /command, a lone project argument gives a different message: there the
			// solution must be named too.
			Assert.Equal(Prefix + "RunReflection must be provided with a project and solution argument.", DevEnvCommand("RunReflection Sample"));
			Assert.Equal("/no/such/App.sln wasn't found!", DevEnvCommand("RunReflection Sample /no/such/App.sln"));
			Assert.Equal("Nope not found in " + solution + "!", DevEnvCommand("RunReflection Nope " + solution));
		}

		/// <summary>Runs `mono DevEnv.exe /command "&lt;Prefix&gt;&lt;line&gt;"` and returns what it printed.</summary>
		static string DevEnvCommand(string line)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono");
			start.Arguments = "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevEnv.exe") + "\" /command \"" + Prefix + line + "\"";
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd();
				// The process gets 60 seconds to exit and must return 0, even for the failing
				// commands.
				Assert.True(process.WaitForExit(60000));
				Assert.Equal(0, process.ExitCode);
				// Trim drops the trailing newline that the process prints.
				return output.Trim();
			}
		}
	}
}
