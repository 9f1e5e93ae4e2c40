using EnvDTE;

namespace WelneNex.Plugins.VSNET {
/// <summary>
/// Pairs a project item with a path string given by the caller; both are fixed at construction.
/// </summary>
public class ProjectItemWithPath {
		private string m_path;
		private ProjectItem m_projectItem;
		public ProjectItemWithPath(string path, ProjectItem projectItem) {
			m_projectItem = projectItem;
			m_path = path;
		}
		public string Path {
			get {
				return m_path;
			}
		}
		public ProjectItem ProjectItem {
			get {
				return m_projectItem;
			}
		}
	}
}
