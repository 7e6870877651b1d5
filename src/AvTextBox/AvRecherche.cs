/*
 * Wraps a read-only text box and a "?" button into a query-driven chooser. The button or Enter
 * builds a query from Table, SqlChampDeReference, Champ, the Columns' fields and SqlAddWhere, then
 * opens the list window on its rows. The row chosen becomes the key (Choix) and the text shown.
 * Setting ChoixNo runs the same query restricted to one key. Every successful choice raises
 * DataValidated; a reset does not.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VegaControl;

namespace AvTextBox
{
    /// <summary>
    /// Search box over a query: the columns of the list are Columns (ChampSQL), the rows those of SqlAddTable
    /// (or Table) filtered by SqlAddWhere; the row chosen gives the key (SqlChampDeReference) and shows Champ.
    /// </summary>
    public class AvRecherche : UserControl
    {
        public VTextBox vSaisieText = new VTextBox();
        private readonly VButton _Bouton = new VButton();
        private string _Choix = "";

        public event EventHandler DataValidated;

        public List<Listes.BColumnHeader> Columns { get; } = new List<Listes.BColumnHeader>();
        public string BaseModifier { get; set; }
        public string Champ { get; set; }
        public string Champs { get; set; }
        public bool Distinct { get; set; }
        public Size FormSize { get; set; }
        public string IgnoreRef { get; set; }
        public int MaxLength { get; set; }
        public bool PreActiveRechereche { get; set; }
        public string RefInterne { get; set; }
        public string SqlChampDeReference { get; set; }
        public string Table { get; set; }
        public string Titre { get; set; }
        public long Filtre { get; set; }
        public string SqlAddTable { get; set; }
        public string SqlAddWhere { get; set; }
        public string SQLAddCondition { get; set; }

        public AvRecherche()
        {
            _Bouton.Text = "?";
            _Bouton.Dock = DockStyle.Right;
            _Bouton.Width = 22;
            _Bouton.TabStop = false;
            vSaisieText.Dock = DockStyle.Fill;
            // Read-only so the text only ever comes from a chosen row, which keeps it in step with
            // _Choix.
            vSaisieText.ReadOnly = true;
            Controls.Add(vSaisieText);
            Controls.Add(_Bouton);
            Height = 21;
            _Bouton.Click += delegate { Rechercher(); };
            vSaisieText.KeyDown += delegate (object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) Rechercher(); };
        }

        public string Choix
        {
            get { return _Choix; }
        }

        /// <summary>
        /// Chooses the row of this key and tells it (DataValidated)
        /// </summary>
        public long ChoixNo
        {
            get { return long.TryParse(_Choix, out long no) ? no : 0; }
            set
            {
                // 0 skips the query and clears the box; a key with no row also clears it, and
                // neither case raises DataValidated.
                List<object[]> l = value != 0 ? Lignes(string.Format("{0}.{1} = @p0", Table, SqlChampDeReference), value) : new List<object[]>();
                if (l.Count == 0)
                {
                    ResetObject();
                    return;
                }
                Choisir(l[0]);
            }
        }

        public void ResetObject()
        {
            _Choix = "";
            vSaisieText.Text = "";
        }

        /// <summary>
        /// Example: Table "membre", key "no_membre", Champ "nom", one column on "ville" and no
        /// extra filter give SELECT membre.no_membre, nom, ville FROM membre WHERE true ORDER BY 2.
        /// The key is always column 0 and Champ column 1, which Choisir and the list window rely
        /// on.
        /// </summary>
        private List<object[]> Lignes(string Condition, params object[] Parametres)
        {
            string cols = Champ;
            foreach (Listes.BColumnHeader c in Columns)
                if (c is Browse.BrowseColumnHeader b && !string.IsNullOrEmpty(b.ChampSQL) && b.ChampSQL != Champ)
                    cols += ", " + b.ChampSQL;
            // "true" keeps the WHERE clause valid when there is neither an extra filter nor a
            // condition.
            string where = string.IsNullOrEmpty(SqlAddWhere) ? "true" : "(" + SqlAddWhere + ")";
            if (Condition != null)
                where += " AND " + Condition;
            return FenetreRecherche.Lire(string.Format("SELECT {0}{1}.{2}, {3} FROM {4} WHERE {5} ORDER BY 2",
                Distinct ? "DISTINCT " : "", Table, SqlChampDeReference, cols, string.IsNullOrEmpty(SqlAddTable) ? Table : SqlAddTable, where),
                Parametres);
        }

        private void Choisir(object[] Ligne)
        {
            _Choix = Convert.ToString(Ligne[0]);
            vSaisieText.Text = Convert.ToString(Ligne[1]);
            if (DataValidated != null)
                DataValidated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lists the rows to choose from
        /// </summary>
        private void Rechercher()
        {
            // A disabled box opens no list.
            if (!Enabled)
                return;
            List<string> entetes = new List<string>();
            foreach (Listes.BColumnHeader c in Columns)
                entetes.Add(c.Text);
            // With no columns, the list is headed by the shown field's name itself.
            if (entetes.Count == 0)
                entetes.Add(Champ);
            using (FenetreRecherche f = new FenetreRecherche(Titre, entetes.ToArray(), Lignes(null), FormSize))
                if (f.ShowDialog(FindForm()) == DialogResult.OK)
                    Choisir(f.Choisi);
        }
    }
}
