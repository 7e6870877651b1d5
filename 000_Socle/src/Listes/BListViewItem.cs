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
    }

    /// <summary>
    /// A cell: its value, its check box when it has one, and its style (0 default, 2 and after: the list's StyleCase).
    /// </summary>
    public class BListViewCell
    {
        private CheckState _Check;

        public object donnee { get; set; }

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
