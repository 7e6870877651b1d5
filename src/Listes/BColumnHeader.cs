using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using RepCommon;
using TemplateObjet.ParamsControl;

namespace Listes
{
    /// <summary>
    /// A column of a list: its title, width and the way its cells are written (FormatChamp, procStyle).
    /// </summary>
    public class BColumnHeader : Component
    {
        /// <summary>
        /// A procedure that writes a cell from its values.
        /// </summary>
        public delegate string PStyle(IParamsValues UserParams, IDonneeTransform IDonneeTransform, params object[] Reader);

        public BColumnHeader()
        {
            Width = 60;
            ForeColor = SystemColors.ControlText;
            ColForeColor = Color.Black;
        }

        public string Text { get; set; }
        public int Width { get; set; }
        public int Index { get; internal set; }
        public BListView ListView { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Font ColFont { get; set; }
        public Color ColForeColor { get; set; }
        public Font SFont { get; set; }
        public ColumnCasing FormatChamp { get; set; }
        public PStyle procStyle { get; set; }
        public string IconPackImg { get; set; }
        public string InfoToolTip { get; set; }
        public Rectangle MargeColumn { get; set; }
        public int ImageIndex { get; set; }

        /// <summary>
        /// The cells of the column can be edited (with the list's editor number TypeSaisie).
        /// </summary>
        public bool ColonneEdit { get; set; }
        public int TypeSaisie { get; set; }

        public bool AutoTrie { get; set; }
        public ContentAlignment ColAlign { get; set; }
        public ContentAlignment SAlign { get; set; }
        public int Lieur { get; set; }
        public string TitreSuperieur { get; set; }

        /// <summary>
        /// The place of the column on screen (OrderList puts the columns in this order).
        /// </summary>
        public int PosIndex { get; set; }

        private bool _Cache;

        public void Montrer()
        {
            _Cache = false;
            if (ListView != null)
                ListView.Invalidate();
        }

        public void Cacher()
        {
            _Cache = true;
            if (ListView != null)
                ListView.Invalidate();
        }

        public bool IsCacher()
        {
            return _Cache;
        }

        /// <summary>
        /// The alignment of the cells' text (ColAlign).
        /// </summary>
        internal System.Windows.Forms.TextFormatFlags Alignement
        {
            get
            {
                string a = ColAlign.ToString();
                return a.EndsWith("Right") ? System.Windows.Forms.TextFormatFlags.Right
                    : a.EndsWith("Center") ? System.Windows.Forms.TextFormatFlags.HorizontalCenter : System.Windows.Forms.TextFormatFlags.Left;
            }
        }

        /// <summary>
        /// The text of a cell of the column.
        /// </summary>
        public string Formate(object Donnee)
        {
            object[] valeurs = Donnee as object[] ?? new object[] { Donnee };
            object v = valeurs.Length > 0 ? valeurs[0] : null;
            if (procStyle != null && v != null)
                return procStyle(Parametre.CurrentUser.Params, null, valeurs);
            switch (FormatChamp)
            {
                case ColumnCasing.Procedure:
                    return procStyle == null ? Convert.ToString(v) : procStyle(Parametre.CurrentUser.Params, null, valeurs);
                case ColumnCasing.Upper:
                    return Convert.ToString(v).ToUpper();
                case ColumnCasing.Date:
                    return v is DateTime ? ((DateTime)v).ToString("d") : Convert.ToString(v);
                case ColumnCasing.Monetaire:
                    return string.Format("{0:n2} {1}", v, valeurs.Length > 1 ? valeurs[1] : "").Trim();
                case ColumnCasing.Pourcentage:
                    return Convert.ToDecimal(v).ToString("p");
                default:
                    return Convert.ToString(v);
            }
        }
    }

    /// <summary>
    /// The columns of a list, numbered in their order.
    /// </summary>
    public class BColumnHeaderCollection : Collection<BColumnHeader>
    {
        private readonly BListView _Liste;

        public BColumnHeaderCollection(BListView Liste)
        {
            _Liste = Liste;
        }

        /// <summary>
        /// Puts the columns in the order of their PosIndex (their Index, the place of their cells, stays).
        /// </summary>
        internal void Ordonner()
        {
            List<BColumnHeader> l = new List<BColumnHeader>(this);
            l.Sort((a, b) => a.PosIndex.CompareTo(b.PosIndex));
            Items.Clear();
            foreach (BColumnHeader c in l)
                Items.Add(c);
        }

        public void AddRange(BColumnHeader[] Colonnes)
        {
            foreach (BColumnHeader c in Colonnes)
                Add(c);
        }

        protected override void InsertItem(int index, BColumnHeader item)
        {
            base.InsertItem(index, item);
            item.ListView = _Liste;
            for (int i = 0; i < Count; i++)
                this[i].Index = this[i].PosIndex = i;
            _Liste.Invalidate();
        }
    }
}
