// Stand-in for Util.Controls.FButton (a styled WPF button from the Util.Controls library): a plain Button.
using System.Windows.Controls;

namespace Util.Controls
{
    public class FButton : Button
    {
    }
}
