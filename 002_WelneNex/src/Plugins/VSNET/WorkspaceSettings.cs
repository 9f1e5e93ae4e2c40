using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
}
