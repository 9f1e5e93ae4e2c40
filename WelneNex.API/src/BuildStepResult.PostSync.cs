using System;

namespace WelneNex.API
{
	public sealed partial class BuildStepResult
	{
		/// <summary>
		/// Turns the raw columns loaded by Sync into the typed values the getters return.
		/// ManagementConsole.WelneNexObjectList also calls it after a list load.
		/// </summary>
		internal void PostSync()
		{
			if (m_Build == null || m_Build.DatabaseID != m_nBuildID)
			{
				m_Build = new Build(m_ManagementConsole, m_nBuildID);
			}
			m_StartTime = DateTime.FromFileTime(Build.ConvertUnixTimeToFileTime(m_nStartTime));
			m_Duration = TimeSpan.FromSeconds(m_nDuration);
			m_nResult = Build.StringToResult(m_sResult);
			m_nOnFailAction = Step.StringToOnFailAction(m_sOnFailAction);
			m_nThreadableProperty = Step.StringToThreadableProperty(m_sThreadableProperty);
			// bf_nchange is only loaded on Scheme37; without it nobody is notified.
			m_nNotifyChangers = m_sNotifyChangers == null ? Step.NotifyChangers.Neither : Step.StringToNotifyChangers(m_sNotifyChangers);
			m_Timeout = TimeSpan.FromSeconds(m_nTimeout);
			// A negative chain id asks the step to wait for the chained project.
			m_bProjectPassChainWait = m_nProjectIDPassChainAndWaitInfo < 0;
			m_bProjectFailChainWait = m_nProjectIDFailChainAndWaitInfo < 0;
			// A step read again drops the log lines cached from before, so they are read again too.
			m_BuildLogData = null;
		}
	}
}
