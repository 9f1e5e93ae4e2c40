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
	public partial class VisStudioUtils {
		/// <summary>
		/// Kind GUIDs compared against EnvDTE Project.Kind and ProjectItem.Kind strings.
		/// </summary>
		public const string SolutionItemsKind = "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}";





		/// Returns the Solution Explorer window as a UIHierarchyItem.
		private UIHierarchyItem GetActiveUIHierarchyProjectItem(EnvDTE._DTE applicationObject) {
			UIHierarchyItem UIHI = ((UIHierarchy)applicationObject.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer).Object).UIHierarchyItems.Item(1);
			return UIHI;
		}

		/// <summary>
		///  Crawls down the UIHierarchy to get the selected item.  This is tightly tied to
		///  the  Solution Explorer window so the Solution Explorer will
		///  need to be the active window when using this.
		/// </summary>
		public void GetUIHierarchyItem(UIHierarchyItem UIHitem, ref EnvDTE.vsCommandStatus statusOption) {
			// If this item is selected and matches, mark the command unsupported.
			if(UIHitem.IsSelected == true) {
				if(UIHitem.Name == "something bad") {
					statusOption = EnvDTE.vsCommandStatus.vsCommandStatusUnsupported;
				}
			}
			// If there are no UIHierarchyItems in the Items collection 
			// then return.  This is the "end" condition for the recursion 
			if(UIHitem.UIHierarchyItems.Count == 0)
				return;
			// For each of the UIHierarchyItems in this collection of UIHierarchyItems
			// recursively call this function until the full hierarchy has been traversed.

			foreach(UIHierarchyItem subUIHitem in UIHitem.UIHierarchyItems) {
				GetUIHierarchyItem(subUIHitem, ref statusOption);
			}
		}

	
	}
}
