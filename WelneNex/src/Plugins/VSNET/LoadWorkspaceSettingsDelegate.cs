/*
 * Declares a delegate type for methods that take no arguments and return nothing.
 */
using System.Windows.Forms;

using EnvDTE;
using EnvDTE80;

namespace WelneNex.Plugins.VSNET
{
    public delegate void LoadWorkspaceSettingsDelegate();
}
