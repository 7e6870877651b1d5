using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Listes;

namespace Objectif.Object
{
    /// <summary>
    /// The grid of the objectives: one line a day of Liste, written by its events (NewLigne sets a line's defaults,
    /// NewItem ties it to its day, AppelLigne tells it is built, AppelLigneParLigneArbre writes it and may add lines
    /// after it), then the total line (donneeTotal) at its foot. An objective edited is told by ActionValiderCellEdite;
    /// the Delete key empties the editable cells of the selected line that ClearLine and ClearCell allow.
    /// In the header, a column's right edge is dragged to resize it (to nothing: it is hidden), a column is dragged
    /// onto another's place when ColumnMove; the menu "Colonnes par défaut" restores the default columns.
    /// </summary>
    public class NewListeObjectif : ListeAvecBouton
    {
        public delegate void TAppelLigneParLigneArbre(BrowseMem<DateTime> BrowseMem, List<DateTime> Liste, DateTime date, BListViewItem Ligne, BListViewItemCollection ItemsTrie);
        public delegate void TNewItem(string fk_dosligne, string descriptif, string fref, string fk_artInterne, string serial, string exerciceStr, object[] paramodifSuppl, string fk_kitligne, BrowseMem<DateTime> brm, DateTime lignedate, BListViewItem temp);
        public delegate void TActionValiderCellEdite(string fk_dosligne, string descriptif, string fref, string fk_artInterne, string serial, string exerciceStr, object editValue, DateTime lignedate);
        public delegate void TAppelLigne(string fk_dosligne, string descriptif, string fref, string fk_artInterne, string serial, string fk_kitligne, string num_trait, object[] paramodifSuppl, BListViewItem Ligne);
        public delegate bool TClearCell(BListViewItem Ligne, BColumnHeader Colonne, bool ctrl);
        public delegate void TClearLine(BListViewItem Ligne, ref bool cache);
        public delegate void TNewLigne(BrowseMem<DateTime> BrowseMem, int LiensFille, BListViewItem Ligne);

        public event TAppelLigneParLigneArbre AppelLigneParLigneArbre;
        public event TNewItem NewItem;
        public event TActionValiderCellEdite ActionValiderCellEdite;
        public event TAppelLigne AppelLigne;
        public event TClearCell ClearCell;
        public event TClearLine ClearLine;
        public event TNewLigne NewLigne;
        public event EventHandler EventAvantGesliste;
        public event EventBrowse ApresConstructionListe;
        public event EventHandler ApresDefautColonne;
        public event EventHandler EventResizeColonne;
        public event BListView.PChangeColonneDePlace ChangeColonneDePlace;

        public NewListeObjectif()
        {
            CurrentBrowse = new BrowseMem<DateTime>();
            SaisieBox = true;
            CanEditLine += delegate(object sender, EventArgsEdit e)
            {
                if (!SaisieBox)
                    e.Valide = false;
            };
            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Items.Add(LoadResources.LoadPack.Translate("Colonnes par défaut"), null, delegate { DefautColonne(); });
            ValideChampSaisie += delegate(object sender, EventArgsEdit e)
            {
                if (ActionValiderCellEdite != null && GetChampDeReference(e.Ligne) is DateTime)
                    ActionValiderCellEdite("", "", "", "", "", "", Items[e.Ligne].data[Columns[e.Colonne].Index].Decimal, (DateTime)GetChampDeReference(e.Ligne));
            };
        }

        /// <summary>
        /// Run before the lines are built, with the days.
        /// </summary>
        public System.Action<List<DateTime>> Action { get; set; }

        /// <summary>
        /// The days of the grid.
        /// </summary>
        public BrowseMem<DateTime> CurrentBrowse { get; private set; }

        public List<DateTime> Liste
        {
            get { return CurrentBrowse.Liste; }
            set { CurrentBrowse.Liste = value; }
        }

        /// <summary>
        /// The total line, drawn at the foot when LigneTotal.
        /// </summary>
        public BListViewItem donneeTotal;

        public bool LigneTotal { get; set; }

        /// <summary>
        /// Entries are allowed in the grid.
        /// </summary>
        public bool SaisieBox { get; set; }

        public bool ActiveLecture { get; set; }
        public bool ColumnMove { get; set; }
        public bool SupHeaderVisible { get; set; }

        protected override List<BListViewItem> LignesDePied
        {
            get { return LigneTotal && donneeTotal != null ? new List<BListViewItem> { donneeTotal } : new List<BListViewItem>(); }
        }

        /// <summary>
        /// The number of cells of a line: one a column, then the line's reference.
        /// </summary>
        public int GetMaxcolonne()
        {
            return Columns.Count + 1;
        }

        /// <summary>
        /// The day of a line (null for a line added after the days).
        /// </summary>
        public object GetChampDeReference(int Ligne)
        {
            return Ligne >= 0 && Ligne < Items.Count ? Items[Ligne].Tag : null;
        }

        public void InitTotal()
        {
            donneeTotal = new BListViewItem(GetMaxcolonne());
        }

        /// <summary>
        /// Shows the columns with no line (nothing chosen to show).
        /// </summary>
        public void GererColonnes()
        {
            AnnuleSaisie();
            Items.Clear();
            donneeTotal = null;
            RefreshColumns();
        }

        public override void GeneListeNonThread()
        {
            AnnuleSaisie();
            if (EventAvantGesliste != null)
                EventAvantGesliste(this, EventArgs.Empty);
            List<DateTime> jours = Liste ?? new List<DateTime>();
            if (Action != null)
                Action(jours);
            BListViewItemCollection lignes = new BListViewItemCollection();
            foreach (DateTime jour in jours)
            {
                BListViewItem ligne = new BListViewItem(GetMaxcolonne());
                if (NewLigne != null)
                    NewLigne(CurrentBrowse, 0, ligne);
                lignes.Add(ligne);
                if (NewItem != null)
                    NewItem("", "", "", "", "", "", null, "", CurrentBrowse, jour, ligne);
                if (AppelLigne != null)
                    AppelLigne("", "", "", "", "", "", "", null, ligne);
                if (AppelLigneParLigneArbre != null)
                    AppelLigneParLigneArbre(CurrentBrowse, jours, jour, ligne, lignes);
            }
            Items.Clear();
            Items.AddRange(lignes);
            base.GeneListeNonThread();
            if (ApresConstructionListe != null)
                ApresConstructionListe(this, new EventBrowseArgs(Items.Count));
            Invalidate();
        }

        /// <summary>
        /// Shows every column again, in the order they were made, and tells ApresDefautColonne.
        /// </summary>
        public void DefautColonne()
        {
            foreach (BColumnHeader c in Columns)
            {
                c.PosIndex = c.Index;
                c.Montrer();
            }
            OrderList();
            if (ApresDefautColonne != null)
                ApresDefautColonne(this, EventArgs.Empty);
        }

        private BColumnHeader _ColonneTiree;
        private bool _Bord;
        private int _XPresse;

        /// <summary>
        /// The shown column under X in the header, and whether X is on its right edge.
        /// </summary>
        private BColumnHeader ColonneSous(int X, out bool Bord)
        {
            int fin = 0;
            foreach (BColumnHeader c in Columns)
                if (!c.IsCacher() && X < (fin += c.Width) + 3)
                {
                    Bord = X > fin - 3;
                    return c;
                }
            Bord = false;
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _ColonneTiree = e.Button == MouseButtons.Left && e.Y < TailleHeader ? ColonneSous(e.X, out _Bord) : null;
            _XPresse = e.X;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            BColumnHeader c = _ColonneTiree;
            _ColonneTiree = null;
            bool bord;
            BColumnHeader cible = ColonneSous(e.X, out bord);
            if (c == null || e.X == _XPresse)
                return;
            if (_Bord)
            {
                if (c.Width + e.X - _XPresse < 5)
                    c.Cacher();
                else
                    c.Width += e.X - _XPresse;
                Invalidate();
                if (EventResizeColonne != null)
                    EventResizeColonne(this, EventArgs.Empty);
            }
            else if (ColumnMove && cible != null && cible != c)
            {
                int avant = Columns.IndexOf(c), apres = Columns.IndexOf(cible);
                List<BColumnHeader> ordre = new List<BColumnHeader>(Columns);
                ordre.Remove(c);
                ordre.Insert(apres, c);
                for (int i = 0; i < ordre.Count; i++)
                    ordre[i].PosIndex = i;
                OrderList();
                if (ChangeColonneDePlace != null)
                    ChangeColonneDePlace(this, new EventArgsColonneChange(avant, apres));
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode != Keys.Delete || !SelectValide())
                return;
            BListViewItem ligne = Items[SelectedIndex];
            bool cache = false;
            if (ClearLine != null)
                ClearLine(ligne, ref cache);
            if (cache)
                return;
            for (int c = 0; c < Columns.Count; c++)
                if (Columns[c].ColonneEdit && (ClearCell == null || ClearCell(ligne, Columns[c], e.Control)))
                {
                    Edite(SelectedIndex, c);
                    ControlSaisies[Columns[c].TypeSaisie].Text = "0";
                    ValideSaisie();
                }
        }
    }
}
