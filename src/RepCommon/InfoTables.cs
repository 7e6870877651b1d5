/*
 * Reads, once at construction and over the given connection, every column of the tables in schema
 * "public" from information_schema.columns, and keeps them in Colonnes grouped by table name.
 */
using System.Collections.Generic;
using Npgsql;

namespace RepCommon
{
    /// <summary>
    /// The description of a database's schema: the columns of each table, read from information_schema.
    /// </summary>
    public class InfoTables
    {
        public readonly Dictionary<string, List<string>> Colonnes = new Dictionary<string, List<string>>();

        public InfoTables(NpgsqlConnection Connexion)
        {
            // The ORDER BY keeps each table's list in the columns' declared order, so
            // Colonnes["t"] for t(a, b) is ["a", "b"].
            using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT table_name, column_name FROM information_schema.columns WHERE table_schema = 'public' ORDER BY table_name, ordinal_position", Connexion))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
                while (r.Read())
                {
                    List<string> l;
                    // A table's first row creates its list, and the rows that follow append to it.
                    if (!Colonnes.TryGetValue(r.GetString(0), out l))
                        Colonnes[r.GetString(0)] = l = new List<string>();
                    l.Add(r.GetString(1));
                }
        }
    }
}
