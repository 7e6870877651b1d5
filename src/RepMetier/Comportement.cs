using System.Collections.Generic;
using System.Linq;

namespace RepMetier
{
    /// <summary>
    /// How the columns of a row are treated: the ones only read are never written back.
    /// </summary>
    public class Comportement
    {
        private readonly Dictionary<string, TypeRW> _Colonnes = new Dictionary<string, TypeRW>();
        private readonly IEnumerable<string> _ColonnesLigne = new string[0];

        public Comportement()
        {
        }

        /// <summary>
        /// The behaviour of a row whose columns are given.
        /// </summary>
        public Comportement(IEnumerable<string> ColonnesLigne)
        {
            _ColonnesLigne = ColonnesLigne;
        }

        /// <summary>
        /// The columns of the row that are written back.
        /// </summary>
        public IEnumerable<string> GetListChampRW()
        {
            return _ColonnesLigne.Where(c => Get(c) != TypeRW.Read && !c.Contains(".")).ToList();
        }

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
