using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A check box of the program's control library.
    /// </summary>
    public class VCheckBox : CheckBox
    {
        /// <summary>
        /// Name of the icon of the pack shown on the check box (the pack is not in the program: no image is shown).
        /// </summary>
        public string ImageFromIconPack { get; set; }
    }
}
