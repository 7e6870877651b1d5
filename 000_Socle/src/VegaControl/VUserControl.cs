using System;
using System.Windows.Forms;

namespace VegaControl
{
    /// <summary>
    /// A user control of the program's control library; DataChanged tells that the value it edits has changed.
    /// </summary>
    public class VUserControl : UserControl
    {
        public event EventHandler DataChanged;
    }
}
