using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A tab page of the program's control library.
    /// </summary>
    public class VTabPage : TabPage
    {
    }
}
