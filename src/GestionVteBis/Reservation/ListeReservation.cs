/*
 * Dialog listing customer orders of three types that still have quantities to deliver. Choosing
 * one sets the public fields to the order's type, id, member and remaining amount, then closes
 * with OK. The query runs once, in the constructor. Rows are kept in _Cdes, and each list item
 * carries its row index, which Choisir reads back to find the row. Cancel closes with the fields
 * left at their defaults.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AvForm;
using evroBex;
using LienSGBDM;
using Listes;
using piu_iCatalog.GestionCdes;
using VegaControl.Templates;

namespace GestionVteBis.Reservation
{
    /// <summary>
    /// Les réservations et commandes client à reprendre en caisse (celles qui ont des lignes à livrer) : la commande
    /// choisie donne son type, son numéro, son client et le montant restant
    /// </summary>
    public class ListeReservation : VForm
    {
        private readonly BListView _Liste = new BListView();
        /// <summary>
        /// Rows stay in query order, because the indexes stored in the list items point into this
        /// list.
        /// </summary>
        private readonly List<Dictionary<string, object>> _Cdes;

        public TypeCdeClient TypeCommande;
        public string No_Si_EntCdeCli = "";
        public string No_MembreRet = "";
        public decimal MontantTotal;

        public ListeReservation(MetierDebit MetierDebit)
        {
            Text = "Réservations et commandes client";
            ClientSize = new Size(420, 300);
            StartPosition = FormStartPosition.CenterParent;
            _Liste.SetBounds(8, 8, 404, 250);
            _Liste.Columns.AddRange(new BColumnHeader[] { new BColumnHeader { Text = "Commande", Width = 100 }, new BColumnHeader { Text = "Type", Width = 120 },
                new BColumnHeader { Text = "Reste TTC", Width = 100 } });
            VButtonTemplate ok = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Valider, Location = new Point(226, 268) };
            VButtonTemplate annule = new VButtonTemplate { ButtonTemplate = VButtonTemplateType.Annuler, Location = new Point(322, 268), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { _Liste, ok, annule });
            AcceptButton = ok;
            CancelButton = annule;
            ok.Click += delegate { Choisir(); };
            _Liste.DoubleClick += delegate { Choisir(); };

            // reste is the sum of (qte - qte_livree) * pvuttc over the lines. For example, lines
            // (3 ordered, 1 delivered, 10.00) and (2, 2, 5.00) give 20.00. HAVING tests the summed
            // quantity left, not each line.
            _Cdes = RequeteSQL.Lire("SELECT e.no_entcdecli, e.type, e.no_membre, sum((d.qte - d.qte_livree) * d.pvuttc) AS reste FROM entcdecli AS e " +
                "JOIN detcdecli AS d USING(no_entcdecli) WHERE e.type IN (@p0, @p1, @p2) GROUP BY e.no_entcdecli HAVING sum(d.qte - d.qte_livree) > 0 " +
                "ORDER BY e.no_entcdecli", (int)TypeCdeClient.OrderCustomer, (int)TypeCdeClient.DeliveryNote, (int)TypeCdeClient.IndeterminedCde);
            for (int i = 0; i < _Cdes.Count; i++)
            {
                // Four cells but only three columns. The fourth cell holds the row index in _Cdes,
                // and Choisir casts the selected item's ChampDeReference to int to index _Cdes.
                BListViewItem l = new BListViewItem(4);
                l.data[0].donnee = _Cdes[i]["no_entcdecli"];
                l.data[1].donnee = (TypeCdeClient)(int)_Cdes[i]["type"];
                // Two decimals: 20 shows as "20.00", with the culture's separator.
                l.data[2].donnee = string.Format("{0:0.00}", _Cdes[i]["reste"]);
                l.data[3].donnee = i;
                _Liste.Items.Add(l);
            }
            _Liste.Rafraichir();
            // With no rows, nothing is selected and Valider does nothing.
            if (_Cdes.Count > 0)
                _Liste.SelectedIndex = 0;
        }

        private void Choisir()
        {
            // Without a valid selection the dialog simply stays open.
            if (!_Liste.SelectValide())
                return;
            Dictionary<string, object> c = _Cdes[(int)_Liste.ChampDeReference];
            TypeCommande = (TypeCdeClient)(int)c["type"];
            No_Si_EntCdeCli = c["no_entcdecli"].ToString();
            // A null member becomes "", so callers test for an empty string.
            No_MembreRet = c["no_membre"] == null ? "" : c["no_membre"].ToString();
            MontantTotal = (decimal)c["reste"];
            // The OK button has no DialogResult of its own, so OK comes only from here, after a
            // valid choice.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
