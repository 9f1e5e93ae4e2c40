/*
 * Keeps the IDE application object passed to its constructor, and its finalizer calls UnhookEvents
 * when the object is collected.
 */
using System.Resources;
using System.Windows.Forms;
using EnvDTE;

namespace WelneNex.Plugins.VSNET
{
	public partial class ProjectEventSink
	{
		EnvDTE._DTE m_applicationObject;
		
		public ProjectEventSink(EnvDTE._DTE applicationObject) 
		{
			m_applicationObject = applicationObject;
		}

		public void UnhookEvents()
		{
		}

		~ProjectEventSink()
		{
			UnhookEvents();
		}

		private void m_ProjectEventsCSharp_ItemAdded(EnvDTE.ProjectItem ProjectItem)
		{
		}
	}
}
