using System;

namespace Listes
{
    /// <summary>
    /// The lines chosen in a list: the keys of the selection.
    /// </summary>
    public class BrowseEventDataArgs : EventArgs
    {
        public object ChampsDeSelection { get; private set; }

        public BrowseEventDataArgs(object ChampsDeSelection)
        {
            this.ChampsDeSelection = ChampsDeSelection;
        }
    }
}
