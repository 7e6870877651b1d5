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
        /// Moves the focus to the next control of the window.
        /// </summary>
        public void ProcessTabKey()
        {
            ProcessTabKey(true);
        }
    }
}
