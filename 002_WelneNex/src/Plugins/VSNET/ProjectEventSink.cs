using EnvDTE;

namespace WelneNex.Plugins.VSNET
{
	/// <summary>
	/// Keeps the DTE object; the event methods are empty, so no project events are handled.
	/// </summary>
	public partial class ProjectEventSink
	{
	
		
		

	}
}
