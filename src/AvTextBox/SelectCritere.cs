/*
 * Lists a model's criteria, one line each, and records which line the user picks. Select, a double
 * click or Enter store the selected index and close the window. Cancel or Escape close it leaving
 * -1.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LoadResources;
using TemplateObjet.API;
using VegaControl.Templates;
using norteRo.Metier.Mouvement;

namespace AvTextBox
{
    /// <summary>
    /// The list of the criteria of a model; NoIndex is the one chosen (-1 when none is).
    /// </summary>
    public class SelectCritere : AvForm.VForm
    {
        private readonly ListBox vListe = new ListBox();
        private readonly VButtonTemplate vSelect = new VButtonTemplate();
        private readonly VButtonTemplate vAnnuler = new VButtonTemplate();
        private int _NoIndex = -1;

        public SelectCritere(MetierModele Modele)
        {
            Text = LoadPack.Translate("Sélection d'un critère");
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(360, 280);
            vListe.SetBounds(8, 8, 344, 230);
            // Levels that are null or blank are dropped and the rest are styled and joined, so
            // levels "A", "", null, "B" give the styled "A" and "B" separated by " | ". Lines keep
            // the order of GetCritMods, so a line's index is the criterion's index.
            foreach (MetierModele.CritMod c in Modele.GetCritMods())
                vListe.Items.Add(string.Join(" | ", new[] { c.Niveau1, c.Niveau2, c.Niveau3, c.Niveau4 }
                    .Where(n => n != null && n.Trim() != "").Select(FormatString.Style)));
            // A double click goes through the Select button, so it stores the index the same way.
            vListe.DoubleClick += delegate { vSelect.PerformClick(); };
            vSelect.ButtonTemplate = VButtonTemplateType.Selectionner;
            vSelect.Location = new Point(166, 248);
            // With no line selected, SelectedIndex is -1, so NoIndex still reads -1.
            vSelect.Click += delegate { _NoIndex = vListe.SelectedIndex; Close(); };
            vAnnuler.ButtonTemplate = VButtonTemplateType.Annuler;
            vAnnuler.Location = new Point(262, 248);
            vAnnuler.Click += delegate { Close(); };
            AcceptButton = vSelect;
            CancelButton = vAnnuler;
            Controls.AddRange(new Control[] { vListe, vSelect, vAnnuler });
        }

        /// <summary>
        /// The index of the chosen criterion among the model's criteria, -1 when none is chosen.
        /// </summary>
        public int NoIndex
        {
            get { return _NoIndex; }
        }
    }
}
