using System;
using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A number box; DataChanged tells that its value changed.
    /// </summary>
    public class VNumericUpDown : NumericUpDown
    {
        public event EventHandler DataChanged;

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            if (DataChanged != null)
                DataChanged(this, e);
        }
    }
}
