using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A panel of the program's control library.
    /// </summary>
    public class VPanel : Panel
    {
    }
}
