using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AvTextBox
{
    /// <summary>
    /// The list window of the search boxes: shows the rows of a query, the row chosen (double click or Enter) closes
    /// it with OK. The first column of the query is the key, not shown.
    /// </summary>
    public class FenetreRecherche : Form
    {
        private readonly ListView _Liste = new ListView();

        public object[] Choisi { get; private set; }

        public FenetreRecherche(string Titre, string[] Entetes, List<object[]> Lignes, Size Taille)
        {
            Text = Titre;
            StartPosition = FormStartPosition.CenterParent;
            Size = Taille.IsEmpty ? new Size(500, 350) : Taille;
            _Liste.Dock = DockStyle.Fill;
            _Liste.View = View.Details;
            _Liste.FullRowSelect = true;
            _Liste.MultiSelect = false;
            _Liste.HideSelection = false;
            foreach (string e in Entetes)
                _Liste.Columns.Add(e, 120);
            foreach (object[] l in Lignes)
            {
                ListViewItem i = new ListViewItem(Convert.ToString(l.Length > 1 ? l[1] : l[0]));
                for (int n = 2; n < l.Length; n++)
                    i.SubItems.Add(Convert.ToString(l[n]));
                i.Tag = l;
                _Liste.Items.Add(i);
            }
            if (_Liste.Items.Count > 0)
                _Liste.Items[0].Selected = true;
            _Liste.DoubleClick += delegate { Choisir(); };
            _Liste.KeyDown += delegate (object s, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) Choisir(); };
            Controls.Add(_Liste);
        }

        private void Choisir()
        {
            if (_Liste.SelectedItems.Count == 0)
                return;
            Choisi = (object[])_Liste.SelectedItems[0].Tag;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Reads the rows of a query whose values are given as parameters (@p0, @p1, ...), as arrays of values.
        /// </summary>
        public static List<object[]> Lire(string Sql, params object[] Parametres)
        {
            List<object[]> r = new List<object[]>();
            foreach (Dictionary<string, object> l in LienSGBDM.RequeteSQL.Lire(Sql, Parametres))
                r.Add(new List<object>(l.Values).ToArray());
            return r;
        }
    }
}
