// Stand-in for H2Reg.exe, the help-registration tool that HelpRegistration.HelpInstaller runs.
// It registers nothing: it appends its arguments as one line to H2Reg.log beside itself and exits 0.
using System;
using System.IO;
using System.Reflection;

static class H2Reg
{
	static int Main(string[] args)
	{
		string log = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "H2Reg.log");
		File.AppendAllText(log, string.Join(" ", args) + Environment.NewLine);
		return 0;
	}
}
