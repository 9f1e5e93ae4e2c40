/*
 * Tests HelpInstaller by running Install and Uninstall against a copy of H2Reg.exe. Each test then
 * reads back H2Reg.log, whose lines are the arguments of each H2Reg run. The tests cover the
 * normal install folder, an install folder that does not exist, and an uninstall with no saved
 * state.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using HelpRegistration;
using Xunit;

namespace WelneNex.Tests
{
	public class HelpInstallerTests
	{
		static readonly string BinDir = Path.GetDirectoryName(typeof(HelpInstaller).Assembly.Location);

		static HelpInstaller Installer(string installDir)
		{
			HelpInstaller installer = new HelpInstaller();
			installer.Context = new InstallContext();
			// The installer reads the folder to run H2Reg in from this context parameter.
			installer.Context.Parameters["installDir"] = installDir;
			return installer;
		}

		static string InstallFolder()
		{
			// Each test gets its own folder, so the logs of different tests never mix.
			string dir = Path.Combine(Path.GetTempPath(), "h2reg-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.Copy(Path.Combine(BinDir, "H2Reg.exe"), Path.Combine(dir, "H2Reg.exe"));
			return dir;
		}

		[Fact]
		public void InstallThenUninstallRunH2RegInTheInstallFolder()
		{
			string dir = InstallFolder();
			// The same dictionary goes to both calls: what Install stores in it is what Uninstall
			// acts on.
			IDictionary state = new Hashtable();
			Installer(dir).Install(state);
			Installer(dir).Uninstall(state);
			Assert.Equal(new[] { "-r -m", "-u" }, File.ReadAllLines(Path.Combine(dir, "H2Reg.log")));
		}

		[Fact]
		public void InstallFallsBackToTheAssemblyFolderWhenInstallDirIsNoFolder()
		{
			string log = Path.Combine(BinDir, "H2Reg.log");
			// The fallback writes into the shared bin folder, so any old log there is removed
			// first.
			File.Delete(log);
			Installer(Path.Combine(Path.GetTempPath(), "no-such-folder-" + Guid.NewGuid())).Install(new Hashtable());
			Assert.Equal(new[] { "-r -m" }, File.ReadAllLines(log));
		}

		[Fact]
		public void UninstallWithoutSavedStateRunsNothing()
		{
			string dir = InstallFolder();
			Installer(dir).Uninstall(null);
			Assert.False(File.Exists(Path.Combine(dir, "H2Reg.log")));
		}
	}
}
