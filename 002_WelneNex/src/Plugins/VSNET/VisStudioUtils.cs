using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using EnvDTE;
using WelneNex.Utils;
using Microsoft.VisualStudio.VCProjectEngine;

namespace WelneNex.Plugins.VSNET {
	public class VisStudioUtils {
		/// <summary>
		/// Kind GUIDs compared against EnvDTE Project.Kind and ProjectItem.Kind strings.
		/// </summary>
		public const string SolutionItemsKind = "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}";
		public const string MiscItemsKind = "{66A2671D-8FB5-11D2-AA7E-00C04F688DDE}";
		public const string WebProjects2005Kind = "{E24C65DC-7377-472b-9ABA-BC803B73C61A}";
		public const string EnterpriseTemplateProjectKind = "{7D353B21-6E36-11D2-B35A-0000F81F0C06}";
		public const string EnterpriseTemplateProjectItemKind = "{EA6618E8-6E24-4528-94BE-6889FE16485C}";
        public const string CPP_ProjectKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";	// VisualStudio 2003 and 2005
		public const string VB_ProjectKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
		public const string CSharp_ProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";

		private VisStudioUtils() {
		}
		/// <summary>
		/// returns the GUID of the project specified.
		/// or if not found returns empty GUID
		/// http://support.microsoft.com/default.aspx?scid=kb;en-us;831311
		/// </summary>
		public static Guid GetProjectGuid (Project project) {
			string fullPath = project.FileName;
			Guid projectGuid = Guid.Empty;
			using(StreamReader reader = new StreamReader(fullPath)) {
				try {
					XmlTextReader xmlReader = new XmlTextReader(reader);

					string extension = fullPath.ToLower();
					string GuidString = null;
					if(extension.EndsWith(".csproj")) {
						// For .csproj and .vbproj the GUID is read from the element after the
						// root; for .vcproj it is on the root.
						xmlReader.MoveToContent();
						xmlReader.Read();
						xmlReader.MoveToContent();
						GuidString = xmlReader.GetAttribute("ProjectGuid");
					}
					else if(extension.EndsWith(".vcproj")) {
						xmlReader.MoveToContent();
						GuidString = xmlReader.GetAttribute("ProjectGUID");
					}
					else if(extension.EndsWith(".vbproj")) {
						xmlReader.MoveToContent();
						xmlReader.Read();
						xmlReader.MoveToContent();
						GuidString = xmlReader.GetAttribute("ProjectGuid");
					}
					xmlReader.Close();
					reader.Close();
					if(GuidString != null) {
						// A malformed GUID string throws here and is caught below, giving
						// Guid.Empty.
						projectGuid = new Guid(GuidString);
					}
				}
				catch(Exception e) {
					BFConnect.Logger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
				}
			}
			return projectGuid;
		}

		/// <summary>
		/// Gets the selected project in Visual Studio.
		/// </summary>
		public static Project GetSelectedProject(_DTE ide, bool solutionExplorer) {
			SelectedItem selectedItem = GetSelectedItem(ide);

			if(selectedItem == null) {
				return null;
			}
			if(selectedItem.Project != null) {
				return selectedItem.Project;
			}
			if(selectedItem.ProjectItem != null) {
				return selectedItem.ProjectItem.ContainingProject;
			}
			// This selecteditem.project thing doesn't work in Solution Explorer,
			// so we have to iterate the selected items.
			if(solutionExplorer == false) {
				return null;
			}
			if(selectedItem.Name.Equals("References") == false) {
				return null;
			}
			Window window = ide.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer);
			// The hierarchy walk is only valid while Solution Explorer is active; otherwise it may
			// report another window's selection.
			if(ide.ActiveWindow.Equals(window) == false) {
				return null;
			}
			UIHierarchy uiHierarchy = (UIHierarchy)window.Object;
			Array uiHierarchyItemsArray = (Array)uiHierarchy.SelectedItems;
			foreach(UIHierarchyItem uiHierarchyItem in uiHierarchyItemsArray) {
				if(uiHierarchyItem.Name.Equals("References") == false) {
					continue;
				}
				// The References node belongs to its project, so its parent in the hierarchy holds
				// the Project.
				UIHierarchyItem uiHierarchyItemParent = (UIHierarchyItem)uiHierarchyItem.Collection.Parent;
				if(uiHierarchyItemParent.Object is Project) {
					Project project = (Project)uiHierarchyItemParent.Object;
					return project;
				}
			}
			return null;
		}

		/// <summary>
		///  Returns the projects that "project" depends on in the solution build.
		/// </summary>
		public static Project[] GetProjectDependencies(Project project) {
			IEnumerator enumerator = ((_Solution)(((_DTE)project.DTE).Solution)).SolutionBuild.BuildDependencies.GetEnumerator();
			while(enumerator.MoveNext()) {
				BuildDependency currentDependency = (BuildDependency)enumerator.Current;
				// Reference comparison of the COM wrappers; it relies on DTE returning the same
				// wrapper for a project.
				if(currentDependency.Project == project) {
					Object requiredProjectsObject = currentDependency.RequiredProjects;
					if(requiredProjectsObject == null || requiredProjectsObject is Array == false) {
						return new Project[0];
					}
					Array requiredProjectsArray = (Array)requiredProjectsObject;
					Project[] projectDependencies = new Project[requiredProjectsArray.Length];
					for(int i = 0; i < requiredProjectsArray.Length; ++i) {
						if(requiredProjectsArray.GetValue(i) is Project == false) {
							return new Project[0];
						}
						projectDependencies[i] = requiredProjectsArray.GetValue(i) as Project;
					}
					return projectDependencies;
				}
			}
			return new Project[0];
		}

		/// <summary>
		///  Returns a string representation of the project and all its children
		/// </summary>
		public static string[] GetProjectItemStrings(Project projectToAnalyze) {
			ArrayList itemStringList = new ArrayList();
			ArrayList projectList = new ArrayList();

			string defaultRootDirectory = Path.GetDirectoryName(projectToAnalyze.FullName);
			Queue projectQueue = new Queue();
			projectQueue.Enqueue(projectToAnalyze);
			while(projectQueue.Count != 0) {
				Project currentProject = projectQueue.Dequeue() as Project;
				projectList.Add(currentProject);
				string projectString = RelativePath.GetRelativePath(currentProject.FullName, defaultRootDirectory);
				itemStringList.Add(projectString);

				Queue projectItemQueue = new Queue();

				foreach(ProjectItem projectItem in currentProject.ProjectItems) {
					projectItemQueue.Enqueue(projectItem);
				}
				while(projectItemQueue.Count != 0) {
					ProjectItem currentProjectItem = projectItemQueue.Dequeue() as ProjectItem;

					foreach(ProjectItem childProjectItem in currentProjectItem.ProjectItems) {
						projectItemQueue.Enqueue(childProjectItem);
					}
					// Only items whose first file name exists on disk are listed, so folders and
					// virtual nodes are skipped.
					string rawProjectPathString = currentProjectItem.get_FileNames(0 /* index of 1 seems to be original file */);
					if(File.Exists(rawProjectPathString)) {
						string relativePathString = RelativePath.GetRelativePath(rawProjectPathString, defaultRootDirectory);
						itemStringList.Add(relativePathString);
					}
				}
				Project[] dependencyArray = VisStudioUtils.GetProjectDependencies(currentProject);
				foreach(Project dependencyProject in dependencyArray) {
					// projectList holds only dequeued projects, so a dependency shared by two
					// queued projects can be enqueued and listed twice.
					if(projectList.Contains(dependencyProject) == false) {
						projectQueue.Enqueue(dependencyProject);
					}
				}
			}
			itemStringList.Sort();
			string[] returnArray = new string[itemStringList.Count];
			for(int i = 0; i < itemStringList.Count; ++i) {
				returnArray[i] = (string)itemStringList[i];
			}
			return returnArray;
		}

		/// Returns the Solution Explorer window as a UIHierarchyItem.
		private UIHierarchyItem GetActiveUIHierarchyProjectItem(EnvDTE._DTE applicationObject) {
			UIHierarchyItem UIHI = (UIHierarchyItem)(applicationObject.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer));
			return UIHI;
		}

		/// <summary>
		///  Crawls down the UIHierarchy to get the selected item.  This is tightly tied to
		///  the  Solution Explorer window so the Solution Explorer will
		///  need to be the active window when using this.
		/// </summary>
		public void GetUIHierarchyItem(UIHierarchyItem UIHitem, ref EnvDTE.vsCommandStatus statusOption) {
			// If there are no UIHierarchyItems in the Items collection 
			// then return.  This is the "end" condition for the recursion 
			if(UIHitem.UIHierarchyItems.Count == 0)
				return;
			// If this item is selected and matches, mark the command unsupported.
			if(UIHitem.IsSelected == true) {
				if(UIHitem.Name == "something bad") {
					statusOption = EnvDTE.vsCommandStatus.vsCommandStatusUnsupported;
				}
			}
			// For each of the UIHierarchyItems in this collection of UIHierarchyItems
			// recursively call this function until the full hierarchy has been traversed.

			foreach(UIHierarchyItem subUIHitem in UIHitem.UIHierarchyItems) {
				GetUIHierarchyItem(subUIHitem, ref statusOption);
			}
		}

		/// <summary>
		/// Returns to active UIHierarchyProject Item or null if none is found.
		/// </summary>
		public static UIHierarchyItem GetActiveUIHierarchyProjectItemHelper(UIHierarchyItem UIHitem) {
			if(UIHitem.IsSelected == true) {
				return UIHitem;
			}
			if(UIHitem.UIHierarchyItems.Count == 0) {
				return null;
			}
			foreach(UIHierarchyItem subUIHitem in UIHitem.UIHierarchyItems) {
				UIHierarchyItem resultUIHitem = GetActiveUIHierarchyProjectItemHelper(subUIHitem);
				if(resultUIHitem != null) {
					return UIHitem;
				}
			}
			return null;
		}
	
		public static SelectedItem GetSelectedItem(_DTE ide) {
			// SelectedItems is 1-based, so item 1 is the first selection.
			if(ide.SelectedItems.Count < 1) {
				return null;
			}
			SelectedItem selectedItem = ide.SelectedItems.Item(1);
			return selectedItem;
		}
	}
}
