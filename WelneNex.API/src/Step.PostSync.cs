using System;

namespace WelneNex.API {
  public sealed partial class Step {
    /// <summary>
    /// Turns the raw columns loaded by Sync into the typed values the getters return.
    /// ManagementConsole.WelneNexObjectList also calls it after a list load.
    /// </summary>
    internal void PostSync() {
      m_Timeout = TimeSpan.FromSeconds(m_nTimeout);
      m_nOnFailAction = StringToOnFailAction(m_sOnFailAction);
      m_nThreadableProperty = StringToThreadableProperty(m_sThreadableProperty);
      // bf_nchange is only loaded on Scheme37; without it nobody is notified.
      m_nNotifyChangers = m_sNotifyChangers == null ? NotifyChangers.Neither : StringToNotifyChangers(m_sNotifyChangers);
      // A negative chain id asks the step to wait for the chained project.
      m_bProjectPassChainWait = m_nProjectIDPassChainAndWaitInfo < 0;
      m_bProjectFailChainWait = m_nProjectIDFailChainAndWaitInfo < 0;
    }
  }
}
