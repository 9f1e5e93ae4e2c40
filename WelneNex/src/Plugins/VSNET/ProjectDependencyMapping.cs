/*
 * Pairs a project with its owning project and its tree node, plus a leaf list; the three
 * references are set once at construction, and only the list's contents can change later.
 */
using System.Collections;
using System.Windows.Forms;
using EnvDTE;

namespace WelneNex.Plugins.VSNET
{
	public class ProjectDependencyMapping
	{
		Project			m_Project;
		Project			m_OwningProject;
		TreeNode		m_ProjectNode;
		ArrayList		m_AssociatedLeaves;

		public Project Project
		{
			get
			{
				return m_Project;
			}
		}

		public TreeNode ProjectNode
		{
			get
			{
				return m_ProjectNode;
			}
		}

		public Project Owner
		{
			get
			{
				return m_OwningProject;
			}
		}

		public ArrayList AssociatedLeaves
		{
			get
			{
				return m_AssociatedLeaves;
			}
		}
		
		public ProjectDependencyMapping( Project project, Project owningProject, TreeNode projectNode )
		{
			m_Project = project;
			m_OwningProject = owningProject;
			m_ProjectNode = projectNode;
			// Starts empty; items are added through AssociatedLeaves.
			m_AssociatedLeaves = new ArrayList();
		}

	}

	internal partial class ProjectQueueItem
	{




	}
}
