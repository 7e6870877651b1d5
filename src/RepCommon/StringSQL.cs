using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RepCommon
{
    /// <summary>
    /// The forms in which values are written into SQL text and read back from it.
    /// </summary>
    public static class StringSQL
    {
        private static readonly string[] _FormatsDate = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF" };

        /// <summary>
        /// A date as SQL reads it inside quotes: yyyy-MM-dd.
        /// </summary>
        public static string FormatSQLDate(DateTime Date)
        {
            return Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A date and time as SQL reads it inside quotes: yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public static string FormatSQLDateTime(DateTime Date)
        {
            return Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a date written by FormatSQLDate or FormatSQLDateTime (or by the database's readers).
        /// </summary>
        public static DateTime FromSQLDateTime(string Date)
        {
            return DateTime.ParseExact(Date.Trim(), _FormatsDate, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        /// <summary>
        /// The unquoted comma list of the values, for SQL IN(...); NULL (matching nothing) when there is none.
        /// </summary>
        public static string GenerationIN<T>(IEnumerable<T> Valeurs)
        {
            return _Liste(Valeurs.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The quoted comma list of the values, for SQL IN(...); NULL (matching nothing) when there is none.
        /// </summary>
        public static string GenerationINCote(IEnumerable<string> Valeurs)
        {
            return _Liste(Valeurs.Select(v => "'" + v.Replace("'", "''") + "'"));
        }

        private static string _Liste(IEnumerable<string> Valeurs)
        {
            string l = string.Join(",", Valeurs);
            return l == "" ? "NULL" : l;
        }
    }
}
