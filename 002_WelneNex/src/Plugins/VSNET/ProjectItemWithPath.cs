using EnvDTE;

namespace WelneNex.Plugins.VSNET {
/// <summary>
/// Pairs a project item with a path string given by the caller; both are fixed at construction.
/// </summary>
public partial class ProjectItemWithPath {
	}
}
