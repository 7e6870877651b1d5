using System;
using System.Windows.Forms;

namespace AvForm
{
    /// <summary>
    /// The base window of the program.
    /// </summary>
    public class VForm : Form
    {
        /// <summary>
        /// The tooltips of the window's controls.
        /// </summary>
        protected VegaControl.VTooltip vToolTip = new VegaControl.VTooltip();

        /// <summary>
        /// Shows the window as a dialog of its owner and returns how it was closed.
        /// </summary>
        public DialogResult ShowOwned(Form Owner)
        {
            return ShowDialog(Owner);
        }

        /// <summary>
        /// Raised when the window is closed, its owner being given back the hand.
        /// </summary>
        public event EventHandler ApresParentReactive;

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (ApresParentReactive != null)
                ApresParentReactive(this, EventArgs.Empty);
        }

        /// <summary>
        /// Moves the focus to the next control of the window.
        /// </summary>
        public void ProcessTabKey()
        {
            ProcessTabKey(true);
        }
    }
}
