using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A numeric field of the program's control library.
    /// </summary>
    public class VNumericUpDown : NumericUpDown
    {
    }
}
