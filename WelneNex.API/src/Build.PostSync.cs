using System;

namespace WelneNex.API {
	public sealed partial class Build
	{
		/// <summary>
		/// Turns the raw column strings loaded by Sync into the enum, time and duration fields the
		/// getters return. ManagementConsole.WelneNexObjectList also calls it after a list load.
		/// </summary>
		internal void PostSync() {
			m_nState = StringToState(m_sState);
			m_nResult = StringToResult(m_sResult);
			m_nProcess = StringToProcess(m_sProcess);
			m_nCancellationState = StringToCancellationState(m_sCancellationState);
			m_StartTime = DateTime.FromFileTime(ConvertUnixTimeToFileTime(m_nStartTime));
			m_FiredTime = DateTime.FromFileTime(ConvertUnixTimeToFileTime(m_nFiredTime));
			m_Duration = TimeSpan.FromSeconds(m_nDuration);
		}
	}
}
