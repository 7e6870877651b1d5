/*
 * Shows a RecordSQLObject in a window with a bottom bar of buttons placed from the record's width.
 * The row is read only in OnLoad, through Ouvrir, whose answer becomes the title. Valider and
 * Supprimer close with DialogResult.OK only after their send returned; when _Envoyer throws, the
 * window stays open.
 */
using System;
using System.Windows.Forms;
using AvForm;
using VegaControl;
using VegaControl.Templates;

namespace TemplateRecord
{
    /// <summary>
    /// The window of a record screen: the record, and the buttons to save it, delete it (in update) or leave.
    /// </summary>
    public class RecordForm : VForm
    {
        public RecordSQLObject Record { get; private set; }
        private readonly string _Reference;
        public readonly VButtonTemplate vValider = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Valider };
        public readonly VButton vSupprimer = new VButton { Text = "Supprimer", Size = new System.Drawing.Size(90, 23) };
        public readonly VButtonTemplate vAnnuler = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Annuler };

        public RecordForm(RecordSQLObject Record, string Reference)
        {
            this.Record = Record;
            _Reference = Reference;
            // Example: a record 400 wide puts Annuler at x 305 and Valider at 210; both templates
            // are 90 wide, so they end 5 pixels apart and 5 from the right edge.
            VPanel boutons = new VPanel { Dock = DockStyle.Bottom, Height = 35, Width = Record.Width };
            vAnnuler.Anchor = vValider.Anchor = vSupprimer.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            vAnnuler.Location = new System.Drawing.Point(Record.Width - 95, 6);
            vValider.Location = new System.Drawing.Point(Record.Width - 190, 6);
            vSupprimer.Location = new System.Drawing.Point(5, 6);
            vSupprimer.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // Creation (null reference) has no row to delete, so the button is hidden.
            vSupprimer.Visible = Reference != null;
            boutons.Controls.AddRange(new Control[] { vValider, vAnnuler, vSupprimer });
            Record.Dock = DockStyle.Fill;
            ClientSize = new System.Drawing.Size(Record.Width, Record.Height + boutons.Height);
            // The record is added before the bar so that the bar docks to the bottom first and
            // Fill takes only the space left.
            Controls.Add(Record);
            Controls.Add(boutons);
            AcceptButton = vValider;
            CancelButton = vAnnuler;
            StartPosition = FormStartPosition.CenterParent;
            vValider.Click += delegate
            {
                // False means CheckData refused the data, and the window stays open for a
                // correction.
                if (Record.Enregistrer())
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };
            vSupprimer.Click += delegate
            {
                Record.Supprimer();
                DialogResult = DialogResult.OK;
                Close();
            };
            vAnnuler.Click += delegate { Close(); };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = Record.Ouvrir(_Reference);
        }
    }
}
