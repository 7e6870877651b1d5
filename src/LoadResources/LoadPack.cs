using System;
using System.Globalization;

namespace LoadResources
{
    /// <summary>
    /// Language pack of the program: the texts are written in French, the pack's language, so a text translates to itself.
    /// </summary>
    public static class LoadPack
    {
        private static readonly CultureInfo _CurrentCulture = new CultureInfo("fr-FR");

        public static CultureInfo CurrentCulture
        {
            get { return _CurrentCulture; }
        }

        /// <summary>
        /// The program's name, as its messages give it.
        /// </summary>
        public static string ProductName
        {
            get { return typeof(LoadPack).Assembly.GetName().Name; }
        }

        public static string Translate(this string Texte)
        {
            return Texte;
        }

        /// <summary>
        /// The translated text, formatted with the arguments.
        /// </summary>
        public static string StringFormat(string Texte, params object[] Args)
        {
            return string.Format(CurrentCulture, Translate(Texte), Args);
        }

        public static string StringFormat(IFormatProvider Format, string Texte, params object[] Args)
        {
            return string.Format(Format, Translate(Texte), Args);
        }
    }
}
