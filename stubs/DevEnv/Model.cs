// Stand-in for the Visual Studio IDE (devenv.exe), the host that loads the WelneNex add-in.
// This file holds the plain classes behind the automation proxies: commands, command bars, windows,
// the status bar, the selection, and the solution model read from a .sln and its project files.
// Each has only the members the add-in calls (see shared/reference/host-surface.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.VCProjectEngine;

namespace DevEnv
{
	/// <summary>A list served as any automation collection: Count, Item(1-based index or name), foreach.</summary>
	public class Items : Plain
	{
		internal readonly ArrayList m_List = new ArrayList();
		private readonly object m_Parent;

		public Items(Type serves, object parent) : base(serves)
		{
			m_Parent = parent;
		}

		public int Count
		{
			get { return m_List.Count; }
		}

		public object Parent
		{
			get { return m_Parent; }
		}

		public object Item(object index)
		{
			if (index is int || index is short)
				return m_List[Convert.ToInt32(index) - 1];
			foreach (Plain item in m_List)
				if (string.Equals(item.Key, index as string, StringComparison.OrdinalIgnoreCase))
					return item;
			throw new ArgumentException("The parameter is incorrect: " + index);
		}

		public IEnumerator GetEnumerator()
		{
			return ((ArrayList)m_List.Clone()).GetEnumerator();
		}
	}

	/// <summary>An add-in as the host knows it from its .AddIn registration file.</summary>
	public class AddInEntry : Plain
	{
		internal string m_Name;
		internal string m_Assembly;
		internal string m_Class;
		internal object m_Connect;

		public AddInEntry() : base(typeof(AddIn))
		{
		}

		public string Name
		{
			get { return m_Name; }
		}

		public string ProgID
		{
			get { return m_Class; }
		}

		internal override string Key
		{
			get { return m_Name; }
		}
	}

	/// <summary>The command table: named commands by full name "ProgID.Name".</summary>
	public class CommandTable : Items
	{
		private readonly Ide m_Ide;

		public CommandTable(Ide ide) : base(typeof(Commands), ide)
		{
			m_Ide = ide;
		}

		/// <summary>
		/// Only the name, button text and status are kept here, and the tooltip, msoButton, bitmap
		/// and context GUIDs are ignored; Visual Studio uses them for the command's tooltip, its
		/// button picture and the UI contexts it is available in.
		/// </summary>
		public object AddNamedCommand(AddInEntry addIn, string name, string buttonText, string tooltip, bool msoButton,
			int bitmap, ref object[] contextGuids, int status)
		{
			string fullName = addIn.m_Class + "." + name;
			if (Find(fullName) != null)
				throw new ArgumentException("A command named '" + fullName + "' already exists.");
			NamedCommand command = new NamedCommand(m_Ide, addIn, fullName, buttonText, status);
			m_List.Add(command);
			return command;
		}

		internal NamedCommand Find(string fullName)
		{
			foreach (NamedCommand command in m_List)
				if (string.Equals(command.m_Name, fullName, StringComparison.OrdinalIgnoreCase))
					return command;
			return null;
		}
	}

	public class NamedCommand : Plain
	{
		private readonly Ide m_Ide;
		internal readonly AddInEntry m_AddIn;
		internal readonly string m_Name;
		internal readonly string m_ButtonText;
		internal readonly int m_Status;

		public NamedCommand(Ide ide, AddInEntry addIn, string name, string buttonText, int status) : base(typeof(Command))
		{
			m_Ide = ide;
			m_AddIn = addIn;
			m_Name = name;
			m_ButtonText = buttonText;
			m_Status = status;
		}

		public string Name
		{
			get { return m_Name; }
		}

		internal override string Key
		{
			get { return m_Name; }
		}

		/// <summary>Removes the command and every menu control it has.</summary>
		public void Delete()
		{
			m_Ide.m_Commands.m_List.Remove(this);
			foreach (Bar bar in m_Ide.m_Bars.m_List)
				for (int i = bar.m_Controls.m_List.Count - 1; i >= 0; i--)
					if (((BarControl)bar.m_Controls.m_List[i]).m_Command == this)
						bar.m_Controls.m_List.RemoveAt(i);
			m_Ide.Changed(m_Ide.m_Bars);
		}

		public object AddControl(Bar owner, int position)
		{
			BarControl control = new BarControl(typeof(CommandBarControl), m_ButtonText, this);
			owner.m_Controls.m_List.Insert(Math.Max(0, Math.Min(position - 1, owner.m_Controls.Count)), control);
			m_Ide.Changed(m_Ide.m_Bars);
			return control;
		}
	}

	/// <summary>A command bar: a menu of the menu bar, or the menu bar itself.</summary>
	public class Bar : Plain
	{
		internal readonly string m_Name;
		internal readonly Items m_Controls;

		public Bar(string name) : base(typeof(CommandBar))
		{
			m_Name = name;
			m_Controls = new Items(typeof(CommandBarControls), this);
		}

		public string Name
		{
			get { return m_Name; }
		}

		public object Controls
		{
			get { return m_Controls; }
		}

		internal override string Key
		{
			get { return m_Name; }
		}
	}

	public class BarControl : Plain
	{
		internal readonly string m_Caption;
		internal readonly NamedCommand m_Command;
		internal bool m_BeginGroup;

		public BarControl(Type serves, string caption, NamedCommand command) : base(serves)
		{
			m_Caption = caption;
			m_Command = command;
		}

		public string Caption
		{
			get { return m_Caption; }
		}

		public bool BeginGroup
		{
			get { return m_BeginGroup; }
			set { m_BeginGroup = value; }
		}

		internal override string Key
		{
			get { return m_Caption; }
		}
	}

	/// <summary>A submenu: a control that opens its own command bar.</summary>
	public class BarPopup : BarControl
	{
		internal readonly Bar m_Bar;

		public BarPopup(string caption, Bar bar) : base(typeof(CommandBarPopup), caption, null)
		{
			m_Bar = bar;
		}

		public object CommandBar
		{
			get { return m_Bar; }
		}

		public object Controls
		{
			get { return m_Bar.m_Controls; }
		}
	}

	public class StatusLine : Plain
	{
		private readonly Ide m_Ide;
		internal string m_Text = "";
		internal bool m_Animating;

		public StatusLine(Ide ide) : base(typeof(EnvDTE.StatusBar))
		{
			m_Ide = ide;
		}

		public string Text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; m_Ide.Changed(this); }
		}

		/// <summary>
		/// The animation argument is ignored and only an on/off flag is kept, unlike Visual Studio,
		/// which shows the chosen animation in the status bar.
		/// </summary>
		public void Animate(bool on, object animation)
		{
			m_Animating = on;
			m_Ide.Changed(this);
		}

		public void Clear()
		{
			Text = "";
		}
	}

	/// <summary>The windows: the command window, Solution Explorer, and the tool windows add-ins create.</summary>
	public class WindowTable : Items
	{
		private readonly Ide m_Ide;

		public WindowTable(Ide ide) : base(typeof(Windows2), ide)
		{
			m_Ide = ide;
		}

		/// <summary>Creates the user control className from assemblyPath and hosts it in a new tool window.</summary>
		public object CreateToolWindow2(AddInEntry addIn, string assemblyPath, string className, string caption,
			string guidPosition, ref object control)
		{
			try
			{
				control = Assembly.LoadFrom(assemblyPath).CreateInstance(className);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			if (!(control is Control))
				throw new ArgumentException(className + " is no control in " + assemblyPath);
			IdeWindow window = new IdeWindow(m_Ide, guidPosition, caption, control);
			m_List.Add(window);
			return window;
		}
	}

	public class IdeWindow : Plain
	{
		private readonly Ide m_Ide;
		internal readonly string m_Kind;
		internal readonly object m_Object;
		internal string m_Caption;
		internal bool m_Visible;

		public IdeWindow(Ide ide, string kind, string caption, object content) : base(typeof(Window))
		{
			m_Ide = ide;
			m_Kind = kind;
			m_Caption = caption;
			m_Object = content;
		}

		public bool Visible
		{
			get { return m_Visible; }
			set { m_Visible = value; m_Ide.Changed(this); }
		}

		public string Caption
		{
			get { return m_Caption; }
			set { m_Caption = value; m_Ide.Changed(this); }
		}

		/// <summary>A tool window's own control, or the command window / UIHierarchy object.</summary>
		public object Object
		{
			get { return m_Object; }
		}

		/// <summary>
		/// saveChanges is ignored in this stub; Visual Studio uses it to decide whether changes in
		/// the window are saved, prompted for or discarded.
		/// </summary>
		public void Close(vsSaveChanges saveChanges)
		{
			m_Visible = false;
			m_Ide.m_Windows.m_List.Remove(this);
			m_Ide.Changed(this);
		}

		/// <summary>
		/// The picture is dropped here; Visual Studio shows it on the tool window's tab.
		/// </summary>
		public void SetTabPicture(object picture)
		{
		}

		internal override string Key
		{
			get { return m_Kind; }
		}
	}

	public class CommandOutput : Plain
	{
		private readonly Ide m_Ide;

		public CommandOutput(Ide ide) : base(typeof(CommandWindow))
		{
			m_Ide = ide;
		}

		public void OutputString(string text)
		{
			m_Ide.Write(text);
		}
	}

	/// <summary>What is selected in the solution view (at most one node).</summary>
	public class Selection : Plain
	{
		private readonly Ide m_Ide;

		public Selection(Ide ide) : base(typeof(SelectedItems))
		{
			m_Ide = ide;
		}

		public int Count
		{
			get { return m_Ide.m_Selected == null ? 0 : 1; }
		}

		public object Item(object index)
		{
			if (m_Ide.m_Selected == null || Convert.ToInt32(index) != 1)
				throw new ArgumentException("The parameter is incorrect: " + index);
			return new Picked(m_Ide.m_Selected);
		}
	}

	public class Picked : Plain
	{
		private readonly Node m_Node;

		public Picked(Node node) : base(typeof(SelectedItem))
		{
			m_Node = node;
		}

		public object Project
		{
			get { return m_Node as ProjectFile; }
		}

		public object ProjectItem
		{
			get { return m_Node as FileItem; }
		}

		public string Name
		{
			get { return m_Node.m_Name; }
		}
	}

	/// <summary>Solution Explorer's tree as UIHierarchy: its selected node with its parent chain.</summary>
	public class Hierarchy : Plain
	{
		private readonly Ide m_Ide;

		public Hierarchy(Ide ide) : base(typeof(UIHierarchy))
		{
			m_Ide = ide;
		}

		public object SelectedItems
		{
			get { return m_Ide.m_Selected == null ? new object[0] : new object[] { new HierarchyItem(m_Ide.m_Selected) }; }
		}
	}

	public class HierarchyItem : Plain
	{
		private readonly Node m_Node;

		public HierarchyItem(Node node) : base(typeof(UIHierarchyItem))
		{
			m_Node = node;
		}

		public string Name
		{
			get { return m_Node.m_Name; }
		}

		/// <summary>The project, item or solution the node shows; nothing for a References folder.</summary>
		public object Object
		{
			get { return m_Node.m_Serves == null ? null : m_Node; }
		}

		/// <summary>
		/// The collection given here holds no items and only its Parent is set; in Visual Studio a
		/// UIHierarchyItem's Collection holds the item together with its siblings.
		/// </summary>
		public object Collection
		{
			get { return new Items(typeof(UIHierarchyItems), m_Node.m_Parent == null ? null : new HierarchyItem(m_Node.m_Parent)); }
		}
	}

	/// <summary>A node of the solution view.</summary>
	public class Node : Plain
	{
		internal string m_Name;
		internal Node m_Parent;

		public Node(Type serves, string name, Node parent) : base(serves)
		{
			m_Name = name;
			m_Parent = parent;
		}

		internal override string Key
		{
			get { return m_Name; }
		}
	}

	public class SolutionFile : Node
	{
		private const string SolutionFolderKind = "{2150E333-8FDC-42A3-9474-1A3956D46DE8}";
		private readonly Ide m_Ide;
		internal string m_FileName = "";
		internal readonly Items m_Projects;

		public SolutionFile(Ide ide) : base(typeof(Solution), "", null)
		{
			m_Ide = ide;
			m_Projects = new Items(typeof(Projects), this);
		}

		public string FileName
		{
			get { return m_FileName; }
		}

		public string FullName
		{
			get { return m_FileName; }
		}

		public object Projects
		{
			get { return m_Projects; }
		}

		/// <summary>
		/// Always true in this stub; in Visual Studio Saved is false while the solution has unsaved
		/// changes.
		/// </summary>
		public bool Saved
		{
			get { return true; }
		}

		public object SolutionBuild
		{
			get { return new BuildPlan(this); }
		}

		public void SaveAs(string fileName)
		{
			if (Path.GetFullPath(fileName) != m_FileName)
				File.Copy(m_FileName, fileName, true);
		}

		/// <summary>
		/// Reads the solution's projects (solution folders are left out, their projects listed at
		/// the top) with their ProjectDependencies, then each project file.
		/// </summary>
		public void Open(string fileName)
		{
			string full = Path.GetFullPath(fileName);
			string dir = Path.GetDirectoryName(full);
			Dictionary<string, ProjectFile> byGuid = new Dictionary<string, ProjectFile>();
			Dictionary<ProjectFile, List<string>> dependencies = new Dictionary<ProjectFile, List<string>>();
			m_Projects.m_List.Clear();
			ProjectFile current = null;
			bool inDependencies = false;
			foreach (string raw in File.ReadAllLines(full))
			{
				string line = raw.Trim();
				Match project = Regex.Match(line, "^Project\\(\"(\\{[^}]*\\})\"\\)\\s*=\\s*\"([^\"]*)\"\\s*,\\s*\"([^\"]*)\"\\s*,\\s*\"(\\{[^}]*\\})\"");
				Match guid = Regex.Match(line, "^(\\{[^}]*\\})\\s*=");
				if (project.Success)
				{
					current = null;
					string kind = project.Groups[1].Value.ToUpperInvariant();
					if (kind == SolutionFolderKind)
						continue;
					string relative = project.Groups[3].Value;
					current = new ProjectFile(m_Ide, this, project.Groups[2].Value, kind, relative,
						Path.GetFullPath(Path.Combine(dir, relative.Replace('\\', Path.DirectorySeparatorChar))));
					m_Projects.m_List.Add(current);
					byGuid[project.Groups[4].Value.ToUpperInvariant()] = current;
					dependencies[current] = new List<string>();
				}
				else if (line.StartsWith("ProjectSection(ProjectDependencies)"))
					inDependencies = true;
				else if (line == "EndProjectSection" || line == "EndProject")
					inDependencies = false;
				else if (inDependencies && current != null && guid.Success)
					dependencies[current].Add(guid.Groups[1].Value.ToUpperInvariant());
			}
			m_FileName = full;
			m_Name = Path.GetFileNameWithoutExtension(full);
			foreach (ProjectFile p in m_Projects.m_List)
			{
				p.Load();
				foreach (string g in dependencies[p])
					if (byGuid.ContainsKey(g) && !p.m_Required.Contains(byGuid[g]))
						p.m_Required.Add(byGuid[g]);
				foreach (string path in p.m_ReferencedFiles)
					foreach (ProjectFile other in m_Projects.m_List)
						if (string.Equals(other.m_FileName, path, StringComparison.OrdinalIgnoreCase) && !p.m_Required.Contains(other))
							p.m_Required.Add(other);
			}
			m_Ide.m_Selected = null;
			m_Ide.Changed(this);
		}
	}

	public class ProjectFile : Node
	{
		public const string CppKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
		private static readonly string[] s_ItemTypes = { "Compile", "None", "Content", "EmbeddedResource" };
		private readonly Ide m_Ide;
		internal readonly string m_Kind;
		internal readonly string m_UniqueName;
		internal readonly string m_FileName;
		internal readonly Items m_Items;
		internal readonly List<ProjectFile> m_Required = new List<ProjectFile>();
		internal readonly List<string> m_ReferencedFiles = new List<string>();
		internal readonly List<string> m_References = new List<string>();
		private readonly VcProject m_VcProject = new VcProject();

		public ProjectFile(Ide ide, SolutionFile solution, string name, string kind, string uniqueName, string fileName)
			: base(typeof(Project), name, solution)
		{
			m_Ide = ide;
			m_Kind = kind;
			m_UniqueName = uniqueName;
			m_FileName = fileName;
			m_Items = new Items(typeof(ProjectItems), this);
		}

		public string Name
		{
			get { return m_Name; }
		}

		public string FileName
		{
			get { return m_FileName; }
		}

		public string FullName
		{
			get { return m_FileName; }
		}

		public string UniqueName
		{
			get { return m_UniqueName; }
		}

		public string Kind
		{
			get { return m_Kind; }
		}

		/// <summary>
		/// Always true here, unlike Visual Studio, where a project with unsaved changes reports
		/// false.
		/// </summary>
		public bool Saved
		{
			get { return true; }
		}

		/// <summary>
		/// Writes nothing in this stub; Visual Studio's Project.Save saves the project file, under
		/// fileName when one is given.
		/// </summary>
		public void Save(string fileName)
		{
		}

		/// <summary>
		/// A project that is not C++ gives null here, whereas Visual Studio gives the language's
		/// own project object, such as a VSProject for C# and Visual Basic projects.
		/// </summary>
		public object Object
		{
			get { return m_Kind == CppKind ? m_VcProject : null; }
		}

		public object ProjectItems
		{
			get { return m_Items; }
		}

		public object DTE
		{
			get { return m_Ide; }
		}

		/// <summary>Reads the project file's items, nested by folder, and its project and assembly references.</summary>
		internal void Load()
		{
			if (!File.Exists(m_FileName))
				return;
			string dir = Path.GetDirectoryName(m_FileName);
			XmlDocument document = new XmlDocument();
			document.Load(m_FileName);
			foreach (XmlElement element in document.GetElementsByTagName("*"))
			{
				string include = element.GetAttribute("Include").Replace('\\', Path.DirectorySeparatorChar);
				if (include.Length == 0)
					continue;
				if (element.LocalName == "ProjectReference")
					m_ReferencedFiles.Add(Path.GetFullPath(Path.Combine(dir, include)));
				else if (element.LocalName == "Reference")
					m_References.Add(include.Split(',')[0]);
				else if (Array.IndexOf(s_ItemTypes, element.LocalName) >= 0)
					AddItem(dir, include);
			}
		}

		private void AddItem(string dir, string include)
		{
			string[] parts = include.Split(Path.DirectorySeparatorChar);
			Node parent = this;
			Items items = m_Items;
			string path = dir;
			for (int i = 0; i < parts.Length; i++)
			{
				path = Path.Combine(path, parts[i]);
				FileItem item = null;
				foreach (FileItem existing in items.m_List)
					if (existing.m_Name == parts[i])
						item = existing;
				if (item == null)
				{
					bool folder = i < parts.Length - 1;
					item = new FileItem(this, parent, parts[i], folder ? path + Path.DirectorySeparatorChar : path);
					items.m_List.Add(item);
				}
				parent = item;
				items = item.m_Items;
			}
		}
	}

	public class FileItem : Node
	{
		private readonly ProjectFile m_Project;
		internal readonly string m_Path;
		internal readonly Items m_Items;

		public FileItem(ProjectFile project, Node parent, string name, string path) : base(typeof(ProjectItem), name, parent)
		{
			m_Project = project;
			m_Path = path;
			m_Items = new Items(typeof(ProjectItems), this);
		}

		public string Name
		{
			get { return m_Name; }
		}

		/// <summary>
		/// The index is ignored and the one stored path comes back; in Visual Studio the index
		/// chooses among the item's file names.
		/// </summary>
		public string FileNames(short index)
		{
			return m_Path;
		}

		public object ProjectItems
		{
			get { return m_Items; }
		}

		public object ContainingProject
		{
			get { return m_Project; }
		}
	}

	/// <summary>The solution's build order: each project with the projects it requires.</summary>
	public class BuildPlan : Plain
	{
		private readonly SolutionFile m_Solution;

		public BuildPlan(SolutionFile solution) : base(typeof(SolutionBuild))
		{
			m_Solution = solution;
		}

		public object BuildDependencies
		{
			get
			{
				Items dependencies = new Items(typeof(BuildDependencies), this);
				foreach (ProjectFile project in m_Solution.m_Projects.m_List)
					dependencies.m_List.Add(new Dependency(project));
				return dependencies;
			}
		}
	}

	public class Dependency : Plain
	{
		private readonly ProjectFile m_Project;

		public Dependency(ProjectFile project) : base(typeof(BuildDependency))
		{
			m_Project = project;
		}

		public object Project
		{
			get { return m_Project; }
		}

		public object RequiredProjects
		{
			get { return m_Project.m_Required.ToArray(); }
		}
	}

	/// <summary>A C++ project's own object; nothing is edited here, so it is never dirty.</summary>
	public class VcProject : Plain
	{
		public VcProject() : base(typeof(VCProject))
		{
		}

		public bool IsDirty
		{
			get { return false; }
		}

		/// <summary>
		/// Saves nothing in this stub; VCProject.Save in Visual Studio writes the project file to
		/// disk.
		/// </summary>
		public void Save()
		{
		}
	}
}
