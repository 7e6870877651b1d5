using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A separating line drawn as a gradient from ColorStart to ColorEnd (the other way with InverseColor).
    /// </summary>
    public class VSeparator : Control
    {
        public Color ColorStart { get; set; }
        public Color ColorEnd { get; set; }
        public bool InverseColor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Width <= 0 || Height <= 0)
                return;
            Color debut = InverseColor ? ColorEnd : ColorStart, fin = InverseColor ? ColorStart : ColorEnd;
            using (LinearGradientBrush b = new LinearGradientBrush(ClientRectangle, debut, fin, LinearGradientMode.Horizontal))
                e.Graphics.FillRectangle(b, ClientRectangle);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height / 2, Width, Height / 2);
        }
    }
}
