// Example for the WelneNex API library: connects to a console, lists its projects and fires a
// build of the one named, printing the new build's id.
// Usage: mono WelneNex.API.Example.exe URL login password [projectName]
using System;
using System.Reflection;
using WelneNex.API;

static class Example
{
	static int Main(string[] args)
	{
		if (args.Length < 3)
		{
			Console.Error.WriteLine("usage: WelneNex.API.Example URL login password [projectName]");
			return 2;
		}
		ManagementConsole console = new ManagementConsole(args[1], args[2], null, new Uri(args[0]));
		foreach (Project project in console.Projects)
		{
			Console.WriteLine(project.Name);
		}
		if (args.Length < 4)
		{
			return 0;
		}
		foreach (Project project in console.Projects)
		{
			if (project.Name == args[3])
			{
				Build build = project.FireBuild();
				// The library keeps a build's id internal (the add-in reads it the same way).
				object id = typeof(Build).GetProperty("DatabaseID", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(build, null);
				Console.WriteLine("Build ID: " + id + " (" + build.BuildState + ")");
				return 0;
			}
		}
		Console.Error.WriteLine("no project named " + args[3]);
		return 1;
	}
}
