using System;
using System.Threading;

namespace RepMetier
{
    /// <summary>
    /// The rows sharing it get one number, unique to the group, in the column when it is empty (the lines entered together).
    /// </summary>
    public class AutoMulti : AutoCalCul
    {
        private static long _Dernier = DateTime.UtcNow.Ticks;
        private long? _Valeur;

        public AutoMulti(string Colonne)
            : base(Colonne)
        {
        }

        internal override void Calcul(TClassTable Ligne)
        {
            if (Ligne[Colonne] != null)
                return;
            if (_Valeur == null)
                _Valeur = Interlocked.Increment(ref _Dernier);
            Ligne[Colonne] = _Valeur;
        }
    }
}
