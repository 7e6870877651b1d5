using System;
using RepGestionBase;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Les collections (saisons) des bons.
    /// </summary>
    public static class MetierCollection
    {
        /// <summary>
        /// La collection d'un bon qui n'en a pas : celle par défaut des paramètres, sinon la plus récente.
        /// </summary>
        public static long AutoCollection(ContexteMetier ContexteMetier)
        {
            string defaut = ContexteMetier.UserParams.LocalComportement.CollectionDefaut;
            if (!string.IsNullOrEmpty(defaut))
                return Convert.ToInt64(defaut);
            return Convert.ToInt64(ContexteMetier.SqlQueryValue("SELECT max(no_collection) FROM collection") ?? (long)NumCollO.AnyCollection);
        }
    }
}
