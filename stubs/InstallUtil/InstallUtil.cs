// Stand-in for the .NET Framework's InstallUtil.exe, which drives HelpRegistration.HelpInstaller.
// Mono's own installutil never hands an installer its InstallContext, so the installer's
// Context.Parameters["installDir"] cannot be read there. This one does the part the installer
// needs: "/name=value" arguments become context parameters, "/u" uninstalls, and the saved state
// is kept in <assembly>.InstallState between install and uninstall.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

static class InstallUtil
{
	static int Main(string[] args)
	{
		bool uninstall = false;
		string assemblyPath = null;
		InstallContext context = new InstallContext();
		foreach (string arg in args)
		{
			if (arg == "/u" || arg == "/uninstall")
				uninstall = true;
			else if (arg.StartsWith("/") && arg.Contains("="))
				context.Parameters[arg.Substring(1, arg.IndexOf('=') - 1)] = arg.Substring(arg.IndexOf('=') + 1);
			else
				assemblyPath = Path.GetFullPath(arg);
		}
		if (assemblyPath == null)
		{
			Console.Error.WriteLine("usage: InstallUtil [/u] [/name=value ...] assembly");
			return 2;
		}

		string stateFile = Path.ChangeExtension(assemblyPath, ".InstallState");
		foreach (Type type in Assembly.LoadFrom(assemblyPath).GetTypes())
		{
			RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
			if (!typeof(Installer).IsAssignableFrom(type) || run == null || !run.RunInstaller)
				continue;
			Installer installer = (Installer)Activator.CreateInstance(type);
			installer.Context = context;
			if (uninstall)
			{
				IDictionary state = null;
				if (File.Exists(stateFile))
				{
					using (FileStream stream = File.OpenRead(stateFile))
						state = (IDictionary)new BinaryFormatter().Deserialize(stream);
					File.Delete(stateFile);
				}
				installer.Uninstall(state);
			}
			else
			{
				IDictionary state = new Hashtable();
				installer.Install(state);
				installer.Commit(state);
				using (FileStream stream = File.Create(stateFile))
					new BinaryFormatter().Serialize(stream, state);
			}
			Console.WriteLine((uninstall ? "Uninstalled " : "Installed ") + type.FullName);
		}
		return 0;
	}
}
