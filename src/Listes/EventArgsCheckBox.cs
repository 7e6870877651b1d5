using System;
using System.Collections.Generic;

namespace Listes
{
    /// <summary>
    /// The lines whose check box was ticked or unticked.
    /// </summary>
    public class EventArgsCheckBox : EventArgs
    {
        public EventArgsCheckBox(IEnumerable<BListViewItem> Items)
        {
            this.Items = Items;
        }

        public IEnumerable<BListViewItem> Items { get; private set; }
    }
}
