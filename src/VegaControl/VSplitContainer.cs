using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A split container; Action tells whether the user may move the splitter.
    /// </summary>
    public class VSplitContainer : SplitContainer
    {
        public bool Action { get; set; }
    }
}
