using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
    /// <summary>
    /// Signature for handlers that load workspace settings; takes and returns nothing.
    /// </summary>
    public delegate void LoadWorkspaceSettingsDelegate();
}
