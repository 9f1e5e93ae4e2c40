namespace WelneNex.Plugins.VSNET {
/// <summary>
/// Anchor type for the string resources loaded by Settings.
/// </summary>
internal partial class words {
}
} //namespace
