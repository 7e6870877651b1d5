using System;
using System.Collections.Generic;
using Npgsql;

namespace LienSGBDM
{
    /// <summary>
    /// Queries of the program's own code whose values are given as parameters (@p0, @p1, ...).
    /// </summary>
    public static class RequeteSQL
    {
        /// <summary>
        /// The rows of a query, each a dictionary of its columns (DBNull read as null).
        /// </summary>
        public static List<Dictionary<string, object>> Lire(string Sql, params object[] Parametres)
        {
            List<Dictionary<string, object>> r = new List<Dictionary<string, object>>();
            Executer(Sql, Parametres, cmd =>
            {
                using (NpgsqlDataReader d = cmd.ExecuteReader())
                    while (d.Read())
                    {
                        Dictionary<string, object> l = new Dictionary<string, object>();
                        for (int i = 0; i < d.FieldCount; i++)
                            l[d.GetName(i)] = d.IsDBNull(i) ? null : d.GetValue(i);
                        r.Add(l);
                    }
            });
            return r;
        }

        /// <summary>
        /// Runs a query and returns its first value (null when none).
        /// </summary>
        public static object Valeur(string Sql, params object[] Parametres)
        {
            object r = null;
            Executer(Sql, Parametres, cmd => { r = cmd.ExecuteScalar(); });
            return r is DBNull ? null : r;
        }

        private static void Executer(string Sql, object[] Parametres, Action<NpgsqlCommand> Action)
        {
            using (NpgsqlConnection c = SGBDM.ListeConnexions.Ouvrir())
            {
                using (NpgsqlCommand cmd = new NpgsqlCommand(Sql, c))
                {
                    for (int i = 0; i < Parametres.Length; i++)
                        cmd.Parameters.AddWithValue("p" + i, Parametres[i] ?? DBNull.Value);
                    Action(cmd);
                }
            }
        }
    }
}
