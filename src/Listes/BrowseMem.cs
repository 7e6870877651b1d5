using System.Collections.Generic;

namespace Listes
{
    /// <summary>
    /// A list of the objects of a List: AppelLigneParLigne writes the line of each object.
    /// </summary>
    public class BrowseMem<T> : BListView
    {
        public delegate void TAppelLigneParLigne(List<T> Liste, T DonneeDansListe, BListViewItem Ligne);

        public event TAppelLigneParLigne AppelLigneParLigne;

        private List<T> _Liste;

        /// <summary>
        /// The objects shown; setting it writes the lines again and selects the first one.
        /// </summary>
        public List<T> Liste
        {
            get { return _Liste; }
            set
            {
                _Liste = value;
                Items.Clear();
                if (_Liste != null)
                    foreach (T d in _Liste)
                    {
                        BListViewItem l = new BListViewItem(Columns.Count + 1);
                        if (AppelLigneParLigne != null)
                            AppelLigneParLigne(_Liste, d, l);
                        Items.Add(l);
                    }
                SelectedIndex = Items.Count > 0 ? 0 : -1;
                Rafraichir();
            }
        }
    }
}
