/*
 * Checks the add-in rules that need no host window. Settings and ReflectorFileData are written to
 * a temp file by one instance and read back by a second instance pointed at the same path, so each
 * value must come from the file and not from memory. RelativePath is checked by turning a relative
 * path back into the absolute one, and PostReflection by the exception the console raises. Each
 * test makes its own folder through TempFolder, so no two tests share a file.
 */
using System;
using System.IO;
using WelneNex.API;
using WelneNex.Plugins.VSNET;
using WelneNex.Utils;
using Xunit;

namespace WelneNex.Tests
{
	/// <summary>
	/// xUnit runs classes of one collection one after another. The first test assigns
	/// Settings.StaticSettings, the same static that the DevEnv host tests read and replace.
	/// </summary>
	[Collection("DevEnv")]
	public class AddinRulesTests
	{
		static string TempFolder()
		{
			// The "N" format gives the Guid as 32 hex digits with no dashes, so every call makes a
			// new folder. Nothing deletes the folder afterwards.
			string dir = Path.Combine(Path.GetTempPath(), "addin-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		[Fact]
		public void SettingsSavedAndReadBackKeepTheConsolesAndTheirReflectorSettings()
		{
			string path = Path.Combine(TempFolder(), "Settings.xml");
			Settings saved = new Settings();
			saved.ClassInstancePath = path;
			// Makes the instance being saved the static one as well, so any code that reads
			// Settings.StaticSettings while settings are added or written sees this instance and
			// not one left by another test.
			Settings.StaticSettings = saved;
			saved.BuildRefreshEnabled = true;
			saved.BuildRefreshMinutes = 3;
			saved.ShowLockedBuilds = true;

			ManagementConsoleSettings console = new ManagementConsoleSettings();
			console.Name = "Build1";
			console.ManagementConsole = new ManagementConsole();
			console.ManagementConsole.WelneNexConsoleURLString = "http://127.0.0.1/wn/";
			console.ManagementConsole.Login = "dev";
			ProjectReflectorSettings reflector = new ProjectReflectorSettings();
			reflector.GUID = Guid.NewGuid();
			reflector.UniqueName = @"App\App.csproj";
			reflector.ProjectID = 4;
			reflector.StepID = 2;
			reflector.StepName = "compile";
			reflector.RelativeReflectionPath = "src";
			console.AddProjectReflectorSettings(reflector);
			saved.AddManagementConsole(console);
			saved.WriteToDisk();

			// A separate instance with only the path set. Every value asserted below must
			// therefore have gone through the XML file.
			Settings read = new Settings();
			read.ClassInstancePath = path;
			read.ReadFromDisk();

			Assert.True(read.BuildRefreshEnabled);
			// The minutes and the reflector IDs come back as unsigned values, hence 3u, 4u and 2u.
			Assert.Equal(3u, read.BuildRefreshMinutes);
			Assert.True(read.ShowLockedBuilds);
			ManagementConsoleSettings readConsole = Assert.Single(read.ManagementConsoleList);
			Assert.Equal("Build1", readConsole.Name);
			Assert.Equal("http://127.0.0.1/wn/", readConsole.ManagementConsole.WelneNexConsoleURLString);
			Assert.Equal("dev", readConsole.ManagementConsole.Login);
			ProjectReflectorSettings readReflector = Assert.Single(readConsole.ProjectReflectorSettingsList);
			Assert.Equal(reflector.GUID, readReflector.GUID);
			Assert.Equal(@"App\App.csproj", readReflector.UniqueName);
			Assert.Equal(4u, readReflector.ProjectID);
			Assert.Equal(2u, readReflector.StepID);
			Assert.Equal("compile", readReflector.StepName);
			Assert.Equal("src", readReflector.RelativeReflectionPath);
			// The reader links each reflector to the console object it was read under. A copy of
			// that console would fail this assertion.
			Assert.Same(readConsole, readReflector.ManagementConsoleSettings);
		}

		[Fact]
		public void ReflectorFileDataSavedAndReadBackKeepsFilesEnvironmentAndActive()
		{
			// The file name is the project file name followed by
			// ProjectReflectorSettings.ReflectorFileExtension.
			string path = Path.Combine(TempFolder(), "App.csproj" + ProjectReflectorSettings.ReflectorFileExtension);
			ReflectorFileData saved = new ReflectorFileData();
			saved.ClassInstancePath = path;
			saved.Active = true;
			// The file sets are dictionaries whose keys are the files, with null values. For those
			// sets only the keys and counts are checked; for the environment, the value is checked
			// too.
			saved.DictionaryAllFiles.Add(@"src\a.cs", null);
			saved.DictionaryAllFiles.Add(@"src\b.cs", null);
			saved.DictionaryCheckedItems.Add(@"src\a.cs", null);
			saved.DictionaryEnvironment.Add("CONFIG", "Release");
			saved.WriteToDisk();

			ReflectorFileData read = new ReflectorFileData();
			read.ClassInstancePath = path;
			read.ReadFromDisk();

			Assert.True(read.Active);
			Assert.Equal(2, read.DictionaryAllFiles.Count);
			Assert.True(read.DictionaryCheckedItems.ContainsKey(@"src\a.cs"));
			// A count of 1 shows that b.cs, which is in the full list but not checked, did not end
			// up in the checked set.
			Assert.Equal(1, read.DictionaryCheckedItems.Count);
			Assert.Equal("Release", read.DictionaryEnvironment["CONFIG"]);
		}

		[Fact]
		public void RelativePathsResolveBackAgainstTheirBaseFolder()
		{
			string projectDir = Path.Combine(TempFolder(), "App");
			string file = Path.Combine(Path.Combine(projectDir, "lib"), "a.cs");
			string solution = Path.Combine(Path.GetDirectoryName(projectDir), "All.sln");

			// Worked example: with the base folder .../App, the file .../App/lib/a.cs gives
			// "lib/a.cs", and .../All.sln, one level up, gives "../All.sln". Path.Combine builds
			// the expected values with the platform's separator, so the check holds on Windows and
			// Unix alike.
			string relativeFile = RelativePath.GetRelativePath(file, projectDir);
			string relativeSolution = RelativePath.GetRelativePath(solution, projectDir);

			Assert.Equal(Path.Combine("lib", "a.cs"), relativeFile);
			Assert.Equal(Path.Combine("..", "All.sln"), relativeSolution);
			// Round trip: App combined with "../All.sln" and normalised by GetFullPath collapses
			// back to the temp folder's All.sln.
			Assert.Equal(file, Path.GetFullPath(Path.Combine(projectDir, relativeFile)));
			Assert.Equal(solution, Path.GetFullPath(Path.Combine(projectDir, relativeSolution)));
		}

		[Fact]
		public void PostReflectionReachesTheConsolesOwnReflectRequest()
		{
			// The console's own argument check answers, so the non-public request was reached and
			// its exception comes through unwrapped.
			ArgumentNullException error = Assert.Throws<ArgumentNullException>(() =>
				InternalAPIAccess.PostReflection(new ManagementConsole(), null, null, "src", new string[0], ""));
			// "project" is the parameter name in the console's own check, raised by the null
			// passed as the project.
			Assert.Equal("project", error.ParamName);
		}
	}
}
