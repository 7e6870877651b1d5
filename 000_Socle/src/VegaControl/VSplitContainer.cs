using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A split container of the program's control library.
    /// </summary>
    public class VSplitContainer : SplitContainer
    {
    }
}
