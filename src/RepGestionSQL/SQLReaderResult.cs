/*
 * Gives the code reading a query's rows the converting reader and typed getters by column name.
 * Each getter looks up the column's position, returns null for SQL NULL and converts any other
 * value, so a missing column name throws instead.
 */
using System.Data.Common;

namespace RepGestionSQL
{
    /// <summary>
    /// The rows of a query, handed to the code that reads them.
    /// </summary>
    public class SQLReaderResult
    {
        public SQLDataReader DataReader { get; private set; }

        public SQLReaderResult(DbDataReader Reader)
        {
            DataReader = new SQLDataReader(Reader);
        }

        public int? GetIntDB(string Colonne)
        {
            int i = DataReader.GetOrdinal(Colonne);
            // Convert runs with the current culture, unlike the reader's own getters.
            return DataReader.IsDBNull(i) ? (int?)null : System.Convert.ToInt32(DataReader.GetValue(i));
        }

        public long? GetInt64DB(string Colonne)
        {
            int i = DataReader.GetOrdinal(Colonne);
            return DataReader.IsDBNull(i) ? (long?)null : System.Convert.ToInt64(DataReader.GetValue(i));
        }

        public decimal? GetDecimalDB(string Colonne)
        {
            int i = DataReader.GetOrdinal(Colonne);
            return DataReader.IsDBNull(i) ? (decimal?)null : System.Convert.ToDecimal(DataReader.GetValue(i));
        }

        public string GetStringDB(string Colonne)
        {
            int i = DataReader.GetOrdinal(Colonne);
            // Goes through the reader's GetString, so numbers and dates come back in Texte's form.
            return DataReader.IsDBNull(i) ? null : DataReader.GetString(i);
        }
    }
}
