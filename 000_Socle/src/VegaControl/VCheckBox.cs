using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A check box of the program's control library.
    /// </summary>
    public class VCheckBox : CheckBox
    {
    }
}
