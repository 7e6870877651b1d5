using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Listes
{
    /// <summary>
    /// A line of a list: one cell a column, and after them the hidden cell of the line's reference object.
    /// </summary>
    public class BListViewItem
    {
        public BListViewItem(int NbCellules)
        {
            data = new BListViewCell[NbCellules];
            for (int i = 0; i < NbCellules; i++)
                data[i] = new BListViewCell();
        }

        public BListViewCell[] data;

        /// <summary>
        /// What the line stands for.
        /// </summary>
        public object Tag { get; set; }
    }

    /// <summary>
    /// A cell: its value, its check box when it has one, and its style (0 default, 2 and after: the list's StyleCase).
    /// </summary>
    public class BListViewCell
    {
        private CheckState _Check;

        public object donnee { get; set; }

        /// <summary>
        /// The values of the cell (its value and its unit), the same array as donnee.
        /// </summary>
        public object[] Donnees
        {
            get { return donnee as object[]; }
        }

        /// <summary>
        /// The cell's value as a number.
        /// </summary>
        public decimal Decimal
        {
            get { return Convert.ToDecimal(Donnees != null ? Donnees[0] : donnee); }
        }

        public int Apparence { get; set; }

        public bool AvecCheck { get; private set; }

        public CheckState Check
        {
            get { return _Check; }
            set { _Check = value; AvecCheck = true; }
        }
    }

    public class BListViewItemCollection : List<BListViewItem>
    {
    }
}
