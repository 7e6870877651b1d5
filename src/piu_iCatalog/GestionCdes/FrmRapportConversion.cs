/*
 * A fixed-size modal dialog that asks for a customer's login and password. The OK and Cancel
 * buttons carry a DialogResult, so clicking either closes the form and ShowDialog returns that
 * value. The caller then reads CustomerNick and CustomerPassword, which return the text boxes'
 * current contents.
 */
using System.Drawing;
using System.Windows.Forms;
using AvForm;
using VegaControl;
using VegaControl.Templates;

namespace piu_iCatalog.GestionCdes
{
    /// <summary>
    /// Asks, before a conversion, the account of the customer on the other site program.
    /// </summary>
    public class FrmRapportConversion : VForm
    {
        public readonly VTextBox vTextBoxNick = new VTextBox { Location = new Point(150, 12), Width = 200 };
        /// <summary>
        /// The system password character hides what is typed; Text still returns the plain value.
        /// </summary>
        public readonly VTextBox vTextBoxPassword = new VTextBox { Location = new Point(150, 40), Width = 200, UseSystemPasswordChar = true };

        public string CustomerNick { get { return vTextBoxNick.Text; } }
        public string CustomerPassword { get { return vTextBoxPassword.Text; } }

        public FrmRapportConversion()
        {
            Text = "Compte du client";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(365, 105);
            // Setting DialogResult on a button closes the modal form with that result, with no
            // click handler needed.
            VButtonTemplate ok = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Ok, Location = new Point(165, 72), DialogResult = DialogResult.OK };
            VButtonTemplate annuler = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Annuler, Location = new Point(260, 72), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] {
                new VLabel { Text = "Identifiant du client", Location = new Point(10, 15), AutoSize = true }, vTextBoxNick,
                new VLabel { Text = "Mot de passe", Location = new Point(10, 43), AutoSize = true }, vTextBoxPassword, ok, annuler });
            // Enter triggers OK and Escape triggers Cancel.
            AcceptButton = ok;
            CancelButton = annuler;
        }
    }
}
