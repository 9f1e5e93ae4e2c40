using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
	public partial class ManagementConsoleSettings
	{
		/// <summary>
		/// Connects the console as the Console Explorer does when it loads it, unless that has been
		/// done: reflection needs it where nothing else has, at the command line or with the Console
		/// Explorer not shown.
		/// </summary>
		internal void Connect()
		{
			if (InternalAPIAccess.IsConnected(m_ManagementConsole))
				return;

			InternalAPIAccess.SetConsoleClientString(m_ManagementConsole, "VSNetPlugin");
			m_ManagementConsole.Refresh();
		}
	}
}
