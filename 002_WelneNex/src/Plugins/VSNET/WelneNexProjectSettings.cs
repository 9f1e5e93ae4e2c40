namespace WelneNex.Plugins.VSNET
{
    /// <summary>
    /// Per-project settings; both properties are plain fields with no validation, so null is stored
    /// as given.
    /// </summary>
    public partial class WelneNexProjectSettings
    {


    }
}
