/*
 * Builds a small dialog for choosing a deposit (Acompte) or a reservation, a percentage and a
 * client order code. The caller reads Acompte, P100 and GetEntCdeCliNo once the dialog has closed.
 * The constructor places every control at fixed coordinates and makes Valider and Annuler the
 * Accept and Cancel buttons, so Enter closes the form with OK and Escape closes it with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AvForm;
using LienSGBDM;
using RepGestionBase;
using VegaControl.Templates;

namespace Ventes.GestionVente
{
    /// <summary>
    /// Acompte ou réservation sur une commande client : le pourcentage du total réglé maintenant et la commande
    /// </summary>
    public class GenerationAcompteReservation : VForm
    {
        /// <summary>
        /// Both radio buttons sit in the same container, so checking one unchecks the other.
        /// Acompte starts checked, so the Acompte property stays true unless Réservation is picked.
        /// </summary>
        private readonly RadioButton _Acompte = new RadioButton { Text = "Acompte", Checked = true, Location = new Point(8, 8) };
        private readonly RadioButton _Reservation = new RadioButton { Text = "Réservation", Location = new Point(140, 8) };
        /// <summary>
        /// Ranges from 0 (the default Minimum) to 100 with two decimals, and starts at 100, the
        /// whole total.
        /// </summary>
        private readonly NumericUpDown _P100 = new NumericUpDown { Location = new Point(8, 40), Maximum = 100, Value = 100, DecimalPlaces = 2 };
        private readonly AvControl.ControlCode _NoCde = new AvControl.ControlCode { Location = new Point(140, 40), Width = 120 };

        public ContexteMetier Ctx = new ContexteFrontEnd(null);

        public GenerationAcompteReservation()
        {
            Text = "Acompte / réservation";
            ClientSize = new Size(300, 110);
            StartPosition = FormStartPosition.CenterParent;
            VButtonTemplate ok = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Valider, Location = new Point(104, 76), DialogResult = DialogResult.OK };
            VButtonTemplate annule = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Annuler, Location = new Point(200, 76), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { _Acompte, _Reservation, _P100, _NoCde, ok, annule });
            AcceptButton = ok;
            CancelButton = annule;
        }

        /// <summary>
        /// Acompte sur un total de vente
        /// </summary>
        public GenerationAcompteReservation(decimal Total)
            : this()
        {
            // Appends the total to the title with two decimals in the current culture, e.g. 123.4
            // gives "Acompte / réservation (123.40)".
            Text += string.Format(" ({0:0.00})", Total);
        }

        public bool Acompte
        {
            get { return _Acompte.Checked; }
        }

        public decimal P100
        {
            get { return _P100.Value; }
            // Setting a value outside 0..100 throws ArgumentOutOfRangeException.
            set { _P100.Value = value; }
        }

        /// <summary>
        /// La commande client de l'acompte
        /// </summary>
        public long GetEntCdeCliNo()
        {
            return _NoCde.Value;
        }
    }
}
