using System.Globalization;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Morceaux de SQL des mises à jour de fichiers.
    /// </summary>
    public static class ChaineSQL
    {
        /// <summary>
        /// La condition « le code (de cet alias de la table code) est un code article » : pas un code partiel.
        /// </summary>
        public static string RetourWhereArticle(this string Alias)
        {
            return Alias + ".type <> 2";
        }

        /// <summary>
        /// Le texte formaté, les nombres écrits comme SQL les lit.
        /// </summary>
        public static string StringFormat(this string Format, params object[] Args)
        {
            return string.Format(CultureInfo.InvariantCulture, Format, Args);
        }
    }
}
