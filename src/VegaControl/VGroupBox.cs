using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A group box of the program's control library.
    /// </summary>
    public class VGroupBox : GroupBox
    {
    }
}
