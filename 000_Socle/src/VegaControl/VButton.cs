using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A button of the program's control library.
    /// </summary>
    public class VButton : Button
    {
    }
}
