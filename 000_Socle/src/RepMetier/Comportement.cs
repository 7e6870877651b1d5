using System.Collections.Generic;

namespace RepMetier
{
    /// <summary>
    /// How the columns of a row are treated: the ones only read are never written back.
    /// </summary>
    public class Comportement
    {
        private readonly Dictionary<string, TypeRW> _Colonnes = new Dictionary<string, TypeRW>();

        public void Force(TypeRW TypeRW, string Colonne)
        {
            _Colonnes[Colonne] = TypeRW;
        }

        public TypeRW Get(string Colonne)
        {
            TypeRW t;
            return _Colonnes.TryGetValue(Colonne, out t) ? t : TypeRW.ReadWrite;
        }
    }
}
