using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A radio button of the program's control library.
    /// </summary>
    public class VRadioButton : RadioButton
    {
    }
}
