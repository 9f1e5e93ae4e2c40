namespace WelneNex.Plugins.VSNET
{
    /// <summary>
    /// Per-project settings; both properties are plain fields with no validation, so null is stored
    /// as given.
    /// </summary>
    public class WelneNexProjectSettings
    {
        private WelneNex.API.Project m_Project;
        private string m_sToolTipText;

        public WelneNex.API.Project Project
        {
            get { return m_Project;  }
            set { m_Project = value; }
        }

        public string ToolTipText
        {
            get { return m_sToolTipText;  }
            set { m_sToolTipText = value; }
        }
    }
}
