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
    }
}
