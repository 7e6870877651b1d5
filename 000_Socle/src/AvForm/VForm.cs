using System.Windows.Forms;

namespace AvForm
{
    /// <summary>
    /// The base window of the program.
    /// </summary>
    public class VForm : Form
    {
        /// <summary>
        /// Shows the window as a dialog of its owner and returns how it was closed.
        /// </summary>
        public DialogResult ShowOwned(Form Owner)
        {
            return ShowDialog(Owner);
        }
    }
}
