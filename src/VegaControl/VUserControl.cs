using System;
using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// The base of the program's compound controls; DataChanged tells that the value they hold changed.
    /// </summary>
    public class VUserControl : UserControl
    {
        public event EventHandler DataChanged;

        protected void OnDataChanged()
        {
            if (DataChanged != null)
                DataChanged(this, EventArgs.Empty);
        }
    }
}
