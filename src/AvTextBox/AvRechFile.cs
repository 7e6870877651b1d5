using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VegaControl;

namespace AvTextBox
{
    /// <summary>
    /// Search box over a fixed table: the text typed is looked up in the table's label, the row chosen gives the key
    /// (Choix). The "?" button lists the rows.
    /// </summary>
    public class AvRechFile : UserControl
    {
        /// <summary>
        /// The tables that the box can search
        /// </summary>
        public enum table { pays, membre, magasin, Magasin_BD, Vendeur_BD, website }

        public VTextBox vSaisieText = new VTextBox();
        private readonly VButton _Bouton = new VButton();
        private table _Table;
        private string _Choix = "";
        private string _ColSelect = "";
        private bool _Init;

        public event EventHandler DataChanged;
        public event EventHandler DataValidated;

        public Size FormSize { get; set; }
        public string IgnoreRef { get; set; }
        public int MaxLength { get { return vSaisieText.MaxLength; } set { vSaisieText.MaxLength = value > 0 ? value : 32767; } }

        public AvRechFile()
        {
            _Bouton.Text = "?";
            _Bouton.Dock = DockStyle.Right;
            _Bouton.Width = 22;
            _Bouton.TabStop = false;
            vSaisieText.Dock = DockStyle.Fill;
            Controls.Add(vSaisieText);
            Controls.Add(_Bouton);
            Height = 21;
            _Bouton.Click += delegate { Rechercher(""); };
            vSaisieText.TextChanged += delegate
            {
                if (_Init)
                    return;
                _Choix = "";
                if (DataChanged != null)
                    DataChanged(this, EventArgs.Empty);
            };
            vSaisieText.KeyDown += delegate (object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter && !IsSelect() && vSaisieText.Text.Trim() != "")
                {
                    Rechercher(vSaisieText.Text.Trim());
                    e.Handled = true;
                }
            };
            vSaisieText.Leave += delegate
            {
                if (!IsSelect() && vSaisieText.Text.Trim() != "")
                    Rechercher(vSaisieText.Text.Trim());
            };
        }

        public table TableToUse
        {
            get { return _Table; }
            set { _Table = value; }
        }

        public override string Text
        {
            get { return vSaisieText.Text; }
            set { InitText(value); }
        }

        /// <summary>
        /// Table, key and label of the table searched
        /// </summary>
        private string[] Definition()
        {
            switch (_Table)
            {
                case table.pays: return new[] { "pays", "no_pays", "pays" };
                case table.membre: return new[] { "membre", "no_membre", "upper(nom) || ' ' || initcap(coalesce(prenom, ''))" };
                case table.Vendeur_BD: return new[] { "vendeur", "no_vendeur", "nom" };
                case table.website: return new[] { "website", "no_website", "libelle" };
                default: return new[] { "magasin", "no_magasin", "nom" };
            }
        }

        /// <summary>
        /// Columns shown in the list besides the label
        /// </summary>
        public void SetSqlAddColSelect(string Colonnes)
        {
            _ColSelect = Colonnes ?? "";
        }

        /// <summary>
        /// Key of the row chosen ("" when none)
        /// </summary>
        public string Choix
        {
            get { return _Choix; }
            set
            {
                if (string.IsNullOrEmpty(value) || !long.TryParse(value, out long no))
                {
                    FixeValeur("", "");
                    return;
                }
                string[] d = Definition();
                List<object[]> l = FenetreRecherche.Lire(string.Format("SELECT {2} FROM {0} WHERE {1} = @p0", d[0], d[1], d[2]), no);
                FixeValeur(value, l.Count > 0 ? Convert.ToString(l[0][0]) : "");
            }
        }

        public long ChoixNo
        {
            get { return long.TryParse(_Choix, out long no) ? no : 0; }
            set { Choix = value > 0 ? value.ToString() : ""; }
        }

        /// <summary>
        /// Chooses the row of this id (null chooses none)
        /// </summary>
        public long? NextGenChoix
        {
            set { Choix = value.HasValue ? value.Value.ToString() : ""; }
        }

        /// <summary>
        /// Forces the key and the text shown
        /// </summary>
        public void FixeValeur(string Cle, string Texte)
        {
            _Init = true;
            vSaisieText.Text = Texte ?? "";
            _Init = false;
            _Choix = Cle ?? "";
        }

        /// <summary>
        /// Shows a text and takes the row whose label it is
        /// </summary>
        public void InitText(string Texte)
        {
            string[] d = Definition();
            List<object[]> l = FenetreRecherche.Lire(string.Format("SELECT {1} FROM {0} WHERE upper({2}) = upper(@p0) ORDER BY 1", d[0], d[1], d[2]), Texte ?? "");
            FixeValeur(l.Count > 0 ? Convert.ToString(l[0][0]) : _Choix, Texte);
        }

        public void ResetObject()
        {
            FixeValeur("", "");
        }

        public bool IsSelect()
        {
            return _Choix != "" && _Choix != "0";
        }

        /// <summary>
        /// True when a row is chosen, or when nothing is typed and an empty value is allowed
        /// </summary>
        public bool CheckMustExist(bool VideAutorise)
        {
            if (IsSelect())
                return true;
            return VideAutorise && vSaisieText.Text.Trim() == "";
        }

        /// <summary>
        /// Looks the text up: one row is taken at once, several are listed to choose from
        /// </summary>
        private void Rechercher(string Texte)
        {
            string[] d = Definition();
            string sql = string.Format("SELECT {1}, {2}{3} FROM {0} WHERE {2} ILIKE @p0 || '%' ORDER BY 2", d[0], d[1], d[2],
                _ColSelect != "" ? ", " + _ColSelect : "");
            List<object[]> l = FenetreRecherche.Lire(sql, Texte);
            object[] choisi = null;
            if (l.Count == 1 && Texte != "")
                choisi = l[0];
            else if (l.Count > 0)
            {
                List<string> entetes = new List<string> { d[0] };
                foreach (string c in _ColSelect.Split(','))
                    if (c.Trim() != "")
                        entetes.Add(c.Trim());
                using (FenetreRecherche f = new FenetreRecherche(d[0], entetes.ToArray(), l, FormSize))
                    if (f.ShowDialog(FindForm()) == DialogResult.OK)
                        choisi = f.Choisi;
            }
            if (choisi == null)
                return;
            FixeValeur(Convert.ToString(choisi[0]), Convert.ToString(choisi[1]));
            if (DataValidated != null)
                DataValidated(this, EventArgs.Empty);
        }
    }
}
