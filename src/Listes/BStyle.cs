/*
 * A set of appearance settings for cells, kept as a component; the list drawing reads only
 * ForeColor, when a cell's Apparence selects this style, and an empty ForeColor keeps the stripe
 * color.
 */
using System.ComponentModel;
using System.Drawing;

namespace Listes
{
    /// <summary>
    /// A style of cells, given to a cell by its Apparence.
    /// </summary>
    public class BStyle : Component
    {
        public bool EcritureStyleDefaut { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public System.Windows.Forms.AnchorStyles Bordure { get; set; }
        public Color CadreColor { get; set; }
        public Font Font { get; set; }
        public string IconPackImg { get; set; }
        public int IconSize { get; set; }
        public Color SelectBackColor { get; set; }
        public Font SelectFont { get; set; }
        public Color SelectForeColor { get; set; }
    }
}
