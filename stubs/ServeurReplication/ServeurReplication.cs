// Stand-in for the replication server. The program sends it its batches of RepGestionBase.Replication
// instructions; the real server applies them on the head base and on the stores' bases. This stand-in applies each
// batch to the program's own PostgreSQL database, in one transaction, new ids coming from the table's sequence
// (no_<table> bigserial), and answers with the success code and the ids given, or with the error code and its text.
// Other commands sent to the server are not carried out: it answers them with the error code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;
using RepClient;
using RepCommon;
using RepGestionBase.Replication;
using RepGestionSQL;

namespace ReplicationTCP
{
    public static class ServeurReplication
    {
        public static RepMessage Appliquer(ISqlConnectionsPool Pool, IEnumerable<Instruction> Instructions)
        {
            Dictionary<MagicNumber, long> nouveaux = new Dictionary<MagicNumber, long>();
            NoReturns retours = new NoReturns();
            try
            {
                using (NpgsqlConnection c = Pool.Ouvrir())
                using (NpgsqlTransaction t = c.BeginTransaction())
                {
                    foreach (Instruction i in Instructions)
                    {
                        if (i.Erreur)
                            _Appliquer(c, i, nouveaux, retours);
                        else
                        {
                            using (NpgsqlCommand sp = new NpgsqlCommand("SAVEPOINT instruction", c))
                                sp.ExecuteNonQuery();
                            try
                            {
                                _Appliquer(c, i, nouveaux, retours);
                            }
                            catch (PostgresException)
                            {
                                using (NpgsqlCommand sp = new NpgsqlCommand("ROLLBACK TO SAVEPOINT instruction", c))
                                    sp.ExecuteNonQuery();
                            }
                        }
                    }
                    t.Commit();
                }
            }
            catch (Exception ex)
            {
                return new RepMessage { AnswerCode = Constantes.AnswerCode.CodeErreur, StrErr = ex.Message };
            }
            foreach (KeyValuePair<MagicNumber, long> n in nouveaux)
                n.Key.Id = n.Value;
            return new RepMessage { AnswerCode = Constantes.AnswerCode.CodeOk, StrErr = retours.ToXml() };
        }

        /// <summary>
        /// A command other than a batch of instructions: the stand-in carries out none.
        /// </summary>
        public static RepMessage Commande(string Commande, string Donnees)
        {
            return new RepMessage { AnswerCode = Constantes.AnswerCode.CodeErreur, StrErr = "Commande inconnue du serveur de réplication : " + Commande };
        }

        private static void _Appliquer(NpgsqlConnection c, Instruction i, Dictionary<MagicNumber, long> Nouveaux, NoReturns Retours)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand("", c))
            {
                if (i is InstructionSQL)
                {
                    cmd.CommandText = ((InstructionSQL)i).Sql;
                    object[] valeurs = ((InstructionSQL)i).Valeurs ?? new object[0];
                    for (int n = 0; n < valeurs.Length; n++)
                        cmd.Parameters.AddWithValue("p" + n, valeurs[n] ?? DBNull.Value);
                    cmd.ExecuteNonQuery();
                }
                else if (i is InstructionInsert)
                {
                    InstructionInsert ins = (InstructionInsert)i;
                    cmd.CommandText = ins.Fields.Length == 0
                        ? string.Format("INSERT INTO {0} DEFAULT VALUES RETURNING no_{0}", i.Table)
                        : string.Format("INSERT INTO {0} ({1}) VALUES ({2}) RETURNING no_{0}", i.Table,
                            string.Join(", ", ins.Fields.Select(f => f.Colonne)), _Valeurs(cmd, ins.Fields, Nouveaux, false));
                    long id = Convert.ToInt64(cmd.ExecuteScalar());
                    Retours.Ids.Add(id);
                    if (ins.MagicNumber != null)
                        Nouveaux[ins.MagicNumber] = id;
                }
                else if (i is InstructionUpdate)
                {
                    InstructionUpdate up = (InstructionUpdate)i;
                    cmd.CommandText = string.Format("UPDATE {0} SET {1} WHERE no_{0} = {2}", i.Table,
                        _Valeurs(cmd, up.Fields, Nouveaux, true),
                        _Parametre(cmd, up.MagicNumber != null ? (object)up.MagicNumber : up.Id, Nouveaux));
                    cmd.ExecuteNonQuery();
                }
                else if (i is InstructionDelete)
                {
                    cmd.CommandText = string.Format("DELETE FROM {0} WHERE no_{0} = {1}", i.Table, _Parametre(cmd, ((InstructionDelete)i).Id, Nouveaux));
                    cmd.ExecuteNonQuery();
                }
                else if (i is InsertOrUpdateWhere)
                {
                    InsertOrUpdateWhere iu = (InsertOrUpdateWhere)i;
                    cmd.CommandText = string.Format("UPDATE {0} SET {1} WHERE {2}", i.Table, _Valeurs(cmd, iu.Fields, Nouveaux, true), iu.Where);
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        List<Field> champs = new List<Field>(iu.Fields);
                        foreach (Match m in Regex.Matches(iu.Where, @"(\w+)\s*=\s*'?([^'\s]+)'?"))
                            champs.Add(new Field(m.Groups[1].Value, m.Groups[2].Value));
                        cmd.Parameters.Clear();
                        cmd.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", i.Table,
                            string.Join(", ", champs.Select(f => f.Colonne)), _Valeurs(cmd, champs, Nouveaux, false));
                        cmd.ExecuteNonQuery();
                    }
                }
                else if (i is InstMajDetvteMagic)
                {
                    // The sale line moves the stock of its article, counts in its sales day, and is marked applied (once).
                    cmd.CommandText = "UPDATE article SET stock = stock - d.qt_vte FROM detvte AS d WHERE d.no_detvte = @no AND d.maj <> @maj AND article.no_article = d.no_article; "
                        + "UPDATE entvte SET n_maj = n_maj + 1 WHERE no_entvte = (SELECT l.no_entvte FROM detvte AS d JOIN ligvte AS l ON(l.no_ligvte = d.no_ligvte) WHERE d.no_detvte = @no AND d.maj <> @maj); "
                        + "UPDATE detvte SET maj = @maj WHERE no_detvte = @no";
                    cmd.Parameters.AddWithValue("no", ((InstMajDetvteMagic)i).No_Detvte);
                    cmd.Parameters.AddWithValue("maj", (int)RepGestionBase.TypesMaj.Automatic);
                    cmd.ExecuteNonQuery();
                }
                else
                    throw new NotSupportedException("Instruction inconnue du serveur de réplication : " + i.GetType().Name);
            }
        }

        private static string _Valeurs(NpgsqlCommand Cmd, IEnumerable<Field> Fields, Dictionary<MagicNumber, long> Nouveaux, bool Affectation)
        {
            return string.Join(", ", Fields.Select(f => (Affectation ? f.Colonne + " = " : "") + _Parametre(Cmd, f.Valeur, Nouveaux)));
        }

        /// <summary>
        /// Adds the value as a parameter of unknown type (the database gives it the column's type) and returns its name.
        /// </summary>
        private static string _Parametre(NpgsqlCommand Cmd, object Valeur, Dictionary<MagicNumber, long> Nouveaux)
        {
            string nom = "@p" + Cmd.Parameters.Count;
            object v;
            if (Valeur == null || Valeur is DBNull || Field.Nil.Equals(Valeur))
                v = DBNull.Value;
            else if (Valeur is MagicNumber)
            {
                MagicNumber m = (MagicNumber)Valeur;
                long id;
                if (Nouveaux.TryGetValue(m, out id))
                    v = id.ToString(CultureInfo.InvariantCulture);
                else if (m.Id.HasValue)
                    v = m.Id.Value.ToString(CultureInfo.InvariantCulture);
                else
                    throw new InvalidOperationException("Ligne inconnue du lot : " + m);
            }
            else if (Valeur is DateTime)
                v = ((DateTime)Valeur).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            else if (Valeur is bool)
                v = (bool)Valeur ? "true" : "false";
            else if (Valeur.GetType().IsEnum)
                v = Convert.ToInt64(Valeur).ToString(CultureInfo.InvariantCulture);
            else
                v = Convert.ToString(Valeur, CultureInfo.InvariantCulture);
            Cmd.Parameters.Add(new NpgsqlParameter(nom, NpgsqlDbType.Unknown) { Value = v });
            return nom;
        }
    }
}
