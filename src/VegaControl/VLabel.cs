using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A label of the program's control library.
    /// </summary>
    public class VLabel : Label
    {
    }
}
