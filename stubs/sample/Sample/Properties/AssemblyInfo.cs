using System.Reflection;

[assembly: AssemblyTitle("Sample")]
[assembly: AssemblyVersion("1.0.0.0")]
