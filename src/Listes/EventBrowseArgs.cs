using System;

namespace Listes
{
    /// <summary>
    /// A list whose lines were built: its number of lines.
    /// </summary>
    public class EventBrowseArgs : EventArgs
    {
        public EventBrowseArgs(int NbLignes)
        {
            this.NbLignes = NbLignes;
        }

        public int NbLignes { get; private set; }
    }
}
