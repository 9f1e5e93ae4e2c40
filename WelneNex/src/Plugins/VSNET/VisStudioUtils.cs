/*
 * Reads facts about projects and the current selection through the Visual Studio automation model
 * (EnvDTE). GetSelectedItem supplies the first selection, which GetSelectedProject maps to a
 * project; when that fails, it walks the Solution Explorer tree to find a selected References
 * folder. GetProjectItemStrings walks a project and, through GetProjectDependencies, every project
 * it depends on transitively, collecting sorted paths relative to the starting project's folder.
 * GetProjectGuid reads the GUID from the project file on disk rather than from the object model.
 * VisStudioUtils members are static and share no state, and ProjectItemWithPath simply pairs a
 * path with a project item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Diagnostics;

using EnvDTE;
using EnvDTE80;

namespace WelneNex.Plugins.VSNET
{
	public partial class VisStudioUtils
	{
		/// <summary>
		/// Kind identifiers kept as braced GUID strings exactly as written; some use lowercase hex,
		/// so any string comparison against them depends on case.
		/// </summary>
		public const string MiscItemsKind = "{66A2671D-8FB5-11D2-AA7E-00C04F688DDE}";
		public const string WebProjects2005Kind = "{E24C65DC-7377-472b-9ABA-BC803B73C61A}";
		public const string EnterpriseTemplateProjectKind = "{7D353B21-6E36-11D2-B35A-0000F81F0C06}";
		public const string EnterpriseTemplateProjectItemKind = "{EA6618E8-6E24-4528-94BE-6889FE16485C}";
		public const string CPP_ProjectKind = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
		public const string VB_ProjectKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
		public const string CSharp_ProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";


		/// <summary>
		/// Private so the class cannot be created from outside; every member shown is static.
		/// </summary>
		private VisStudioUtils()
		{			
		}

		/// <summary>
		/// Reads the GUID straight from the project file on disk. Returns Guid.Empty for extensions
		/// other than .csproj, .vcproj and .vbproj, when the GUID is absent, or when reading
		/// or parsing throws.
		/// </summary>
		public static System.Guid GetProjectGuid( EnvDTE.Project project )
		{
			String projectFileName = project.FileName;

			System.Guid guid = System.Guid.Empty;

			try 
			{
				// A missing or unreadable file throws here, and the catch below turns that into a
				// Guid.Empty result.
				using (StreamReader sr = new StreamReader(projectFileName))
				{
					XmlTextReader reader = new XmlTextReader(sr);
					// Stops the reader from fetching DTDs or entities that the project file refers
					// to while it parses.
					reader.XmlResolver = null;
					// Lowercased once so the extension checks below ignore case, e.g. "App.CSPROJ"
					// still takes the .csproj branch.
					string projLower = projectFileName.ToLower();

					string guidString = null;
					if (projLower.EndsWith(".csproj"))
					{
                        // MoveToContent lands on the root element, and the Read plus the second
                        // MoveToContent step onto its first child element, where the older format
                        // keeps the ProjectGuid attribute.
                        reader.MoveToContent();
						reader.Read(); //Bug section says we need this extra read to get past VisualStudioProject element
                        reader.MoveToContent();
						guidString = reader.GetAttribute("ProjectGuid", null);
					}
                    else if (projLower.EndsWith(".vcproj"))
                    {
                        // Here the GUID sits as an attribute on the root element itself, so no
                        // extra read is needed.
                        reader.MoveToContent();
                        guidString = reader.GetAttribute("ProjectGUID", null);
                    }
                    else if (projLower.EndsWith(".vbproj"))
                    {
                        reader.MoveToContent();
                        reader.Read(); //Bug section says we need this extra read to get past VisualStudioProject element
                        reader.MoveToContent();
                        guidString = reader.GetAttribute("ProjectGuid", null);
                    }
					// MSBuild project files (VS2005 on) hold it as a ProjectGuid element instead
					if (guidString == null && (projLower.EndsWith(".csproj") || projLower.EndsWith(".vbproj")) && reader.ReadToFollowing("ProjectGuid"))
						guidString = reader.ReadElementContentAsString();

					reader.Close();
                    sr.Close();

					// The string is parsed only when found; a malformed value makes the Guid
					// constructor throw, which the catch also reduces to Guid.Empty.
					if (guidString != null)
					{
						guid = new System.Guid(guidString);
					}
				}
			}
			catch (Exception e)
			{
				// Every failure is logged at Error severity and swallowed, so callers must treat
				// Guid.Empty as "unknown" rather than expect an exception.
				BFConnect.Logger.WriteString( Utils.GenericLogger.LogSeverity.Error , "{0}\r\n{1}", e.Message, e.StackTrace );
			}

			return guid;
		}


        //------------------------------------------------------------------------------
        /// <summary>
        /// Returns a selected project. If called from Solution Explorer, focus must be 
        /// on a project's References folder
        /// </summary>
        /// <returns></returns>
        public static EnvDTE.Project GetSelectedProject( EnvDTE._DTE ide, bool solutionExplorer )
        {
            // The order of the checks matters: a project node comes first, then any item's
            // containing project, and only then the References fallback.
            SelectedItem selectedItem = GetSelectedItem( ide );
            if (selectedItem == null)
            {
                return null;
            }
            if (selectedItem.Project != null)
            {
                return selectedItem.Project;
            }
            if (selectedItem.ProjectItem != null)
            {
                return selectedItem.ProjectItem.ContainingProject;
            }

            if (!solutionExplorer)
            {
                return null;
            }

            // In SolutionExplorer, the References folder is not returned by 
            // SelectedItem so we have to look it up in the UIHierarchy.
            if (!selectedItem.Name.Equals("References"))
            {
                return null;
            }
            EnvDTE.Window wnd = ide.Windows.Item(EnvDTE.Constants.vsext_wk_SProjectWindow);
            // The tree lookup only makes sense when Solution Explorer is the active window;
            // otherwise its selection would not match the selected item.
            if (!ide.ActiveWindow.Equals(wnd))
            {
                return null;
            }
            EnvDTE.UIHierarchy hier = (EnvDTE.UIHierarchy)wnd.Object;
            Array selecteditems = (Array)hier.SelectedItems;
            foreach (UIHierarchyItem item in selecteditems)
            {
                if (item.Name.Equals("References"))
                {
                    // The References node's parent in the tree is the project node, whose Object
                    // is the Project itself.
                    EnvDTE.UIHierarchyItem parent = (UIHierarchyItem)item.Collection.Parent;
                    if (parent.Object is EnvDTE.Project)
                    {
                        return (EnvDTE.Project)parent.Object;
                    }
                }
            }
           
            return null;
        }

		public static EnvDTE.Project[] GetProjectDependencies( EnvDTE.Project project )
		{
			
			// Scans every build dependency entry of the solution for the one that belongs to this
			// project; when no entry matches, the result is an empty array.
			foreach (BuildDependency dependency in project.DTE.Solution.SolutionBuild.BuildDependencies)
			{
				if (dependency.Project == project )
				{
                    object requiredprojects = dependency.RequiredProjects;
                    if (requiredprojects != null && requiredprojects is Array)
                    {
                        Array arrayOfRequiredProjects = (Array)requiredprojects;
                        EnvDTE.Project[] projectArray = new EnvDTE.Project[arrayOfRequiredProjects.Length];
                        for (int i = 0; i < arrayOfRequiredProjects.Length; i++)
                        {
                            // All or nothing: if any required entry is not a Project, an empty
                            // array is returned instead of a partial list.
                            if ( !(arrayOfRequiredProjects.GetValue(i) is EnvDTE.Project) )
                                return new EnvDTE.Project[0];
                            projectArray[i] = arrayOfRequiredProjects.GetValue(i) as EnvDTE.Project;
                        }

                        return projectArray;
                    }

                    return new EnvDTE.Project[0];
				}
			}
			return new EnvDTE.Project[0];
		}


        public static string[] GetProjectItemStrings( EnvDTE.Project projectToAnalyze )
        {
            ArrayList projectItems = new ArrayList();
            // Guards against dependency cycles: if A requires B and B requires A, then A is
            // already visited when B lists it, so the walk ends after two projects.
            ArrayList visitedProjects = new ArrayList();

			// Every path, including those of dependent projects, is made relative to this first
			// project's directory.
			string projectDirName = Path.GetDirectoryName( projectToAnalyze.FullName );

            Queue pendingProjects = new Queue();
            pendingProjects.Enqueue( projectToAnalyze );

            while ( pendingProjects.Count != 0 )
            {
                //add project name to collection
                Project childProject = pendingProjects.Dequeue() as Project;

                // Marked visited when dequeued; a project already queued is not queued again.
                visitedProjects.Add(childProject);

                String projectFileName = WelneNex.Utils.RelativePath.GetRelativePath(childProject.FullName, projectDirName);
                projectItems.Add( projectFileName );

                // A breadth-first walk over the item tree, so files inside folders and nested
                // items are reached at any depth.
                Queue pendingItems = new Queue();

                foreach ( ProjectItem projectItem in childProject.ProjectItems )
                {
                    pendingItems.Enqueue( projectItem );
                }

                while ( pendingItems.Count != 0 )
                {
                    ProjectItem childProjectItem = pendingItems.Dequeue() as ProjectItem;

                    foreach ( ProjectItem nestedItem in childProjectItem.ProjectItems )
                    {
                        pendingItems.Enqueue( nestedItem );
                    }

                    string childProjectItemFileName = childProjectItem.get_FileNames(0);

                    // Only entries that exist as files on disk are kept, so folders and missing
                    // files drop out.
                    if ( System.IO.File.Exists( childProjectItemFileName ) )
                    {
						string relativeItemPath = WelneNex.Utils.RelativePath.GetRelativePath( childProjectItemFileName, projectDirName );
						projectItems.Add( relativeItemPath );
					}
				}

				Project[] children = GetProjectDependencies(childProject);
				foreach ( Project child in children)
				{
					if (!visitedProjects.Contains(child) && !pendingProjects.Contains(child))
						pendingProjects.Enqueue(child);
				}
			}

			// Items are not de-duplicated, so a file shared by two projects appears twice, side by
			// side after the sort.
			projectItems.Sort();

			string[] items = new string[projectItems.Count];
			for (int i=0; i < (projectItems.Count); i++)
				items[i] = (string)projectItems[i];

			return items;            
        }

        #region Code cut and pasted from .NET sample code



        public static EnvDTE.UIHierarchyItem GetActiveUIHierarchyProjectItemHelper(EnvDTE.UIHierarchyItem UIHitem)
        {
            // The recursion returns the node it was called on whenever that node or any of its
            // descendants is selected; a childless node that is not selected yields null.
            if (UIHitem.IsSelected)
                return UIHitem;    // not interested in what the item name is, if it is selected, it is good.

            if (UIHitem.UIHierarchyItems.Count == 0)
                return null;

            foreach (EnvDTE.UIHierarchyItem childItem in UIHitem.UIHierarchyItems)
            {
            	// Depth first; the search stops at the first child subtree that holds a selection.
            	EnvDTE.UIHierarchyItem selectedItem = GetActiveUIHierarchyProjectItemHelper(childItem);
                if (selectedItem != null)
                {
                    // propagates the fact that a child was selected back up the stack
                    return UIHitem;
                }
            }
            return null;
        }

        #endregion   /// HELPERS

        public static EnvDTE.SelectedItem GetSelectedItem(EnvDTE._DTE ide)
        {
            // SelectedItems is indexed from 1, so Item(1) below is the first selection; an empty
            // selection gives null.
            if (ide.SelectedItems.Count < 1)
                return null;

            SelectedItem selectedItem = ide.SelectedItems.Item(1);
            return selectedItem;
        }
    }    // class VisStudioUtils

    public partial class ProjectItemWithPath
    {
        private string m_path;
        private EnvDTE.ProjectItem m_projectItem;

        /// <summary>
        /// Both values are stored as given and exposed read-only, since nothing else assigns the
        /// fields.
        /// </summary>
        public ProjectItemWithPath(string path, EnvDTE.ProjectItem projectItem)
        {
            m_projectItem = projectItem;
            m_path = path;
        }

        public string Path
        {
            get
            {
                return m_path;
            }
        }

        public EnvDTE.ProjectItem ProjectItem
        {
            get
            {
                return m_projectItem;
            }
        }
    }

}
