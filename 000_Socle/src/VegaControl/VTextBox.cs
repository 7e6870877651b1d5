using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A text box of the program's control library.
    /// </summary>
    public class VTextBox : TextBox
    {
    }
}
