using System;

namespace Listes
{
    /// <summary>
    /// A column moved from one place of the list to another.
    /// </summary>
    public class EventArgsColonneChange : EventArgs
    {
        public EventArgsColonneChange(int Avant, int Apres)
        {
            this.Avant = Avant;
            this.Apres = Apres;
        }

        public int Avant { get; private set; }
        public int Apres { get; private set; }
    }
}
