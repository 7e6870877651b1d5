/*
 * Modal dialog for printing a service ticket. The user enters message lines, an optional planned
 * date, a number of copies and a duplicata flag, and the caller reads them through the properties
 * after the dialog closes. The buttons only set DialogResult, so no input is checked when the
 * dialog closes. Init presets the number of copies from the service's parameters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AvForm;
using VegaControl.Templates;

namespace GestionVteBis.TicketService
{
    /// <summary>
    /// Impression d'un ticket de service : le message, la date prévue et le nombre de tickets
    /// </summary>
    public class ImpressionService : VForm
    {
        private readonly TextBox _Message = new TextBox { Multiline = true, Location = new Point(8, 8), Size = new Size(300, 80) };
        /// <summary>
        /// The checkbox starts unchecked, so there is no date unless the user ticks it.
        /// </summary>
        private readonly DateTimePicker _Date = new DateTimePicker { Location = new Point(8, 96), ShowCheckBox = true, Checked = false };
        /// <summary>
        /// Values run from 1 to NumericUpDown's default maximum of 100.
        /// </summary>
        private readonly NumericUpDown _Copies = new NumericUpDown { Location = new Point(8, 124), Minimum = 1, Value = 1 };
        private readonly CheckBox _Duplicata = new CheckBox { Location = new Point(140, 124), Text = "Duplicata" };

        public ImpressionService()
        {
            Text = "Ticket de service";
            ClientSize = new Size(316, 190);
            VButtonTemplate ok = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Valider, Location = new Point(120, 156), DialogResult = DialogResult.OK };
            VButtonTemplate annule = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Annuler, Location = new Point(216, 156), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { _Message, _Date, _Copies, _Duplicata, ok, annule });
            AcceptButton = ok;
            CancelButton = annule;
        }

        public void Init(MetierTicketService MetierTicketService)
        {
            // Values below 1 are raised to the minimum: a NombreDeCopy of 0 gives 1 copy, since
            // the control rejects values under Minimum.
            _Copies.Value = Math.Max(1, MetierTicketService.InfoService.NombreDeCopy);
        }

        public string[] Message { get { return _Message.Lines; } }
        /// <summary>
        /// Only the day is returned; the time part is dropped.
        /// </summary>
        public DateTime? DatePrevisionnel { get { return _Date.Checked ? _Date.Value.Date : (DateTime?)null; } }
        public int NombreDeCopy { get { return (int)_Copies.Value; } }

        public bool GetDuplicata()
        {
            return _Duplicata.Checked;
        }
    }
}
