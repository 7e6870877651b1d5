/*
 * Draws a list of lines in columns and lets the user select a line, tick check boxes and edit
 * cells. Each line holds one cell per column, found through the column's Index rather than its
 * position, plus a reference cell after them. The scroll bar's Value is the first line drawn.
 * Cellule and Touche turn line and column positions into pixels and back for painting, mouse
 * handling and editor placement. After Items changes, Rafraichir must run to reset the scroll
 * range and keep the selection in range. One editor is open at a time, closed by ValideSaisie or
 * AnnuleSaisie.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Listes
{
    /// <summary>
    /// A list drawn in columns: a line is selected by click or arrow keys, a cell's check box is ticked by click or
    /// space, a cell of an editable column is edited by double-click (Enter validates, Escape cancels).
    /// </summary>
    public class BListView : Control
    {
        public delegate void PEdit(object sender, EventArgsEdit e);
        public delegate void PChangeColonneDePlace(object sender, EventArgsColonneChange e);
        public delegate void PSelectedIndexChanged(object sender, EventArgs e);

        /// <summary>
        /// Raised by ValideSaisie after the value is stored in the cell and the editor is closed.
        /// </summary>
        public event PEdit ValideChampSaisie;

        /// <summary>
        /// Asked before a line's cell is edited: Valide set to false refuses it.
        /// </summary>
        public event PEdit CanEditLine;
        /// <summary>
        /// Raised by Coche, carrying only the line whose box was toggled.
        /// </summary>
        public event EventHandler<EventArgsCheckBox> EvCheckBoxChange;
        public event PSelectedIndexChanged SelectedIndexChanged;

        /// <summary>
        /// Its Value is the index of the first line drawn, and its Maximum is Items.Count - 1 as
        /// set by Rafraichir; every change of Value repaints the list.
        /// </summary>
        private readonly VScrollBar _Defil = new VScrollBar();
        /// <summary>
        /// Rafraichir can lower it directly, which does not raise SelectedIndexChanged.
        /// </summary>
        private int _SelectedIndex = -1;
        /// <summary>
        /// The cell being edited: the line index and the column's position in Columns, not the cell
        /// index; AnnuleSaisie leaves them set.
        /// </summary>
        private int _LigneEdit, _ColonneEdit;
        /// <summary>
        /// Null when no editor is open; ValideSaisie and AnnuleSaisie then do nothing.
        /// </summary>
        private ControlSaisie _Editeur;

        public BListView()
        {
            Columns = new BColumnHeaderCollection(this);
            Items = new BListViewItemCollection();
            StyleCase = new List<BStyle>();
            // Holds only the text editor at index 0, so an editor must be added here before any
            // column uses another TypeSaisie, since Edite indexes this list with it.
            ControlSaisies = new List<ControlSaisie> { new ControlSaisie() };
            // UserPaint and double buffering put all drawing in OnPaint without flicker, and
            // Selectable lets the list take focus so key presses reach OnKeyDown.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            BackColor_ligne1 = BackColor_ligne2 = SystemColors.Window;
            ForeColor_ligne1 = ForeColor_ligne2 = SystemColors.WindowText;
            ColorGrille = Color.LightGray;
            ColorSelectFond = Color.FromArgb(189, 219, 248);
            ColorSelectContour = SystemColors.Highlight;
            TailleHeader = 20;
            Tailleligne = 18;
            _Defil.Dock = DockStyle.Right;
            _Defil.ValueChanged += delegate { Invalidate(); };
            Controls.Add(_Defil);
        }

        public BColumnHeaderCollection Columns { get; private set; }
        public BListViewItemCollection Items { get; private set; }
        public List<BStyle> StyleCase { get; private set; }

        /// <summary>
        /// The cell editors; a column uses the one of its TypeSaisie (0: text).
        /// </summary>
        public List<ControlSaisie> ControlSaisies { get; private set; }

        public Color BackColor_ligne1 { get; set; }
        public Color BackColor_ligne2 { get; set; }
        public Color ForeColor_ligne1 { get; set; }
        public Color ForeColor_ligne2 { get; set; }
        public Color ColorDisable { get; set; }
        public Color ColorFondTotal { get; set; }
        public Color ColorGrille { get; set; }
        public Color ColorPreSelectFond { get; set; }
        public Color ColorSelectContour { get; set; }
        public Color ColorSelectFond { get; set; }
        public Color ColorTotal { get; set; }
        public Button BClone { get; set; }
        public Button BCreer { get; set; }
        public Button BModifier { get; set; }
        public Button BSelect { get; set; }
        public Button BSupprimer { get; set; }
        public bool FenetrePop { get; set; }
        public bool Metro { get; set; }
        public int SelectNiveauTree { get; set; }
        public int TailleHeader { get; set; }
        public int Tailleligne { get; set; }
        public int TailleSupHeader { get; set; }
        public BColumnHeader TreeColumn { get; set; }
        public string TypeFormSaisie { get; set; }

        /// <summary>
        /// The selected line, -1 when none is.
        /// </summary>
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                bool change = _SelectedIndex != value;
                _SelectedIndex = value;
                if (value >= 0 && value < _Defil.Value)
                    _Defil.Value = value;
                else if (value >= _Defil.Value + LignesVisibles)
                    _Defil.Value = Math.Min(_Defil.Maximum, value - LignesVisibles + 1);
                Invalidate();
                if (change && SelectedIndexChanged != null)
                    SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Needed because SelectedIndex accepts any value, including one past the last line.
        /// </summary>
        public bool SelectValide()
        {
            return _SelectedIndex >= 0 && _SelectedIndex < Items.Count;
        }

        /// <summary>
        /// The reference object of the selected line (its cell after the columns' cells).
        /// </summary>
        public object ChampDeReference
        {
            // Requires each line's data to hold at least Columns.Count + 1 cells.
            get { return SelectValide() ? Items[_SelectedIndex].data[Columns.Count].donnee : null; }
        }

        /// <summary>
        /// Shows the lines again after Items changed.
        /// </summary>
        public void Rafraichir()
        {
            // An empty list still gets Maximum 0, and LargeChange is set to one page of lines.
            _Defil.Maximum = Math.Max(0, Items.Count - 1);
            _Defil.LargeChange = Math.Max(1, LignesVisibles);
            // Keeps the selection in range when lines were removed; an empty list gives -1.
            if (_SelectedIndex >= Items.Count)
                _SelectedIndex = Items.Count - 1;
            Invalidate();
        }

        private int LignesVisibles
        {
            // The lines that fit between the header and the foot lines, never fewer than 1: height
            // 200, header 20 and lines of 18 give 180 / 18 = 10, minus one total line = 9.
            get { return Math.Max(1, (ClientSize.Height - TailleHeader) / Math.Max(1, Tailleligne) - LignesDePied.Count); }
        }

        /// <summary>
        /// The lines drawn at the foot of the list, below its lines (a total line).
        /// </summary>
        protected virtual List<BListViewItem> LignesDePied { get { return new List<BListViewItem>(); } }

        /// <summary>
        /// X is the sum of the widths of the shown columns before this position, and Y is measured
        /// from the first line drawn, so scrolled-off lines get a negative Y. A hidden column gets
        /// width 0, which callers skip; with widths 50, hidden and 80, column 2 starts at 50.
        /// </summary>
        private Rectangle Cellule(int Ligne, int Colonne)
        {
            int x = 0;
            for (int i = 0; i < Colonne; i++)
                x += Columns[i].IsCacher() ? 0 : Columns[i].Width;
            return new Rectangle(x, TailleHeader + (Ligne - _Defil.Value) * Tailleligne, Columns[Colonne].IsCacher() ? 0 : Columns[Colonne].Width, Tailleligne);
        }

        private bool Touche(Point p, out int Ligne, out int Colonne)
        {
            Ligne = p.Y < TailleHeader ? -1 : _Defil.Value + (p.Y - TailleHeader) / Tailleligne;
            Colonne = -1;
            for (int i = 0, x = 0; i < Columns.Count; x += Columns[i].IsCacher() ? 0 : Columns[i].Width, i++)
                if (!Columns[i].IsCacher() && p.X >= x && p.X < x + Columns[i].Width)
                    Colonne = i;
            return Ligne >= 0 && Ligne < Items.Count && Colonne >= 0;
        }

        /// <summary>
        /// A new height changes LignesVisibles, so the page size and scroll range must be
        /// recomputed.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Rafraichir();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            using (Pen grille = new Pen(ColorGrille))
            {
                for (int c = 0; c < Columns.Count; c++)
                {
                    // Only X and width are used here; the header rectangle is rebuilt at the top.
                    Rectangle r = Cellule(_Defil.Value, c);
                    if (r.Width == 0)
                        continue;
                    r = new Rectangle(r.X, 0, r.Width, TailleHeader);
                    g.FillRectangle(SystemBrushes.Control, r);
                    g.DrawRectangle(grille, r.X, r.Y, r.Width - 1, r.Height - 1);
                    TextRenderer.DrawText(g, Columns[c].Text, Columns[c].Font ?? Font, r, Columns[c].ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
                List<BListViewItem> pied = LignesDePied;
                // One more line than fits is drawn, so that a partly visible last line shows.
                int fin = Math.Min(Items.Count, _Defil.Value + LignesVisibles + 1);
                for (int l = _Defil.Value; l < fin; l++)
                    DessineLigne(g, grille, Items[l], l, l == _SelectedIndex, false);
                // Foot lines follow the last line when the list is shorter than a page, otherwise
                // they sit just below the page and cover the partly drawn line.
                for (int p = 0; p < pied.Count; p++)
                    DessineLigne(g, grille, pied[p], Math.Min(Items.Count, _Defil.Value + LignesVisibles) + p, false, true);
            }
        }

        /// <summary>
        /// Here l is the line's position, which sets both its Y and its stripe color (even
        /// positions use the ligne1 colors). Foot lines pass positions after the list's lines.
        /// </summary>
        private void DessineLigne(Graphics g, Pen grille, BListViewItem ligne, int l, bool choisie, bool pied)
        {
            for (int c = 0; c < Columns.Count; c++)
            {
                Rectangle r = Cellule(l, c);
                if (r.Width == 0)
                    continue;
                BListViewCell cel = ligne.data[Columns[c].Index];
                // Selection changes only the background; the text color still follows the stripe.
                Color fond = choisie ? ColorSelectFond : (l % 2 == 0 ? BackColor_ligne1 : BackColor_ligne2);
                Color texte = l % 2 == 0 ? ForeColor_ligne1 : ForeColor_ligne2;
                // Apparence 2 selects StyleCase[0], 3 selects StyleCase[1], and so on; 0, 1 and
                // values past the list keep the stripe color, and only the style's ForeColor is
                // read.
                if (cel.Apparence >= 2 && cel.Apparence - 2 < StyleCase.Count && !StyleCase[cel.Apparence - 2].ForeColor.IsEmpty)
                    texte = StyleCase[cel.Apparence - 2].ForeColor;
                if (pied && !ColorFondTotal.IsEmpty)
                    fond = ColorFondTotal;
                using (SolidBrush b = new SolidBrush(fond))
                    g.FillRectangle(b, r);
                g.DrawRectangle(grille, r.X, r.Y, r.Width - 1, r.Height - 1);
                Rectangle rt = r;
                // The box is a square of the line height minus 4, and the text starts one line
                // height to the right.
                if (cel.AvecCheck)
                {
                    ControlPaint.DrawCheckBox(g, r.X + 2, r.Y + 2, r.Height - 4, r.Height - 4,
                        cel.Check == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal);
                    rt = new Rectangle(r.X + r.Height, r.Y, r.Width - r.Height, r.Height);
                }
                TextRenderer.DrawText(g, Columns[c].Formate(cel.donnee), Columns[c].ColFont ?? Font, rt, texte,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | Columns[c].Alignement);
            }
        }

        /// <summary>
        /// Taking focus lets arrow keys and Space reach OnKeyDown after a click.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int l, c;
            if (!Touche(e.Location, out l, out c))
                return;
            SelectedIndex = l;
            // Only a click within the first Tailleligne pixels of the cell, where the box is
            // drawn, toggles it; elsewhere the click only selects.
            if (Items[l].data[Columns[c].Index].AvecCheck && e.X < Cellule(l, c).X + Tailleligne)
                Coche(l, c);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Each notch moves three lines whatever the size of Delta, up for a positive Delta,
            // clamped to 0 through Maximum.
            _Defil.Value = Math.Max(0, Math.Min(_Defil.Maximum, _Defil.Value - Math.Sign(e.Delta) * 3));
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            int l, c;
            // The event carries no position, so the current mouse position is used; a double-click
            // outside an editable cell is passed to the base DoubleClick.
            if (Touche(PointToClient(MousePosition), out l, out c) && Columns[c].ColonneEdit)
                Edite(l, c);
            else
                base.OnDoubleClick(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Without this, Up and Down are taken by the form for navigation and never reach
            // OnKeyDown.
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Down && _SelectedIndex < Items.Count - 1)
                SelectedIndex = _SelectedIndex + 1;
            else if (e.KeyCode == Keys.Up && _SelectedIndex > 0)
                SelectedIndex = _SelectedIndex - 1;
            else if (e.KeyCode == Keys.Space && SelectValide() && Columns.Count > 0 && Items[_SelectedIndex].data[0].AvecCheck)
                Coche(_SelectedIndex, 0);
        }

        /// <summary>
        /// Any state other than Checked, Indeterminate included, becomes Checked; setting Check
        /// also gives the cell its box.
        /// </summary>
        private void Coche(int Ligne, int Colonne)
        {
            BListViewCell cel = Items[Ligne].data[Columns[Colonne].Index];
            cel.Check = cel.Check == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            Invalidate();
            if (EvCheckBoxChange != null)
                EvCheckBoxChange(this, new EventArgsCheckBox(new[] { Items[Ligne] }));
        }

        /// <summary>
        /// Opens the editor of a cell of an editable column.
        /// </summary>
        public void Edite(int Ligne, int Colonne)
        {
            // One editor instance is shared by all columns with the same TypeSaisie.
            ControlSaisie editeur = ControlSaisies[Columns[Colonne].TypeSaisie];
            EventArgsEdit autorise = new EventArgsEdit(Ligne, Colonne, editeur);
            if (CanEditLine != null)
                CanEditLine(this, autorise);
            // CanEditLine handlers may refuse the edit by setting Valide to false.
            if (!autorise.Valide)
                return;
            _LigneEdit = Ligne;
            _ColonneEdit = Colonne;
            _Editeur = editeur;
            _Editeur.Donnee = Items[Ligne].data[Columns[Colonne].Index].donnee;
            // Placed over the cell, with the position it has at the current scroll.
            _Editeur.Bounds = Cellule(Ligne, Colonne);
            // Removing before adding keeps a single handler on an editor that is opened again.
            _Editeur.KeyDown -= Editeur_KeyDown;
            _Editeur.KeyDown += Editeur_KeyDown;
            Controls.Add(_Editeur);
            _Editeur.Focus();
        }

        /// <summary>
        /// Keys other than Enter and Escape return early and are left to the text box.
        /// </summary>
        private void Editeur_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                ValideSaisie();
            else if (e.KeyCode == Keys.Escape)
                AnnuleSaisie();
            else
                return;
            // Marking the key handled and suppressing its key press keeps it from reaching the
            // text box.
            e.Handled = e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Puts the edited value in its cell and tells ValideChampSaisie.
        /// </summary>
        public void ValideSaisie()
        {
            if (_Editeur == null)
                return;
            // The editor's Donnee replaces the cell value; the base editor gives its Text, so the
            // cell then holds a string.
            Items[_LigneEdit].data[Columns[_ColonneEdit].Index].donnee = _Editeur.Donnee;
            // Kept because AnnuleSaisie sets _Editeur to null; the line and column fields stay set
            // for the event.
            ControlSaisie editeur = _Editeur;
            AnnuleSaisie();
            if (ValideChampSaisie != null)
                ValideChampSaisie(this, new EventArgsEdit(_LigneEdit, _ColonneEdit, editeur));
        }

        /// <summary>
        /// Puts the columns in the order of their PosIndex.
        /// </summary>
        public void OrderList()
        {
            Columns.Ordonner();
            Invalidate();
        }

        /// <summary>
        /// Only runs Rafraichir.
        /// </summary>
        public void RefreshColumns()
        {
            Rafraichir();
        }

        public void BeginUpdate()
        {
            // Suspends only the layout of child controls; painting still happens until EndUpdate
            // repaints.
            SuspendLayout();
        }

        public void EndUpdate()
        {
            ResumeLayout();
            Invalidate();
        }

        /// <summary>
        /// The layout of the columns (order, hidden, width), as kept in the user's settings; setting it puts it back
        /// and tells ApresRestaureColonnes.
        /// </summary>
        public string DispositionColonnes
        {
            get
            {
                List<string> l = new List<string>();
                foreach (BColumnHeader c in Columns)
                    l.Add(string.Format("{0}:{1}:{2}", c.Index, c.IsCacher() ? 1 : 0, c.Width));
                return string.Join(";", l);
            }
            set
            {
                // A null value splits into one empty entry, which is skipped, so the columns are
                // only reordered and the event raised.
                string[] l = (value ?? "").Split(';');
                List<BColumnHeader> parIndex = new List<BColumnHeader>(Columns);
                // An entry's first field picks the i-th column in Index order.
                parIndex.Sort((a, b) => a.Index.CompareTo(b.Index));
                for (int p = 0; p < l.Length; p++)
                {
                    string[] c = l[p].Split(':');
                    int i;
                    // Entries without three fields or with an index out of range are skipped, and
                    // those columns keep their PosIndex.
                    if (c.Length != 3 || !int.TryParse(c[0], out i) || i < 0 || i >= parIndex.Count)
                        continue;
                    // The entry's place in the string becomes the column's PosIndex.
                    parIndex[i].PosIndex = p;
                    // A hidden flag of "1" hides the column; any other value shows it.
                    if (c[1] == "1") parIndex[i].Cacher(); else parIndex[i].Montrer();
                    // A width that is not a number throws FormatException here.
                    parIndex[i].Width = int.Parse(c[2]);
                }
                OrderList();
                if (ApresRestaureColonnes != null)
                    ApresRestaureColonnes(this, EventArgs.Empty);
            }
        }

        public event EventHandler ApresRestaureColonnes;

        /// <summary>
        /// Closes the editor without copying its value, and gives focus back to the list so keys
        /// reach it again.
        /// </summary>
        public void AnnuleSaisie()
        {
            if (_Editeur == null)
                return;
            Controls.Remove(_Editeur);
            _Editeur = null;
            Focus();
            Invalidate();
        }
    }
}
