/*
 * Purges old quarantined records from a set of tables and stale unreturned vouchers, but only when
 * the context is TLR and no operation with flag 2 remains. Delete checks those conditions, then
 * calls SupTableUnParUn once per table, passing a per-table MasseDelete callback for some tables,
 * and ends with SupBon. Each call sits in its own try block, so a failure on one table is logged
 * as a warning and the remaining tables are still processed. Rows without a callback are removed
 * by sending replication delete instructions through the context.
 */
using System;
using System.Collections.Generic;
using LoadResources;
using RepCommon;
using RepGestionBase;
using Replication = RepGestionBase.Replication;
using RepGestionSQL;

namespace norteRo.Utilitaire
{
    public class MetierSuppressionBASE
    {
        /// <summary>
        /// Runs the whole purge under the "SUP-BASE" log scope, which is disposed at the end of the
        /// using block, including on the early returns.
        /// </summary>
        static public void Delete(ContexteMetier ContexteMetier)
        {
            if (!ContexteMetier.IsTLR)
                return;
            using (ContexteMetier.UseLog("SUP-BASE"))
            {
                // If even one operations row still has flag 2, this call deletes nothing and only
                // logs an info message.
                if ((bool)ContexteMetier.SQLReader("SELECT Count(*) <> 0 FROM operations WHERE flag = 2"))
                {
                    ContexteMetier.Logs.Info("Toutes les opérations en différées ne sont pas traitées. La suppression des données inutiles en automatique est reporté de 24 h ou au prochain redémarrage");
                    return;
                }
                // One instance serves every table, since SupTableUnParUn and SupBon keep no state
                // between calls.
                MetierSuppressionBASE supp = new MetierSuppressionBASE();
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "entech", "t_lastmodif");
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "entmvt", "t_lastmodif");
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "entcde", "t_lastmodif");
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "facture", "t_lastmodif");
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    // The mvtent rows, like the soldeentete, invent and mailing rows below, are
                    // not sent as single delete instructions. Each selected number is handed to
                    // the matching MasseDelete, and SupTableUnParUn logs a failure on one number
                    // without stopping the others.
                    supp.SupTableUnParUn(ContexteMetier, "mvtent", "t_lastmodif", no =>
                    {
                        Metier.Mouvement.MetierMvt.MasseDelete(ContexteMetier, no);
                    });
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "entmvtbar", "t_lastmodif");
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "entprixbar", "t_lastmodif");
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "entrecbar", "t_lastmodif");
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "enttrabar", "t_lastmodif");
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "soldeentete", "t_lastmodif", no =>
                    {
                        Metier.Mouvement.MetierSolde.MasseDelete(ContexteMetier, no);
                    });
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "invent", "t_lastmodif", no =>
                    {
                        Utilitaire.Inventaires.MetierInventaire.MasseDelete(ContexteMetier, no);
                    });
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    supp.SupTableUnParUn(ContexteMetier, "mailing", "t_lastmodif", no =>
                    {
                        Metier.Client.MetierMailing.MasseDelete(ContexteMetier, no);
                    });
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                }
                try
                {
                    // Vouchers are handled last, after every table purge has been attempted.
                    supp.SupBon(ContexteMetier);
                    return;
                }
                catch (Exception ex)
                {
                    ContexteMetier.Logs.Warning(ex);
                    return;
                }
            }
        }

        /// <summary>
        /// Collects the numbers from the no_&lt;table&gt; column of rows whose refdatetable date is
        /// at or before one month ago and whose quarantaine is 1, then deletes them one at a time.
        /// Without a callback, each number becomes its own Instructions batch holding a single
        /// InstructionDelete, sent at once. With a callback, the number is passed to it instead.
        /// The key column is always "no_" plus the table name, so table must have such a column.
        /// </summary>
        private void SupTableUnParUn(ContexteMetier ContexteMetier, string table, string refdatetable, SupMultiligne supmultiligne = null)
        {
            List<long> List = new List<long>();
            // The cutoff uses AddMonths, which clamps to the last day of a shorter month. For
            // example, a run on the 31st compares against the last day of the previous month when
            // that month has 30 days or fewer. All matching numbers are read into List before any
            // delete is sent.
            ContexteMetier.SQLReader("SELECT no_" + table + " FROM " + table + " WHERE " + refdatetable + " <= '" + StringSQL.FormatSQLDate(DateTime.Now.AddMonths(-1)) + "' and quarantaine = 1", (SQLReaderResult data) =>
                    {
                        List.Add(data.DataReader.GetInt64(0));
                    });

            foreach (long id in List)
            {
                // An exception from SendToReplicateur on this branch is not caught here. It ends
                // the loop and reaches the caller's try block, so the later ids of this table stay
                // in place until a later run.
                if (supmultiligne == null)
                {
                    Replication.InstructionDelete id_del = new Replication.InstructionDelete(table, id.ToString());
                    id_del.Erreur = false;
                    Replication.Instructions instructions = new Replication.Instructions();
                    instructions.Add(id_del);
                    ContexteMetier.SendToReplicateur(instructions);
                }
                else
                {
                    try
                    {
                        supmultiligne(id);
                    }
                    catch (Exception ex)
                    {
                        // Callback failures are caught per number, so one bad record does not stop
                        // the rest of the table.
                        ContexteMetier.Logs.Warning(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Selects vouchers of type_bon 1 issued at least twelve months ago with no date_retour,
        /// logs how many were found, and sends all their delete instructions together in one
        /// Instructions collection.
        /// </summary>
        private void SupBon(ContexteMetier ContexteMetier)
        {
            string table = "bon";
            List<long> List = new List<long>();
            ContexteMetier.SQLReader("SELECT no_" + table + " FROM " + table + " WHERE date_emis <= '" + StringSQL.FormatSQLDate(DateTime.Now.AddMonths(-12)) + "' and date_retour is null and type_bon = " + 1, (SQLReaderResult data) =>
            {
                List.Add(data.DataReader.GetInt64(0));
            });

            // The count is logged even when it is zero. The date shown is computed again from
            // DateTime.Now, so it can differ slightly from the query cutoff.
            ContexteMetier.Logs.Info("Suppression de {0} de bons de remise émis avant le {1:d}", List.Count, DateTime.Now.AddMonths(-12));

            Replication.Instructions instructions = new Replication.Instructions();
            foreach (long id in List)
            {
                Replication.InstructionDelete id_del = new Replication.InstructionDelete(table, id.ToString());
                id_del.Erreur = false;
                instructions.Add(id_del);
            }
            // Unlike SupTableUnParUn, every delete goes out in a single call, and the call is made
            // even when the list is empty.
            ContexteMetier.SendToReplicateur(1000, instructions);
        }

        /// <summary>
        /// Callback signature for deleting one record, given its number from the no_&lt;table&gt;
        /// column.
        /// </summary>
        delegate void SupMultiligne(long no);


    }


}
