/*
 * Shows the debits of the current sales day, highest debit number first, and lets the user pick
 * one. The chosen sale id is left in No_LigVte and DialogResult is set to OK. The constructor lays
 * out the list and buttons, then fills the list from one SQL query grouped per sale line. Valider
 * and double-click both go through Choisir, which closes the form only when a row is selected.
 * Fermer closes without setting No_LigVte.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AvForm;
using evroBex;
using LienSGBDM;
using Listes;
using VegaControl.Templates;

namespace Ventes.GestionVente
{
    /// <summary>
    /// Liste des débits de la journée (seulement ceux en attente si EnAttente) : le débit choisi est No_LigVte
    /// </summary>
    public class ListeDebitAttenteNF525 : VForm
    {
        private readonly BListView _Liste = new BListView();
        private readonly VButtonTemplate vOk = new VButtonTemplate();
        private readonly VButtonTemplate vAnnule = new VButtonTemplate();

        /// <summary>
        /// La vente choisie (null si aucune)
        /// </summary>
        public string No_LigVte;

        public ListeDebitAttenteNF525(MetierJourneeVente MetierJourneeVente, bool EnAttente)
        {
            Text = "Débits de la journée";
            ClientSize = new Size(420, 320);
            StartPosition = FormStartPosition.CenterParent;
            _Liste.Location = new Point(8, 8);
            _Liste.Size = new Size(404, 270);
            _Liste.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _Liste.Columns.AddRange(new BColumnHeader[] {
                new BColumnHeader { Text = "Débit", Width = 120 },
                new BColumnHeader { Text = "Articles", Width = 80 },
                new BColumnHeader { Text = "Total TTC", Width = 100 } });
            vOk.ButtonTemplate = VButtonTemplateType.Valider;
            vOk.Location = new Point(226, 288);
            vOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            vAnnule.ButtonTemplate = VButtonTemplateType.Fermer;
            vAnnule.Location = new Point(322, 288);
            vAnnule.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { _Liste, vOk, vAnnule });
            AcceptButton = vOk;
            CancelButton = vAnnule;
            vOk.Click += delegate { Choisir(); };
            _Liste.DoubleClick += delegate { Choisir(); };
            vAnnule.Click += delegate { Close(); };

            // The LEFT JOIN keeps debits that have no detail row, so count gives 0 and coalesce
            // turns their null sum into 0. When EnAttente is false, NOT @p1 is true and every
            // debit of the day is listed. When it is true, only rows whose flag is not 0 are
            // listed.
            foreach (Dictionary<string, object> d in RequeteSQL.Lire("SELECT l.no_ligvte, l.n_debit, count(d.no_detvte) AS nb, coalesce(sum(d.pvtttc_reel), 0) AS total " +
                "FROM ligvte AS l LEFT JOIN detvte AS d USING(no_ligvte) WHERE l.no_entvte = @p0 AND (NOT @p1 OR l.flag <> 0) " +
                "GROUP BY l.no_ligvte, l.n_debit ORDER BY l.n_debit DESC", MetierJourneeVente.GetEntVteNoEntVte(), EnAttente))
            {
                // Four cells for three column headers: the fourth carries no_ligvte and has no
                // column of its own.
                BListViewItem l = new BListViewItem(4);
                l.data[0].donnee = d["n_debit"];
                l.data[1].donnee = d["nb"];
                // The total is stored as text with two decimals, e.g. 12.5 becomes "12.50".
                l.data[2].donnee = string.Format("{0:0.00}", d["total"]);
                l.data[3].donnee = d["no_ligvte"];
                _Liste.Items.Add(l);
            }
            _Liste.Rafraichir();
            // Preselects the first row, the highest debit number, so Valider works at once. An
            // empty list leaves nothing selected, and Choisir then does nothing.
            if (_Liste.Items.Count > 0)
                _Liste.SelectedIndex = 0;
        }

        private void Choisir()
        {
            // Without a valid selection the form stays open and No_LigVte keeps its previous
            // value.
            if (!_Liste.SelectValide())
                return;
            No_LigVte = _Liste.ChampDeReference.ToString();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
