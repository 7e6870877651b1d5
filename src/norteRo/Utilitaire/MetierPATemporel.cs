/*
 * Recomputes purchase prices for articles that have had stock movements or sales since a reference
 * date. ReCalCul collects those articles, then streams all their movements in one ordered query,
 * one article after another. Each row updates a running stock quantity and value held in local
 * variables. These variables are passed by ref to _DefMiseJour, which prices each outflow at the
 * current average, and to _TraiementDetEnplus, which retries outflows that found too little stock.
 * When the article changes, SendModification sends the changed detail prices and the new article
 * average to the replicator, logs them, and resets the shared state.
 */
using RepCommon;
using RepGestionBase;
using Replication = RepGestionBase.Replication;
using RepGestionSQL;
using System;
using System.Collections.Generic;
using System.Text;
using TemplateObjet.API;

namespace norteRo.Utilitaire
{
    /// <summary>
    /// Holds no state of its own: all running totals live in ReCalCul and are passed by ref to the
    /// private helpers.
    /// </summary>
    public class MetierPATemporel
    {
        /// <summary>
        ///  Permet de fiabiliser le PRMP suite à la mise en place de la notion de PRMP temporel. 
        /// </summary>
        /// <param name="ContexteMetier">Contexte TLR</param>
        /// <param name="dateRef">Date des mouvements à prendre en compte. Par défaut les 18 mois</param>
        public void ReCalCul(ContexteMetier ContexteMetier, DateTime? dateRef = null, bool recalculRF = true)
        {
            // Only runs when the context reports IsTLR; otherwise nothing is read or sent.
            if (!ContexteMetier.IsTLR) { return; }
            // Everything logged through ContexteMetier.Logs during the run, including the
            // SendModification entries, happens inside this log scope.
            using (var log = ContexteMetier.UseLog("PA-Temp"))
            {
                // When no date is given, or the date is before 1980, the window is 3*365/2.0 =
                // 547.5 days back from now. The UNION query then removes duplicate article numbers
                // across detmvt, mvtdet and detvte.
                List<long> list = new List<long>();
                if (dateRef == null || dateRef < new DateTime(1980, 1, 1))
                    dateRef = DateTime.Now.AddDays(-3 * 365 / 2.0); // on prend en compte les 18 derniers mois

                // On prend en compte les articles on ont eu des mouvements ces 18 derniers mois
                list = ContexteMetier.SqlQueryListInt64(
                    $"SELECT no_article FROM detmvt WHERE t_lastmodif >= '{StringSQL.FormatSQLDate((DateTime)dateRef)}' and t_flag_type <= 127 " +
                    $"UNION SELECT no_article FROM mvtdet WHERE t_lastmodif >= '{StringSQL.FormatSQLDate((DateTime)dateRef)}' " +
                    $"UNION SELECT no_article FROM detvte WHERE t_lastmodif >= '{StringSQL.FormatSQLDate((DateTime)dateRef)}'");

                // Builds one UNION ALL query in which every source row gets a numeric type code
                // (-1 to 6) read by the switch below. Every branch exposes the same nine columns
                // in the same order.
                var sql = new StringBuilder();
                // The outer select fixes the column names that the reader callback looks up with
                // GetOrdinal.
                sql.Append("SELECT type, no, paht, qte, datevaleur, keytlr, no_magasin, no_article, pamp FROM (");

                // On récupère le PA actuelle de l'article
                sql.AppendFormat("SELECT -1 as type, 0 as no, d.pa as paht, 1 as qte, '1900-01-01'::date as datevaleur, 0 as keytlr, d.no_magasin, d.no_article, d.pamp as pamp\r\n" +
                                 "FROM article as d \r\nWHERE d.no_article IN({0})", StringSQL.GenerationIN(list));
                // The type -1 branch above gives one row per article, holding its current pa and
                // pamp with qte 1 and a 1900-01-01 value date. That date sorts it ahead of real
                // movements, so the type -1 row normally seeds dernierpa and pampold first. Next
                // come type 0 rows: detmvt lines with t_flag_type <= 127 and t_maj = 2, valued at
                // their own pa.
                sql.Append(" UNION ALL ");

                // On récupère les réceptions & SF & FI (pour prendre en compte les suppressions/modifications en cours)  
                sql.AppendFormat("SELECT 0 as type, no_detmvt as no, d.pa as paht, d.qt_liv as qte, e.date_ent as datevaleur, e.keytlr as keytlr, e.no_magasin, d.no_article, 0 as pamp\r\n" +
                                 "FROM detmvt as d \r\nLEFT JOIN ligmvt AS l USING(no_ligmvt)\r\nLEFT JOIN entmvt As e USING(no_entmvt)\r\n" +
                                 "WHERE d.t_flag_type <= 127 and d.t_maj = 2 and d.no_article IN({0})", StringSQL.GenerationIN(list));
                // Type 1 rows are detmvt lines with t_flag_type from 128 to 255, excluding 133 and
                // 134, which go to type 2.
                sql.Append(" UNION ALL ");

                // On récupère les transfert
                sql.AppendFormat("SELECT 1 as type, no_detmvt as no, d.pa as paht, d.qt_liv as qte, e.date_ent as datevaleur, e.keytlr as keytlr, e.no_magasin, d.no_article, 0 as pamp  \r\n" +
                                 "FROM detmvt as d \r\nLEFT JOIN ligmvt AS l USING(no_ligmvt)\r\nLEFT JOIN entmvt As e USING(no_entmvt)\r\n" +
                                 "WHERE d.t_flag_type > 127 and d.t_flag_type < 256 and d.t_maj = 2 and NOT(t_flag_type >= 133 and t_flag_type <= 134) and d.no_article IN({0})",
                                 StringSQL.GenerationIN(list));
                // Type 2 rows are detmvt lines with t_flag_type 133 or 134. How they are valued
                // depends on recalculRF.
                sql.Append(" UNION ALL ");

                // On récupère les SI + FI (optionnel)  || On est obligé de prendre les FI vu qu'ils sont modifiable en cours de route
                sql.AppendFormat("SELECT 2 as type, no_detmvt as no, d.pa as paht, d.qt_liv as qte, e.date_ent as datevaleur, e.keytlr as keytlr, e.no_magasin, d.no_article, 0 as pamp  \r\n" +
                                 "FROM detmvt as d \r\nLEFT JOIN ligmvt AS l USING(no_ligmvt)\r\nLEFT JOIN entmvt As e USING(no_entmvt)\r\n" +
                                 "WHERE d.t_flag_type >= 133 and d.t_flag_type <= 134 and d.t_maj = 2 and d.no_article IN({0})",
                                 StringSQL.GenerationIN(list));
                // Type 3 rows are sale lines. Their current price is the line's pamp, and their
                // keytlr comes from the ligvte line rather than the header.
                sql.Append(" UNION ALL ");

                // On récupère les ventes serveur
                sql.AppendFormat("SELECT 3 as type, no_detvte as no, pamp as paht, d.qt_vte as qte, d.date_vte as datevaleur, l.keytlr as keytlr, e.no_magasin, d.no_article, 0 as pamp  \r\n" +
                                 "FROM detvte as d \r\nLEFT JOIN ligvte AS l USING(no_ligvte)\r\nLEFT JOIN entvte As e USING(no_entvte) \r\n" +
                                 "WHERE d.maj = 2 and d.no_article IN({0})", StringSQL.GenerationIN(list));
                // Types 4, 5 and 6 all come from mvtdet and differ only in the t_typeent value
                // substituted for {1}. Their quantity is qt_mvt * t_sens, so the sign is already
                // applied.
                sql.Append(" UNION ALL ");

                // On récupère les entrée/sortie/ajustement d'inventaire serveur
                sql.AppendFormat("SELECT 4 as type, no_mvtdet as no, d.paht as paht, d.qt_mvt * d.t_sens as qte, d.t_datevaleur as datevaleur, e.keytlr as keytlr, e.no_magasin, d.no_article, 0 as pamp  \r\n" +
                                 "FROM mvtdet as d \r\nLEFT JOIN mvtlig AS l USING(no_mvtlig)\r\nLEFT JOIN mvtmagasin As e USING(no_mvtmagasin) \r\n" +
                                 "WHERE d.t_maj = 2 and d.t_typeent = {1} and d.no_article IN({0})", StringSQL.GenerationIN(list), 64);
                // Type 5 uses t_typeent 128 and is treated like a type 0 receipt in the switch.
                sql.Append(" UNION ALL ");

                // On récupère les commandes serveur  ( pour prendre en compte les suppressions/modifications en cours)  
                sql.AppendFormat("SELECT 5 as type, no_mvtdet as no, d.paht as paht, d.qt_mvt * d.t_sens as qte, d.t_datevaleur as datevaleur, e.keytlr as keytlr, e.no_magasin, d.no_article, 0 as pamp  \r\n" +
                                 "FROM mvtdet as d \r\nLEFT JOIN mvtlig AS l USING(no_mvtlig)\r\nLEFT JOIN mvtmagasin As e USING(no_mvtmagasin) \r\n" +
                                 "WHERE d.t_maj = 2 and d.t_typeent = {1} and d.no_article IN({0})", StringSQL.GenerationIN(list), 128);

                // Type 6 uses t_typeent 192 and is treated like type 1 in the switch.
                sql.Append(" UNION ALL ");
                // On récupère les transferts serveur
                sql.AppendFormat("SELECT 6 as type, no_mvtdet as no, d.paht as paht, d.qt_mvt * d.t_sens as qte, d.t_datevaleur as datevaleur, e.keytlr as keytlr, e.no_magasin, d.no_article, 0 as pamp  \r\n" +
                                 "FROM mvtdet as d \r\nLEFT JOIN mvtlig AS l USING(no_mvtlig)\r\nLEFT JOIN mvtmagasin As e USING(no_mvtmagasin) \r\n" +
                                 "WHERE d.t_maj = 2 and d.t_typeent = {1} and d.no_article IN({0})", StringSQL.GenerationIN(list), 192);

                // The order is essential: rows are grouped by article so that each article is
                // finished before the next starts. Within an article, rows replay in value date,
                // then keytlr, then row id order, so the running average is built chronologically.
                sql.Append(") as liste ORDER BY no_article, datevaleur, keytlr, no");

                // Running state for the current article, shared by the callback and the helpers.
                // qtetotal and valeurtotal are the stock quantity and value, dernierpa the last
                // nonzero purchase price, and pampold the article's stored pamp used to detect a
                // change.
                long? no_article = null;
                long? no_magasin = null;
                int qtetotal = 0;
                Decimal valeurtotal = 0;
                Decimal dernierpa = 0;
                Decimal pampold = 0;

                // detmodif collects priced outflows to write back. detenplus queues outflows that
                // could not be priced yet because stock was too low, kept in arrival order.
                List<Infos> detmodif = new List<Infos>();
                List<Infos> detenplus = new List<Infos>();

                // The streaming reader runs on a separate connection. The queries and replication
                // sends made from the callback, through SendModification, go through
                // ContexteMetier.
                using (ContexteMetier ContexteMetierNEW = ContexteMetier.GetNewConnexion())
                {
                    // On file dans l'ordre d'arrivée, date de valeur et saisie. (important) 
                    ContexteMetierNEW.SQLReader(sql.ToString(), (data) =>
                    {
                        // Zero-quantity rows are dropped before any other handling. The type -1
                        // row always has qte 1, so it is never skipped.
                        int qte = data.DataReader.GetInt32(data.DataReader.GetOrdinal("qte"));
                        if (qte == 0)
                            return;

                        long newarticle = data.DataReader.GetInt64(data.DataReader.GetOrdinal("no_article"));
                        // On the first row no_article is null, so this is true and
                        // SendModification returns immediately. On later changes it flushes the
                        // finished article before the state is switched.
                        if (newarticle != no_article)
                        {
                            SendModification(ContexteMetier, no_article, no_magasin, detenplus, detmodif, ref qtetotal, ref valeurtotal, ref dernierpa, pampold);
                            no_article = newarticle;
                            // The store sent to the replicator is taken from the first row of the
                            // article, normally its type -1 row from the article table.
                            no_magasin = data.DataReader.GetInt64(data.DataReader.GetOrdinal("no_magasin"));
                        }

                        int type = data.DataReader.GetInt32(data.DataReader.GetOrdinal("type"));

                        var paht = data.DataReader.GetDecimal(data.DataReader.GetOrdinal("paht"));
                        // Reads the no column, the id of the detail row. It becomes Infos.No and
                        // the key of any price update.
                        long keytlr = data.DataReader.GetInt64(data.DataReader.GetOrdinal("no"));

                        switch (type)
                        {
                            // Seeds the article state. dernierpa starts from article.pa, and
                            // pampold is kept to compare with the recomputed average.
                            case -1: // valeur actuelle (plan)
                                dernierpa = paht;
                                pampold = data.DataReader.GetDecimal(data.DataReader.GetOrdinal("pamp"));
                                break;



                            // Inflows valued at their own price: add to stock and value. Example:
                            // 10 at 10.5 adds qtetotal 10 and valeurtotal 105.
                            case 0: // reception & SF & FI 
                            case 5: // commande serveur
                                qtetotal += qte;
                                valeurtotal += qte * paht;
                                // type is 2 here only when a type 2 row jumped to case 0 with
                                // recalculRF false. Such a row adds stock and value but neither
                                // updates dernierpa nor releases pending outflows.
                                if (type != 2)
                                {
                                    if (paht != 0)
                                        dernierpa = paht;
                                    // New stock may now cover outflows that were queued earlier,
                                    // so they are retried in order.
                                    _TraiementDetEnplus(ContexteMetier, detenplus, detmodif, ref qtetotal, ref valeurtotal, ref dernierpa);
                                }
                                break;

                            // Outflows, and inflows that carry no price of their own, are valued
                            // at the running average by _DefMiseJour.
                            case 1: // transfert or sortie 
                            case 4:// entrée/sortie/ajust inventaire serveur
                            case 6:// transfert serveur
                                Decimal newpas = 0;
                                // A null result means the movement could not be priced, for
                                // instance an outflow larger than the stock. It is then queued
                                // with NewPA 0, which is replaced when it is retried or when the
                                // article is flushed.
                                if (_DefMiseJour(ContexteMetier, detenplus, detmodif, qte, paht, keytlr, type, ref qtetotal, ref valeurtotal, ref dernierpa, ref newpas) == null)
                                    detenplus.Add(new Infos(newpas, paht, keytlr, type, qte));
                                else if (qte > 0)
                                    _TraiementDetEnplus(ContexteMetier, detenplus, detmodif, ref qtetotal, ref valeurtotal, ref dernierpa);
                                break;


                            // With recalculRF true, type 2 rows are revalued at the average like a
                            // transfer. Otherwise they count as purchases at their own price and
                            // are not rewritten.
                            case 2: // SI (optionnel on voudrais pas qu'il influence le prma mais en raison de leurs modification en cours de route on est obligé de les prendre en compte)
                                if (recalculRF == true)
                                {
                                    goto case 1;
                                }
                                else
                                    goto case 0;


                            // Sale quantities are negated so they act as outflows. Example: a sale
                            // of 3 becomes -3 before going to case 1.
                            case 3: // vente               
                                qte = -qte;
                                goto case 1;
                        }
                    });
                }
                // On applique toutes les modifications
                SendModification(ContexteMetier, no_article, no_magasin, detenplus, detmodif, ref qtetotal, ref valeurtotal, ref dernierpa, pampold);
            }
        }

        /// <summary>
        /// One detail row whose price may be rewritten. NewPA is the computed price, OldPA the
        /// price stored on the row, No the row id, Type the switch code that picks the table, and
        /// Qte the signed quantity.
        /// </summary>
        class Infos
        {
            public decimal NewPA;
            public decimal OldPA;
            public long No;
            public int Type;
            public int Qte;

            public Infos(decimal NewPA, decimal OldPA, long No, int Type, int Qte)
            {
                this.NewPA = NewPA;
                this.OldPA = OldPA;
                this.No = No;
                this.Type = Type;
                this.Qte = Qte;
            }
        }

        /// <summary>
        /// Finishes one article. It prices any still-pending outflows, sends the changed detail
        /// prices and the new average to the replicator, logs each change, then resets the ref
        /// totals and clears both lists for the next article. Without no_article it returns early
        /// and the state is left untouched.
        /// </summary>
        private void SendModification(ContexteMetier ContexteMetier, long? no_article, long? no_magasin, List<Infos> detenplus, List<Infos> detmodif, ref int qtetotal, ref Decimal valeurtotal, ref Decimal dernierpa, Decimal pampold)
        {
            decimal pamp;

            if (!no_article.HasValue)
                return;

            // Outflows that never found enough stock fall back to the last purchase price.
            foreach (Infos infos in detenplus) // on met à jour les articles non flushé au passage
                infos.NewPA = dernierpa;
            detmodif.AddRange(detenplus);

            List<Int64> listdetmvt = new List<Int64>();
            List<Int64> listdetvte = new List<Int64>();
            List<Int64> listmvtdet = new List<Int64>();

            if (no_article.HasValue)
            {
                // On update les tables détails 
                Replication.Instructions liste = new Replication.Instructions();
                // Only types 1, 2, 3, 4 and 6 reach detmodif, because _DefMiseJour is only called
                // from the case 1 path. Each type selects the table and price column of its source
                // row.
                foreach (Infos infos in detmodif)
                {
                    // Rows whose price is unchanged produce neither an instruction nor a log
                    // entry.
                    if (infos.NewPA == infos.OldPA)
                        continue;

                    switch (infos.Type)
                    {
                        case 1: // transfert or sortie
                        case 2:
                            liste.Add(new Replication.InsUpdateMagic("detmvt", new Replication.Field("pa", infos.NewPA), infos.No));
                            listdetmvt.Add(infos.No);
                            continue;
                        case 3: // vente
                            liste.Add(new Replication.InsUpdateMagic("detvte", new Replication.Field("pamp", infos.NewPA), infos.No));
                            listdetvte.Add(infos.No);
                            continue;
                        case 4:// entrée/sortie/ajust inventaire serveur
                        case 6:// transfert serveur
                            {
                                liste.Add(new Replication.InsUpdateMagic("mvtdet", new Replication.Field("paht", infos.NewPA), infos.No));
                                listmvtdet.Add(infos.No);
                            }
                            continue;
                    }
                }

                if (liste.Count != 0)
                {
                    // Detail updates are sent as one batch addressed to the article's store.
                    ContexteMetier.SendToReplicateur(100, liste, Constantes.RepPriorities.Important, Constantes.JobTypes.Client, new string[] { no_magasin.ToString() });

                    // Log des modif de PA des détails 
                    if (listdetmvt.Count > 0)
                    {
                        // Builds one log line for the detmvt rows changed for this article.
                        var chaine = "";
                        ContexteMetier.SQLReader(
                            $"SELECT distinct code_modele, n1.libelle, n2.libelle, n3.libelle, n4.libelle, lt.libelle, e.code_ent, col.libelle, ma.code_magasin, e.flag_type, e.date_ent\r\n" +
                            $"FROM modele as m \r\n" +
                            $"LEFT JOIN critmod as c USING(no_modele)\r\n" +
                            $"LEFT JOIN niveau1 as n1 USING(no_niveau1)\r\n" +
                            $"LEFT JOIN niveau2 as n2 USING(no_niveau2)\r\n" +
                            $"LEFT JOIN niveau3 as n3 USING(no_niveau3)\r\n" +
                            $"LEFT JOIN niveau4 as n4 USING(no_niveau4)\r\n" +
                            $"LEFT JOIN article as a USING(no_critmod)\r\n" +
                            $"LEFT JOIN magasin as ma USING(no_magasin)\r\n" +
                            $"LEFT JOIN libtaille as lt USING(no_libtaille)\r\n" +
                            $"LEFT JOIN detmvt as d USING(no_article)\r\n" +
                            $"LEFT JOIN ligmvt as l USING(no_ligmvt)\r\n" +
                            $"LEFT JOIN entmvt as e USING(no_entmvt)\r\n" +
                            $"LEFT JOIN collection as col on(col.no_collection = e.no_collection)\r\n" +
                            $"WHERE d.no_detmvt IN({StringSQL.GenerationIN(listdetmvt)})\r\n" +
                            $"ORDER BY e.date_ent, e.code_ent\r\n",
                            (data) =>
                            {
                                // The first row also supplies the article header: model code and
                                // size label in upper case with the four level labels between
                                // them. Later rows only add their document part.
                                int colnb = 0;
                                if (chaine == "")
                                    chaine = $"{FormatString.SansChaineVide(new string[] { data.DataReader.GetString(colnb++).ToUpper(), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++) })}-{data.DataReader.GetString(colnb++).ToUpper()} : ";
                                // The header may have consumed columns 0 to 5, so the index is set
                                // to 6 for the document columns whatever branch ran.
                                colnb = 6;
                                chaine += string.Format("[{3}] {0} {1} (mag : {2}), ", ProcedureFormatage.PCode(null, null, data.DataReader.GetInt64(colnb++)), data.DataReader.GetString(colnb++).ToUpper(), data.DataReader.GetInt32(colnb++), ((TypeMvt)data.DataReader.GetInt32(colnb++)).ToString());
                            });
                        // Each document part ends with ", ". The trim removes the separator after
                        // the last one.
                        ContexteMetier.Logs.Info(chaine.TrimEnd(',', ' '));
                    }

                    if (listmvtdet.Count > 0)
                    {
                        // Same log format for mvtdet rows, with the movement subtype shown through
                        // TypeUniversalMvt.
                        var chaine = "";
                        ContexteMetier.SQLReader(
                            $"SELECT distinct code_modele, n1.libelle, n2.libelle, n3.libelle, n4.libelle, lt.libelle, e.code_ent, col.libelle, ma.code_magasin, e.soustype, e.datevaleur\r\n" +
                            $"FROM modele as m \r\n" +
                            $"LEFT JOIN critmod as c USING(no_modele)\r\n" +
                            $"LEFT JOIN niveau1 as n1 USING(no_niveau1)\r\n" +
                            $"LEFT JOIN niveau2 as n2 USING(no_niveau2)\r\n" +
                            $"LEFT JOIN niveau3 as n3 USING(no_niveau3)\r\n" +
                            $"LEFT JOIN niveau4 as n4 USING(no_niveau4)\r\n" +
                            $"LEFT JOIN article as a USING(no_critmod)\r\n" +
                            $"LEFT JOIN magasin as ma USING(no_magasin)\r\n" +
                            $"LEFT JOIN libtaille as lt USING(no_libtaille)\r\n" +
                            $"LEFT JOIN mvtdet as d USING(no_article)\r\n" +
                            $"LEFT JOIN mvtlig as l USING(no_mvtlig)\r\n" +
                            $"LEFT JOIN mvtmagasin as e USING(no_mvtmagasin)\r\n" +
                            $"LEFT JOIN collection as col on(col.no_collection = e.no_collection)\r\n" +
                            $"WHERE d.no_mvtdet IN({StringSQL.GenerationIN(listmvtdet)})\r\n" +
                            $"ORDER BY e.datevaleur, e.code_ent\r\n",
                            (data) =>
                            {
                                int colnb = 0;
                                if (chaine == "")
                                    chaine = $"{FormatString.SansChaineVide(new string[] { data.DataReader.GetString(colnb++).ToUpper(), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++) })}-{data.DataReader.GetString(colnb++).ToUpper()} : ";
                                colnb = 6;
                                chaine += string.Format("{3} {0} {1} (mag : {2}), ", ProcedureFormatage.PCode(null, null, data.DataReader.GetInt64(colnb++)), data.DataReader.GetString(colnb++).ToUpper(), data.DataReader.GetInt32(colnb++), ((Metier.Mouvement.MetierMvt.TypeUniversalMvt)data.DataReader.GetInt32(colnb++)).ToString());
                            });
                        ContexteMetier.Logs.Info(chaine.TrimEnd(',', ' '));
                    }

                    if (listdetvte.Count > 0)
                    {
                        // Same log format for sale rows: ticket reference, sale date, store and
                        // till.
                        var chaine = "";
                        ContexteMetier.SQLReader(
                            $"SELECT distinct code_modele, n1.libelle, n2.libelle, n3.libelle, n4.libelle, lt.libelle, l.no_ligvte, e.date_vte, ma.code_magasin, e.caisse\r\n" +
                            $"FROM modele as m \r\n" +
                            $"LEFT JOIN critmod as c USING(no_modele)\r\n" +
                            $"LEFT JOIN niveau1 as n1 USING(no_niveau1)\r\n" +
                            $"LEFT JOIN niveau2 as n2 USING(no_niveau2)\r\n" +
                            $"LEFT JOIN niveau3 as n3 USING(no_niveau3)\r\n" +
                            $"LEFT JOIN niveau4 as n4 USING(no_niveau4)\r\n" +
                            $"LEFT JOIN article as a USING(no_critmod)\r\n" +
                            $"LEFT JOIN magasin as ma USING(no_magasin)\r\n" +
                            $"LEFT JOIN libtaille as lt USING(no_libtaille)\r\n" +
                            $"LEFT JOIN detvte as d USING(no_article)\r\n" +
                            $"LEFT JOIN ligvte as l USING(no_ligvte)\r\n" +
                            $"LEFT JOIN entvte as e USING(no_entvte)\r\n" +
                            $"WHERE d.no_detvte IN({StringSQL.GenerationIN(listdetvte)})\r\n" +
                            $"ORDER BY e.date_vte, e.caisse\r\n",
                            (data) =>
                            {
                                int colnb = 0;
                                if (chaine == "")
                                    chaine = $"{FormatString.SansChaineVide(new string[] { data.DataReader.GetString(colnb++).ToUpper(), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++) })}-{data.DataReader.GetString(colnb++).ToUpper()} : ";
                                colnb = 6;
                                chaine += $"[Vente] {ProcedureFormatage.PFormatNF525DocumentTicket(null, null, data.DataReader.GetInt64(colnb++))} {data.DataReader.GetDateTime(colnb++):d} (mag : {data.DataReader.GetInt32(colnb++)} caisse {data.DataReader.GetInt32(colnb++)}), ";
                            });
                        ContexteMetier.Logs.Info(chaine.TrimEnd(',', ' '));
                    }
                }

                // On modifie le prmp
                pamp = Math.Round(qtetotal != 0 && valeurtotal != 0 ? Math.Abs(valeurtotal / qtetotal) : dernierpa, 4); // dernierpa :' il n'y a plus d'articles dans le stock on calcul le pamp en fonction du dernier prix d'achat
                // The article is only updated and logged when the rounded average differs from the
                // stored pamp.
                if (no_article.HasValue && pampold != pamp)
                {
                    Replication.Fields updates = new Replication.Fields();
                    updates.Add(new Replication.Field("pamp", pamp));
                    // With no stock left, pa is also reset to the last purchase price.
                    if (qtetotal == 0)
                        updates.Add(new Replication.Field("pa", dernierpa));

                    ContexteMetier.SendToReplicateur(new Replication.InsUpdateMagic("article", updates.ToArray(), no_article.Value), Constantes.RepPriorities.Important, Constantes.JobTypes.Client);

                    // Logs the old and new pamp with the article's store code.
                    var chaine = "";
                    ContexteMetier.SQLReader(
                        $"SELECT distinct code_modele, n1.libelle, n2.libelle, n3.libelle, n4.libelle, lt.libelle, code_magasin\r\n" +
                        $"FROM modele as m \r\n" +
                        $"LEFT JOIN critmod as c USING(no_modele)\r\n" +
                        $"LEFT JOIN niveau1 as n1 USING(no_niveau1)\r\n" +
                        $"LEFT JOIN niveau2 as n2 USING(no_niveau2)\r\n" +
                        $"LEFT JOIN niveau3 as n3 USING(no_niveau3)\r\n" +
                        $"LEFT JOIN niveau4 as n4 USING(no_niveau4)\r\n" +
                        $"LEFT JOIN article as a USING(no_critmod)\r\n" +
                        $"LEFT JOIN magasin as ma USING(no_magasin)\r\n" +
                        $"LEFT JOIN libtaille as lt USING(no_libtaille)\r\n" +
                        $"WHERE a.no_article IN({no_article})\r\n",
                        (data) =>
                        {
                            int colnb = 0;
                            if (chaine == "")
                                chaine = $"{FormatString.SansChaineVide(new string[] { data.DataReader.GetString(colnb++).ToUpper(), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++), data.DataReader.GetString(colnb++) })}-{data.DataReader.GetString(colnb++).ToUpper()} : ";
                            colnb = 6;
                            chaine += $"PAMP Fixé à {pamp:0.0000} (mag : {data.DataReader.GetInt32(colnb++)}) à la place de {pampold:0.0000}";
                        });
                    ContexteMetier.Logs.Info(chaine);
                }
            }
            // Resets the ref totals so the next article starts from an empty stock. pampold is
            // passed by value and is replaced by the next type -1 row.
            qtetotal = 0;
            valeurtotal = 0;
            dernierpa = 0;

            detmodif.Clear();
            detenplus.Clear();
        }

        /// <summary>
        /// Prices one movement at the current average and applies it to the running stock. It
        /// returns the created Infos, which is already added to detmodif, or null when the movement
        /// cannot be priced yet.
        /// </summary>
        private Infos _DefMiseJour(ContexteMetier ContexteMetier, List<Infos> detenplus, List<Infos> detmodif, int qte, decimal paht, long no, int type, ref int qtetotal, ref Decimal valeurtotal, ref Decimal dernierpa, ref Decimal newpas)
        {
            // Returns null for zero or for an outflow bigger than the stock. Example: stock 5 and
            // qte -8 give null, so the movement stays pending.
            if (qte == 0 || (qte < 0 && Math.Abs(qte) > qtetotal))
                return null;

            // Restocking from zero uses the last purchase price, and any leftover value is
            // discarded.
            if (qte > 0 && qtetotal == 0)
            {
                newpas = dernierpa;
                valeurtotal = 0;
            }
            else
                newpas = Math.Abs(Math.Round(valeurtotal / qtetotal, ContexteMetier.UserParams.LocalComportement.TailleDecimal));
            qtetotal += qte;
            valeurtotal += newpas * qte;
            // Clears the rounding residue when stock reaches zero. Example: 3 units worth 10
            // priced at 3.33 leave 0.01, which is reset to 0.
            if (qtetotal == 0)
                valeurtotal = 0;

            Infos detutil = new Infos(newpas, paht, no, type, qte);
            detmodif.Add(detutil);
            return detutil;
        }

        /// <summary>
        /// Retries queued outflows in arrival order after the stock has grown. It stops at the
        /// first one that still cannot be priced, so later ones never jump ahead of it.
        /// </summary>
        private void _TraiementDetEnplus(ContexteMetier ContexteMetier, List<Infos> detenplus, List<Infos> detmodif, ref int qtetotal, ref Decimal valeurtotal, ref Decimal dernierpa)
        {
            if (detenplus.Count == 0)
                return;

            // Priced entries are removed after the loop because detenplus cannot change while
            // foreach is walking it. The Infos written to detmodif is the new one built by
            // _DefMiseJour.
            List<Infos> detrem = new List<Infos>();
            foreach (Infos infos in detenplus)
            {
                Decimal newpas = 0;
                if (_DefMiseJour(ContexteMetier, detenplus, detmodif, infos.Qte, infos.OldPA, infos.No, infos.Type, ref qtetotal, ref valeurtotal, ref dernierpa, ref newpas) == null)
                    break;
                detrem.Add(infos);
            }

            foreach (var item in detrem)
                detenplus.Remove(item);
        }
    }
}
