using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A tooltip of the program's control library.
    /// </summary>
    public class VTooltip : ToolTip
    {
    }
}
