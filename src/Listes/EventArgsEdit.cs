using System;

namespace Listes
{
    /// <summary>
    /// A cell edited in a list: its line, its column and the editor that holds the new value.
    /// </summary>
    public class EventArgsEdit : EventArgs
    {
        public EventArgsEdit(int Ligne, int Colonne, ControlSaisie ControlSaisie)
        {
            this.Ligne = Ligne;
            this.Colonne = Colonne;
            this.ControlSaisie = ControlSaisie;
        }

        public int Ligne { get; private set; }
        public int Colonne { get; private set; }
        public ControlSaisie ControlSaisie { get; private set; }

        /// <summary>
        /// The edit is accepted (true unless a handler refuses it).
        /// </summary>
        public bool Valide { get; set; } = true;
    }
}
