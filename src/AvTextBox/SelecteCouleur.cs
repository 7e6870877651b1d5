/*
 * Builds a modal colour chooser: a scrolling grid of swatches, one per named non-system colour,
 * with a preview and the translated name of the current colour below. A click previews a swatch
 * through ColorSelect. A double click picks it and closes with OK, and the OK and Cancel buttons
 * close with their own results. Callers read ColorSelect after the dialog returns.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LoadResources;
using VegaControl;
using VegaControl.Templates;

namespace AvTextBox
{
    /// <summary>
    /// The program's colour chooser: the named colours, the one picked shown with its name.
    /// </summary>
    public class SelecteCouleur : AvForm.VForm
    {
        private readonly FlowLayoutPanel vCouleurs = new FlowLayoutPanel();
        private readonly VPanel vApercu = new VPanel();
        private readonly VLabel vNom = new VLabel();
        private readonly VButtonTemplate vOk = new VButtonTemplate();
        private readonly VButtonTemplate vAnnuler = new VButtonTemplate();
        private Color _ColorSelect;

        public SelecteCouleur()
        {
            Text = LoadPack.Translate("Sélection d'une couleur");
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(400, 300);
            vCouleurs.SetBounds(8, 8, 384, 220);
            vCouleurs.AutoScroll = true;
            // System colours and Transparent are skipped, which leaves the fixed named colours.
            foreach (KnownColor k in Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>().Where(k => !Color.FromKnownColor(k).IsSystemColor && k != KnownColor.Transparent))
            {
                VPanel p = new VPanel { Size = new Size(20, 20), Margin = new Padding(1), BackColor = Color.FromKnownColor(k), BorderStyle = BorderStyle.FixedSingle };
                vToolTip.SetToolTip(p, ConvertLangueCouleur(k.ToString()));
                p.Click += delegate { ColorSelect = p.BackColor; };
                // Setting DialogResult before Close makes the caller see OK.
                p.DoubleClick += delegate { ColorSelect = p.BackColor; DialogResult = DialogResult.OK; Close(); };
                vCouleurs.Controls.Add(p);
            }
            vApercu.SetBounds(8, 236, 40, 23);
            vApercu.BorderStyle = BorderStyle.FixedSingle;
            vNom.SetBounds(54, 236, 140, 23);
            vNom.TextAlign = ContentAlignment.MiddleLeft;
            vOk.ButtonTemplate = VButtonTemplateType.Ok;
            vOk.Location = new Point(206, 266);
            // A button carrying a DialogResult closes the modal window with that result, with no
            // click handler needed.
            vOk.DialogResult = DialogResult.OK;
            vAnnuler.ButtonTemplate = VButtonTemplateType.Annuler;
            vAnnuler.Location = new Point(302, 266);
            vAnnuler.DialogResult = DialogResult.Cancel;
            AcceptButton = vOk;
            CancelButton = vAnnuler;
            Controls.AddRange(new Control[] { vCouleurs, vApercu, vNom, vOk, vAnnuler });
        }

        /// <summary>
        /// The name of a known colour in the language of the program.
        /// </summary>
        public static string ConvertLangueCouleur(string NomCouleur)
        {
            return LoadPack.Translate(NomCouleur);
        }

        /// <summary>
        /// The colour shown, then picked.
        /// </summary>
        public Color ColorSelect
        {
            get { return _ColorSelect; }
            set
            {
                _ColorSelect = value;
                vApercu.BackColor = value;
                // Only a colour built from a known colour gets a name. A swatch's colour shows its
                // name, but Color.FromArgb(255, 0, 0) gives "" even though it has the same value
                // as Red.
                vNom.Text = value.IsKnownColor ? ConvertLangueCouleur(value.ToKnownColor().ToString()) : "";
            }
        }
    }
}
