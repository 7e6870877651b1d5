using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A tab control of the program's control library.
    /// </summary>
    public class VTabControl : TabControl
    {
    }
}
