using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A button of the program's control library.
    /// </summary>
    public class VButton : Button
    {
        /// <summary>
        /// Size of the icon of the pack, in pixels.
        /// </summary>
        public int IconSize { get; set; }

        /// <summary>
        /// Name of the icon of the pack shown on the button (the pack is not in the program: no image is shown).
        /// </summary>
        public string ImageFromIconPack { get; set; }

        public bool MultiLineLabel { get; set; }
    }
}
