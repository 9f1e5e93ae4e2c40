// Stand-in for the Visual Studio IDE (devenv.exe), the host that loads the WelneNex add-in.
// Start:  mono DevEnv.exe [<solution.sln>]
//         mono DevEnv.exe [<solution.sln>] /command "<full command name> <arguments>"
// It reads WelneNex.AddIn (beside DevEnv.exe, else in the current folder), loads the add-in assembly,
// creates its connect class and connects it: ext_cm_AfterStartup with the main window, or
// ext_cm_CommandLine for /command, which runs the one command, writes its output to stdout and exits.
// This class is the DTE object the add-in gets, and the command table's dispatcher.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using EnvDTE;
using EnvDTE80;
using Extensibility;

namespace DevEnv
{
	/// <summary>
	/// Acts as the DTE object handed to the add-in, wrapped by Proxy, and as the model that the
	/// main window draws through m_View. It builds the menu bar, tool windows, status line,
	/// solution and add-in list, and reads the .AddIn registration. Connect and Disconnect bracket
	/// the add-in's life. Command-window lines go through Run, then Exec, which asks QueryStatus
	/// first. All command-window text is kept in one buffer and sent either to stdout or to the
	/// view.
	/// </summary>
	public class Ide : Plain
	{
		public const string CommandWindowKind = "{28836128-FC2C-11D2-A433-00C04F72D18A}";
		public const string SolutionExplorerKind = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}";
		public const string AddInFileName = "WelneNex.AddIn";

		internal readonly bool m_CommandLine;
		internal readonly CommandTable m_Commands;
		internal readonly Items m_Bars;
		internal readonly Bar m_MenuBar;
		internal readonly WindowTable m_Windows;
		internal readonly IdeWindow m_CommandWindow;
		internal readonly IdeWindow m_SolutionExplorer;
		internal readonly StatusLine m_Status;
		internal readonly SolutionFile m_Solution;
		internal readonly Items m_AddIns;
		internal readonly AddInEntry m_AddIn;
		internal string m_PageName;
		internal string m_PageAssembly;
		internal string m_PageClass;
		internal Node m_Selected;
		internal IdeWindow m_ActiveWindow;
		/// <summary>The main window's view of the model; called with whatever changed, from any thread.</summary>
		internal Action<object> m_View;
		private readonly StringBuilder m_Output = new StringBuilder();

		public Ide(string addInFile, bool commandLine) : base(typeof(DTE2))
		{
			m_CommandLine = commandLine;
			m_Commands = new CommandTable(this);
			m_Bars = new Items(typeof(Microsoft.VisualStudio.CommandBars.CommandBars), this);
			m_MenuBar = AddBar("MenuBar", null, null);
			AddBar("File", "&File", m_MenuBar);
			AddBar("Other Windows", "Oth&er Windows", AddBar("View", "&View", m_MenuBar));
			AddBar("Project", "&Project", m_MenuBar);
			AddBar("Tools", "&Tools", m_MenuBar);
			m_Windows = new WindowTable(this);
			m_CommandWindow = new IdeWindow(this, CommandWindowKind, "Command Window", new CommandOutput(this));
			m_SolutionExplorer = new IdeWindow(this, SolutionExplorerKind, "Solution Explorer", new Hierarchy(this));
			m_Windows.m_List.Add(m_CommandWindow);
			m_Windows.m_List.Add(m_SolutionExplorer);
			m_ActiveWindow = m_SolutionExplorer;
			m_Status = new StatusLine(this);
			m_Solution = new SolutionFile(this);
			m_AddIns = new Items(typeof(AddIns), this);
			if (addInFile != null && File.Exists(addInFile))
				m_AddIn = ReadAddIn(addInFile);
		}

		private Bar AddBar(string name, string caption, Bar parent)
		{
			Bar bar = new Bar(name);
			m_Bars.m_List.Add(bar);
			if (parent != null)
				parent.m_Controls.m_List.Add(new BarPopup(caption, bar));
			return bar;
		}

		/// <summary>Reads the add-in registration: the connect class and the Tools &gt; Options page.</summary>
		private AddInEntry ReadAddIn(string file)
		{
			XmlDocument document = new XmlDocument();
			document.Load(file);
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			AddInEntry entry = new AddInEntry();
			entry.m_Class = Text(document, "//*[local-name()='Addin']/*[local-name()='FullClassName']");
			entry.m_Assembly = Path.Combine(dir, Text(document, "//*[local-name()='Addin']/*[local-name()='Assembly']"));
			entry.m_Name = Text(document, "//*[local-name()='Addin']/*[local-name()='FriendlyName']") ?? entry.m_Class;
			m_AddIns.m_List.Add(entry);
			XmlElement page = (XmlElement)document.SelectSingleNode("//*[local-name()='ToolsOptionsPage']/*[local-name()='Category']/*[local-name()='SubCategory']");
			if (page != null)
			{
				m_PageName = ((XmlElement)page.ParentNode).GetAttribute("Name") + " > " + page.GetAttribute("Name");
				m_PageAssembly = Path.Combine(dir, Text(page, "*[local-name()='Assembly']"));
				m_PageClass = Text(page, "*[local-name()='FullClassName']");
			}
			return entry;
		}

		private static string Text(XmlNode node, string xpath)
		{
			XmlNode found = node.SelectSingleNode(xpath);
			return found == null ? null : found.InnerText.Trim().Replace('\\', Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// Only these two places are searched, and only one .AddIn file is read, whereas Visual
		/// Studio scans every add-in folder listed in its options and can load several add-ins.
		/// </summary>
		public static string FindAddInFile()
		{
			string beside = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AddInFileName);
			return File.Exists(beside) ? beside : Path.Combine(Environment.CurrentDirectory, AddInFileName);
		}

		#region DTE members the add-in calls

		public object AddIns
		{
			get { return m_AddIns; }
		}

		public object Commands
		{
			get { return m_Commands; }
		}

		public object CommandBars
		{
			get { return m_Bars; }
		}

		public object StatusBar
		{
			get { return m_Status; }
		}

		public object Windows
		{
			get { return m_Windows; }
		}

		public object Solution
		{
			get { return m_Solution; }
		}

		public object SelectedItems
		{
			get { return new Selection(this); }
		}

		public object ActiveWindow
		{
			get { return m_ActiveWindow; }
		}

		public object Documents
		{
			get { return new Items(typeof(Documents), this); }
		}

		/// <summary>Help.F1Help prints its keyword (there is no help viewer); anything else runs as a command.</summary>
		public void ExecuteCommand(string commandName, string commandArgs)
		{
			// An unknown or disabled command only writes a message to the command window here, and
			// the call returns normally, whereas Visual Studio's ExecuteCommand throws for such a
			// command.
			if (commandName == "Help.F1Help")
				Write("Help.F1Help: " + commandArgs + "\r\n");
			else
				Run(commandName + " " + commandArgs);
		}

		#endregion

		/// <summary>Loads the add-in and calls its OnConnection; false (and a message) when it can't.</summary>
		public bool Connect(ext_ConnectMode mode)
		{
			if (m_AddIn == null)
			{
				Write(AddInFileName + " was not found beside DevEnv.exe nor in the current folder.\r\n");
				return false;
			}
			try
			{
				m_AddIn.m_Connect = Assembly.LoadFrom(m_AddIn.m_Assembly).CreateInstance(m_AddIn.m_Class);
				Array custom = new object[0];
				((IDTExtensibility2)m_AddIn.m_Connect).OnConnection(Proxy.Wrap(this), mode, Proxy.Wrap(m_AddIn), ref custom);
				return true;
			}
			catch (Exception e)
			{
				m_AddIn.m_Connect = null;
				Write("The add-in " + m_AddIn.m_Class + " failed to load: " + e + "\r\n");
				return false;
			}
		}

		public void Disconnect()
		{
			IDTExtensibility2 connect = m_AddIn == null ? null : m_AddIn.m_Connect as IDTExtensibility2;
			if (connect == null)
				return;
			Array custom = new object[0];
			connect.OnBeginShutdown(ref custom);
			connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
			m_AddIn.m_Connect = null;
		}

		/// <summary>Runs a command-window line "&lt;full command name&gt; &lt;arguments&gt;".</summary>
		public bool Run(string line)
		{
			line = line.Trim();
			int split = line.IndexOf(' ');
			string name = split < 0 ? line : line.Substring(0, split);
			NamedCommand command = m_Commands.Find(name);
			if (command == null)
			{
				Write("Command \"" + name + "\" is not valid.\r\n");
				return false;
			}
			return Exec(command, split < 0 ? "" : line.Substring(split + 1).Trim());
		}

		/// <summary>Asks the command's add-in for its state, then runs it if enabled.</summary>
		internal bool Exec(NamedCommand command, object argument)
		{
			if ((QueryStatus(command) & vsCommandStatus.vsCommandStatusEnabled) == 0)
			{
				Write("Command \"" + command.m_Name + "\" is not available.\r\n");
				return false;
			}
			object result = null;
			bool handled = false;
			((IDTCommandTarget)command.m_AddIn.m_Connect).Exec(command.m_Name, vsCommandExecOption.vsCommandExecOptionDoDefault,
				ref argument, ref result, ref handled);
			return true;
		}

		internal vsCommandStatus QueryStatus(NamedCommand command)
		{
			IDTCommandTarget target = command.m_AddIn.m_Connect as IDTCommandTarget;
			vsCommandStatus status = (vsCommandStatus)command.m_Status;
			object text = null;
			if (target == null)
				return vsCommandStatus.vsCommandStatusUnsupported;
			target.QueryStatus(command.m_Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
			return status;
		}

		/// <summary>Command window output; at the command line it goes to stdout.</summary>
		internal void Write(string text)
		{
			lock (m_Output)
				m_Output.Append(text);
			if (m_CommandLine)
				Console.Out.Write(text);
			else
				Changed(text);
		}

		/// <summary>All the command window has shown.</summary>
		public string OutputText
		{
			get { lock (m_Output) return m_Output.ToString(); }
		}

		internal void Changed(object what)
		{
			Action<object> view = m_View;
			if (view != null)
				view(what);
		}

		[STAThread]
		public static int Main(string[] args)
		{
			string solution = null;
			string command = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (string.Equals(args[i], "/command", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
					command = args[++i];
				else
					solution = args[i];
			}
			Ide ide = new Ide(FindAddInFile(), command != null);
			if (solution != null)
			{
				if (File.Exists(solution))
					ide.m_Solution.Open(solution);
				else
					Console.Error.WriteLine(solution + " wasn't found.");
			}
			if (command != null)
			{
				bool ran = ide.Connect(ext_ConnectMode.ext_cm_CommandLine) && ide.Run(command);
				ide.Disconnect();
				Console.Out.Flush();
				return ran ? 0 : 1;
			}
			Application.EnableVisualStyles();
			Application.Run(new MainForm(ide));
			return 0;
		}
	}
}
