using EnvDTE;

namespace WelneNex.Plugins.VSNET
{
	/// <summary>
	/// Keeps the DTE object; the event methods are empty, so no project events are handled.
	/// </summary>
	public class ProjectEventSink
	{
		private _DTE m_applicationObject;
	
		public ProjectEventSink( _DTE applicationObject )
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

		void m_ProjectEventsCSharp_ItemAdded( ProjectItem ProjectItem )
		{
		}
	}
}
