using System.Linq;

namespace TemplateObjet.API
{
    /// <summary>
    /// Formatting of the texts shown by the program.
    /// </summary>
    public static class FormatString
    {
        /// <summary>
        /// The text with its first letter in upper case.
        /// </summary>
        public static string UcFirst(string Texte)
        {
            return string.IsNullOrEmpty(Texte) ? "" : char.ToUpper(Texte[0]) + Texte.Substring(1);
        }

        /// <summary>
        /// A label without its "&amp;" accelerator marks ("&amp;&amp;" stays one "&amp;").
        /// </summary>
        public static string FiltreEtCommercial(string Texte)
        {
            return Texte.Replace("&&", "\0").Replace("&", "").Replace("\0", "&");
        }

        /// <summary>
        /// A label in its display casing: first letter upper-case, the rest lower-case.
        /// </summary>
        public static string Style(string Texte)
        {
            string t = (Texte ?? "").Trim().ToLower();
            return t.Length == 0 ? t : char.ToUpper(t[0]) + t.Substring(1);
        }

        /// <summary>
        /// A first name in its display casing: each part (between spaces or hyphens) with an upper-case first letter.
        /// </summary>
        public static string StylePrenom(string Prenom)
        {
            char[] t = (Prenom ?? "").Trim().ToLower().ToCharArray();
            for (int i = 0; i < t.Length; i++)
                if (i == 0 || t[i - 1] == ' ' || t[i - 1] == '-')
                    t[i] = char.ToUpper(t[i]);
            return new string(t);
        }

        /// <summary>
        /// The non-empty parts joined with a space.
        /// </summary>
        public static string SansChaineVide(params string[] Parties)
        {
            return string.Join(" ", Parties.Where(p => p != null && p.Trim() != "").Select(p => p.Trim()));
        }

        /// <summary>
        /// A barcode as it is printed: an EAN-13 in its groups 1-6-6, any other code as it is.
        /// </summary>
        public static string FormatageCodeBarre(string Code)
        {
            if (Code != null && Code.Length == 13 && IsNumeric(Code))
                return Code.Substring(0, 1) + " " + Code.Substring(1, 6) + " " + Code.Substring(7);
            return Code;
        }

        public static bool IsNumeric(string Texte)
        {
            return !string.IsNullOrEmpty(Texte) && Texte.All(char.IsDigit);
        }
    }
}
