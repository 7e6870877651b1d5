/*
 * Applies a file staged in the ent…bar header tables and their …code line tables to stock data.
 * The file can be a reception, a reception on orders, a supplier return or a price change. MAJBar
 * picks the table stem and log tag from the type, then takes one of two paths. The first marks
 * sale-store rows of a sale header for a price change. The second streams the file's lines sorted
 * by model into MetierEntrer headers, one per supplier where needed, each built by addenteteMAJBar
 * from the staging header row. Both paths run in the context's transaction, mark the staging
 * header done and queued for replication, then commit, or roll back on an exception. The private
 * properties at the end map the entry kind to cde or mvt table names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LoadResources;
using logger;
using System.Security.Cryptography;
using System.Data;
using TemplateObjet.API;
using RepGestionBase;
using RepMetier;
using RepCommon;
using RepGestionSQL;
using TemplateObjet;
using static RepCommon.Constantes;
using RepGestionBase.Replication;

namespace norteRo.Metier.Mouvement
{
    public partial class MetierEntrer : CMetier, IOptionOArondi
    {
        #region Mise à jour sur les bars
        /// <summary>
        /// Mise à jour d'un fichier lu par les bars :
        /// réception, réception sur commandes, retour fournisseur ou changement de prix
        /// </summary>
        /// <param name="NoEntBar"> Le numéro de l'entete à mettre a jour</param>
        /// <param name="ForceMaj"> flag pour forcer la mise à jour </param>
        public static ULogInfo MAJBar(string Type, ContexteReplicateur ContexteMetier, long NoEntBar, bool ForceMaj, Dictionary<string, string> ListNo_Fournisseurs)
        {
            // Type is lowercased first, so matching ignores case. fileblock is the table stem; for
            // "reccde" it becomes "rec", because receptions on orders use the same
            // entrecbar/reccode tables as plain receptions. For example "RecCde" gives Type
            // "reccde" and fileblock "rec", so lines come from reccode.
            Type = Type.ToLower();
            string fileblock = Type;
            string optionCloture = "";
            string uselogMsg = "";
            switch (Type)
            {
                case "reccde":
                    uselogMsg = "MAJ-RCDE";
                    fileblock = "rec";
                    optionCloture = "CloRCDE";
                    break;
                case "rec":
                    uselogMsg = "MAJ-MVT";
                    optionCloture = "CloMVT";
                    break;
                case "mvt":
                    uselogMsg = "MAJ-RF";
                    optionCloture = "CloRF";
                    break;
                case "prix":
                    uselogMsg = "MAJ-CHCP";
                    optionCloture = "CloCHCP";
                    break;
                default:
                    // Any other type only logs a warning and returns at once: no log scope, no
                    // transaction and no write.
                    ContexteMetier.Logs.Warning(LoadPack.Translate("Type de mise à jour inconnu : " + Type));
                    return new ULogInfo(ContexteMetier.Logs);
            }

            // The log tag chosen above scopes every message of the update, including the closing
            // message and the ULogInfo built from this log at the end of both branches.
            using (ContexteMetier.UseLog(uselogMsg, true, true))
            {
                // These two stay null for every type but "prix". A non-null no_soldeentete later
                // sends the run into the sale-header branch instead of the movement branch.
                long? no_soldeentete = null;
                int? ndemarque = null;
                ULog ulog = ContexteMetier.Logs;
                // Stays null unless a reception on orders has at least one linked order header.
                // Later code tests null against set to decide whether a header is built from the
                // staging row and how lines are routed.
                MetierRecCde metierreccde = null;
                switch (Type)
                {
                    case "reccde":
                        ulog.Info(LoadPack.Translate("Mise à jour du fichier réception sur commandes"));
                        // The linked order headers come from lienrecbar for this staging header.
                        // When the list is empty, metierreccde stays null and the file is handled
                        // by a header that addenteteMAJBar builds from entrecbar.
                        List<long> listNoentcde = ContexteMetier.SqlQueryListInt64(string.Format(
                                                        @"SELECT no_entcde 
                                                    FROM lienrecbar AS l 
                                                    WHERE no_entrecbar = {0}", NoEntBar));

                        if (listNoentcde.Count > 0)
                        {
                            metierreccde = new MetierRecCde();
                            metierreccde.AddEntCde(ContexteMetier, listNoentcde);
                            // The receiving store is taken from the entrecbar row of this staging
                            // header.
                            metierreccde.SetMagasinReception(
                            (long?)ContexteMetier.SQLReader(string.Format("SELECT no_magasin FROM entrecbar WHERE no_entrecbar = {0}", NoEntBar)));
                            // A header is built from the same staging row only to copy its memo,
                            // label, entry date, collection and PA coefficient onto the
                            // order-reception object. That object is then typed mvtLivCde.
                            MetierEntrer metierentrer = addenteteMAJBar(Type, ContexteMetier, NoEntBar, null);
                            metierreccde.SetAllMemo(metierentrer.GetAllMemo());
                            metierreccde.SetAllLibelle(metierentrer.GetAllLibelle());
                            metierreccde.SetAllDateEnt(metierentrer.GetAllDateEnt());
                            metierreccde.SetDefautNoCollection((long)metierentrer.GetAllNoCollection());
                            metierreccde.SetAllCoefPa(metierentrer.GetAllCoefPa());
                            metierreccde.SetAllFlagType(TypeMvt.mvtLivCde);
                        }
                        break;
                    case "rec":
                        ulog.Info(LoadPack.Translate("Mise à jour du fichier réception"));
                        break;
                    case "mvt":
                        ulog.Info(LoadPack.Translate("Début de la mise à jour du fichier retour fournisseur"));
                        break;
                    case "prix":
                        ulog.Info(LoadPack.Translate("Mise à jour du fichier de changement de prix"));
                        // The sale header and markdown number are read from entprixbar. When
                        // no_soldeentete is null, the movement branch below handles the price file
                        // instead.
                        ContexteMetier.SQLReader(string.Format("SELECT no_soldeentete AS e_no_soldeentete, ndemarque AS e_ndemarque FROM entprixbar WHERE no_entprixbar = {0}", NoEntBar),
                                                                delegate (SQLReaderResult data)
                                                                {
                                                                    no_soldeentete = data.GetIntDB("e_no_soldeentete");
                                                                    ndemarque = data.GetIntDB("e_ndemarque");
                                                                });
                        break;
                }
                #region premier select
				//ssi changement de prix
                if (no_soldeentete != null)
                {
                    // The query joins each staged code to its model and size. It then reaches the
                    // article of that model and size in every store that has a soldemagasin row
                    // for this sale header. Quarantined stores are left out, and an entprixbar row
                    // with no store matches all stores.
                    StringBuilder sqlbar = new StringBuilder();
                    sqlbar.AppendFormat(@"SELECT DISTINCT 
                                        t.no_{0}code AS t_no_code, t.code AS t_code, cc.no_critmod as cc_no_critmod, cc.no_libtaille as cc_no_libtaille, ", fileblock);
					if (Type == "prix")
						sqlbar.Append(@"t.pv AS t_pv, a.pva as t_pva, ");
					// When partial bar codes are enabled, a staged code also matches a type 2 code
					// equal to it minus its last character. For example, a staged '12345' can
					// match code '1234'. min(c.code) keeps the smallest matching code.
					sqlbar.AppendFormat(
						@"(SELECT min(c.code) FROM code AS c WHERE (c.code = t.code AND {0}) {1})  AS c_code, ", "c".RetourWhereArticle(), (ContexteMetier.UserParams.LocalComportement.ParamCodeBarres.Partiel ? "or (c.code = substr(t.code ,1 , length(btrim(t.code)) - 1) and c.type = 2)" : ""));
					sqlbar.Append(@"a.no_article AS a_no_article, no_soldemagasin as sm_no_soldemagasin, a.no_magasin as a_no_magasin, 
									mag.code_magasin AS mag_codemag, ");
					sqlbar.AppendFormat(
							@"c.type, mod.code_modele, n1.libelle AS niv1, n2.libelle AS niv2, n3.libelle AS niv3, n4.libelle AS niv4, lt.libelle AS taille, (SELECT COUNT(*) FROM code AS c1 WHERE c1.code = c.code AND ({0})) AS cpt, marq.no_marque as marq_no_marque, mag.nom as magnom, mag.ville, mag.t_nomsociete ", "c1".RetourWhereArticle());
					sqlbar.AppendFormat(
						@", crit.pm as crit_pm, (SELECT array_accum(no_article) FROM article as aa WHERE aa.no_critmod = a.no_critmod and aa.no_magasin = a.no_magasin) as aa_article ");
					sqlbar.AppendFormat(
							@"FROM {0}code AS t ", fileblock);
					sqlbar.AppendFormat(
							@"LEFT JOIN ent{0}bar AS entt USING(no_ent{0}bar)", fileblock);
					sqlbar.AppendFormat(@"LEFT JOIN code AS c ON ((c.code = t.code AND {0}) {1}) ", "c".RetourWhereArticle(), (ContexteMetier.UserParams.LocalComportement.ParamCodeBarres.Partiel ? "or (c.code = substr(t.code ,1 , length(btrim(t.code)) - 1) and c.type = 2)" : ""));
					sqlbar.Append(@"LEFT JOIN critcode AS cc ON (cc.no_code = c.no_code) ");
                    sqlbar.Append(@"LEFT JOIN soldeentete AS se USING(no_soldeentete) ");
                    sqlbar.Append(@"LEFT JOIN soldemagasin AS sm USING(no_soldeentete) ");
                    sqlbar.Append(@"LEFT JOIN article AS a ON (a.no_critmod = cc.no_critmod AND a.no_libtaille = cc.no_libtaille AND sm.no_magasin = a.no_magasin) ");
                    sqlbar.Append(@"LEFT JOIN critmod AS crit ON (cc.no_critmod = crit.no_critmod) ");
					sqlbar.Append(@"LEFT JOIN niveau1 AS n1 ON (n1.no_niveau1 = crit.no_niveau1) ");
					sqlbar.Append(@"LEFT JOIN niveau2 AS n2 ON (n2.no_niveau2 = crit.no_niveau2) ");
					sqlbar.Append(@"LEFT JOIN niveau3 AS n3 ON (n3.no_niveau3 = crit.no_niveau3) ");
					sqlbar.Append(@"LEFT JOIN niveau4 AS n4 ON (n4.no_niveau4 = crit.no_niveau4) ");
					sqlbar.Append(@"LEFT JOIN libtaille AS lt ON (lt.no_libtaille = cc.no_libtaille) ");
					sqlbar.Append(@"LEFT JOIN modele AS mod ON (crit.no_modele = mod.no_modele) ");
					sqlbar.Append(@"LEFT JOIN magasin AS mag ON (sm.no_magasin = mag.no_magasin) ");
                    sqlbar.Append(@"LEFT JOIN marque AS marq ON (marq.no_marque = mod.no_marque) ");
                    sqlbar.AppendFormat(@"WHERE t.no_ent{0}bar = {1} AND t.quarantaine = {2} and mag.quarantaine = 0 and (sm.no_magasin = entt.no_magasin or entt.no_magasin is null)", fileblock, NoEntBar, (int)TypeQuarantaine.normal);
                    // Unless ForceMaj is set, only lines never applied or that failed before are
                    // read, so a rerun skips lines already done. ForceMaj reprocesses every line
                    // in normal quarantine.
                    if (!ForceMaj)
                        sqlbar.AppendFormat(@"AND ( t.maj = '{0}' OR t.maj = '{1}' ) ", (int)ResultMAJ.NonEffectuer, (int)ResultMAJ.Erreur);
                    sqlbar.Append(" ORDER BY cc.no_critmod, cc.no_libtaille");

                    // The closing handler is attached to the transaction before anything is queued
                    // or saved. Each branch attaches it once per call.
                    ContexteMetier.Transaction(true).EvCloture += ContexteMetier_EvCloture;
                    // insmag keeps one instruction batch per store id, so each store only receives
                    // its own soldemagasin updates. insallmag carries the staging header's status
                    // update.
                    RepGestionBase.Replication.Instructions insallmag = new RepGestionBase.Replication.Instructions();
                    Dictionary<long, RepGestionBase.Replication.Instructions> insmag = new Dictionary<long, RepGestionBase.Replication.Instructions>();
                    try
                    {
                        // Rows are streamed from a separate connection while the instructions are
                        // built in memory. Nothing is sent to the replicator until the reader has
                        // finished.
                        using (var Conn = ContexteMetier.GetNewConnexion())
                        {
                            Conn.SQLReader(sqlbar.ToString(), delegate (SQLReaderResult data)
                            {
                                // Codes that resolved to no article in a matching store produce no
                                // instruction.
                                if (data.GetInt64DB("a_no_article") == null) //code sans article : rien à démarquer
                                    return;
                                long no_article = data.DataReader.GetInt64(data.DataReader.GetOrdinal("a_no_article"));
                                // The batch for a store is created the first time one of its
                                // articles appears.
                                if (!insmag.ContainsKey(data.GetInt64DB("a_no_magasin").Value))
                                    insmag[data.GetInt64DB("a_no_magasin").Value] = new RepGestionBase.Replication.Instructions();

                                // For each article, an insert-or-update on soldemagasin, keyed by
                                // this sale header and the article, sets flag to the combined
                                // femP, femM, femR, femB, femC, femE and femF bits.
                                insmag[data.GetInt64DB("a_no_magasin").Value].Add(new RepGestionBase.Replication.InsertOrUpdateWhere("soldemagasin",
                                                        new RepGestionBase.Replication.FieldValue("flag",
                                                            (int)(Flag.femP | Flag.femM | Flag.femR | Flag.femB | Flag.femC | Flag.femE | Flag.femF)),
                                                        TemplateObjet.API.API.StringFormat("no_soldeentete = {0} AND no_article = {1}",
                                                            no_soldeentete, no_article)));
                            });
                        }

                        // Each store's batch is sent as a Magasin job addressed to that store id
                        // alone. If no row had an article, no store job is sent and only the
                        // header update follows.
                        foreach (var o in insmag)
                            ContexteMetier.SendToReplicateur(100, o.Value, RepPriorities.Normal, JobTypes.Magasin,
                                                                            new string[] { o.Key.ToString() }, false);

                        // The staging header is set to TermineOk and to the replication quarantine
                        // state, then sent with JobTypes.Logiciel and no store list. Commit
                        // follows, so the store jobs and the status change are committed together.
                        insallmag.Add(new RepGestionBase.Replication.InsUpdateMagic("ent" + fileblock + "bar",
                            new RepGestionBase.Replication.Field[] {
                                new RepGestionBase.Replication.Field("maj", (int)ResultMAJ.TermineOk),
                                new RepGestionBase.Replication.Field("quarantaine", (int)TypeQuarantaine.replication) }, NoEntBar));
                        ContexteMetier.SendToReplicateur(100, insallmag, RepPriorities.Normal, JobTypes.Logiciel,
                                                                                null, false);
                        ContexteMetier.Commit();
                    }
                    catch (CancelException)
                    {
                        // A CancelException rolls back without logging. Any other exception is
                        // logged with its full text before the rollback, and the method still
                        // reaches the final message.
                        ContexteMetier.RollBack();
                    }
                    catch (Exception e)
                    {
                        ulog.Error(LoadPack.Translate("Annulation de la mise à jour"));
                        ulog.Error(e.ToString());
                        ContexteMetier.RollBack();
                    }

                }
                //entrée marchandise
                else
                {
                    // dicFournisseur keeps one header per supplier id, so models from the same
                    // supplier share a header even when their lines are not next to each other.
                    // Key 0 holds the header built from the staging row.
                    Dictionary<long, MetierEntrer> dicFournisseur = new Dictionary<long, MetierEntrer>();
                    MetierEntrer metierentrer = null;
                    var bEt = false;
                    // Without linked orders, the header type decides whether lines are split by
                    // supplier. Deliveries (mvtLivMAJBar), returns (mvtRetourMAJBar) and price
                    // changes (mvtChgCHMAJBar) are split, because addenteteMAJBar gives them no
                    // supplier. Other types keep the single header and its supplier. With linked
                    // orders, the order-reception object is used as is and bEt stays false.
                    if (metierreccde == null)
                    {
                        metierentrer = addenteteMAJBar(Type, ContexteMetier, NoEntBar, null);
                        bEt = metierentrer.GetAllMvtFlagType() == TypeMvt.mvtLivMAJBar ||
                            metierentrer.GetAllMvtFlagType() == TypeMvt.mvtRetourMAJBar ||
                            metierentrer.GetAllMvtFlagType() == TypeMvt.mvtChgCHMAJBar;
                        if (bEt)
                            dicFournisseur.Add(0, metierentrer);
                    }
                    else
                        metierentrer = metierreccde;

                    StringBuilder sqlbar = new StringBuilder();
                    sqlbar.AppendFormat(
                        @"SELECT DISTINCT t.no_{0}code AS t_no_code, t.code AS t_code, ", fileblock);
                    // Every type yields the same column aliases, so the row callback reads the
                    // same names for all types. Returns and outgoing movements force the file
                    // prices to 0 so the article price is used: pamp for returns, pa for outgoing
                    // movements, pa_hc otherwise.
                    switch (Type)
                    {
                        case "reccde":
                        case "rec":
                            sqlbar.Append(@"t.qte_d AS t_qte_d, t.qte_m AS t_qte_m, t.pa AS t_pa, t.pv AS t_pv, a.pa_hc AS a_pa, ");
                            break;
                        case "mvt":
                            sqlbar.Append(@"t.qte_d AS t_qte_d, t.qte_m AS t_qte_m, 0 AS t_pa, 0 AS t_pv,  ");
                            switch (metierentrer.GetAllMvtFlagType())
                            {
                                case TypeMvt.mvtRetourMAJBar:
                                    sqlbar.Append(@"a.pamp AS a_pa, ");
                                    break;
                                case TypeMvt.mvtSorMAJBar:
                                    sqlbar.Append(@"a.pa AS a_pa, ");
                                    break;
                                default:
                                    sqlbar.Append(@"a.pa_hc AS a_pa, ");
                                    break;
                            }
                            break;
                        case "prix":
                            // A price change uses the article stock as its quantity and the file's
                            // selling price. sm_no_soldemagasin is a typed NULL so the callback
                            // can read that column for "prix" rows.
                            sqlbar.Append(@"a.stock AS t_qte_d, 0 AS t_qte_m, 0 AS t_pa, t.pv AS t_pv, a.pa_hc AS a_pa, NULL::bigint AS sm_no_soldemagasin,");
                            break;
                        default:
                            break;
                    }

                    sqlbar.AppendFormat(
                        @"(SELECT min(c.code) FROM code AS c WHERE (c.code = t.code AND {0}) {1})  AS c_code, ", "c".RetourWhereArticle(), (ContexteMetier.UserParams.LocalComportement.ParamCodeBarres.Partiel ? "or (c.code = substr(t.code ,1 , length(btrim(t.code)) - 1) and c.type = 2)" : ""));
                    sqlbar.Append(@"cc.no_critmod AS cc_no_critmod, cc.no_libtaille AS cc_no_libtaille, ");
                    sqlbar.Append(@"a.no_article AS a_no_article, mag.code_magasin AS mag_codemag, a.stock AS a_stock, ");
                    sqlbar.Append(@"a.pva AS pt_pv, lfm.nofournisseur AS lfm_no_fournisseur, ");
                    sqlbar.AppendFormat(
                        @"c.type, mod.code_modele, n1.libelle AS niv1, n2.libelle AS niv2, n3.libelle AS niv3, n4.libelle AS niv4, lt.libelle AS taille, (SELECT COUNT(*) FROM code AS c1 WHERE c1.code = c.code AND ({0})) AS cpt, marq.no_marque as marq_no_marque, mag.nom as magnom, mag.ville, mag.t_nomsociete, a.pvaht AS pt_pvht, crit.pm AS crit_pm ", "c1".RetourWhereArticle());
                    sqlbar.AppendFormat(
                            @"FROM {0}code AS t ", fileblock);
                    sqlbar.AppendFormat(
                        @"LEFT JOIN ent{0}bar AS entt USING(no_ent{0}bar)", fileblock);
					sqlbar.AppendFormat(@"LEFT JOIN code AS c ON ((c.code = t.code AND {0}) {1}) ", "c".RetourWhereArticle(), (ContexteMetier.UserParams.LocalComportement.ParamCodeBarres.Partiel ? "or (c.code = substr(t.code ,1 , length(btrim(t.code)) - 1) and c.type = 2)" : ""));
					sqlbar.Append(@"LEFT JOIN critcode AS cc ON (cc.no_code = c.no_code) ");
                    // The article join takes the staging header's store, or any store when the
                    // header has none. A single staged line can then produce one row per store
                    // that holds that model and size.
                    sqlbar.Append(@"LEFT JOIN article AS a ON (a.no_critmod = cc.no_critmod AND a.no_libtaille = cc.no_libtaille AND (entt.no_magasin = a.no_magasin or entt.no_magasin is null)) ");
                    sqlbar.Append(@"LEFT JOIN critmod AS crit ON (cc.no_critmod = crit.no_critmod) ");
					sqlbar.Append(@"LEFT JOIN niveau1 AS n1 ON (n1.no_niveau1 = crit.no_niveau1) ");
					sqlbar.Append(@"LEFT JOIN niveau2 AS n2 ON (n2.no_niveau2 = crit.no_niveau2) ");
					sqlbar.Append(@"LEFT JOIN niveau3 AS n3 ON (n3.no_niveau3 = crit.no_niveau3) ");
					sqlbar.Append(@"LEFT JOIN niveau4 AS n4 ON (n4.no_niveau4 = crit.no_niveau4) ");
					sqlbar.Append(@"LEFT JOIN libtaille AS lt ON (lt.no_libtaille = cc.no_libtaille) ");
					sqlbar.Append(@"LEFT JOIN modele AS mod ON (crit.no_modele = mod.no_modele) ");
					// The store row is matched either from the staging header or from the article,
					// and quarantined stores are removed by the WHERE clause below.
					sqlbar.Append(@"LEFT JOIN magasin AS mag ON (entt.no_magasin = mag.no_magasin or a.no_magasin = mag.no_magasin) ");
                    sqlbar.Append(@"LEFT JOIN marque AS marq ON (marq.no_marque = mod.no_marque) ");

                    // lfm resolves one supplier per brand. A brand with exactly one joined
                    // lienfourmarque row takes that supplier; otherwise it takes the brand's own
                    // no_fournisseur. A brand with no link still yields one joined row whose
                    // supplier is null, so nofournisseur is null and is resolved later from the
                    // model.
                    sqlbar.Append(@"LEFT JOIN (");
                    sqlbar.Append(@"SELECT DISTINCT ma.no_marque, ");
                    sqlbar.Append(@"(");
                    sqlbar.Append(@"CASE WHEN count(*) = 1 THEN MIN(fm.no_fournisseur) ELSE ma.no_fournisseur END");
                    sqlbar.Append(@") as nofournisseur ");
                    sqlbar.Append(@"FROM marque As ma ");
                    sqlbar.Append(@"LEFT JOIN lienfourmarque fm ON(fm.no_marque = ma.no_marque) ");
                    sqlbar.Append(@"GROUP BY ma.no_marque, ma.no_fournisseur ");
                    sqlbar.Append(@") AS lfm ON(lfm.no_marque = marq.no_marque) ");
                    sqlbar.AppendFormat(
                        @"WHERE t.no_ent{0}bar = {1} AND t.quarantaine = {2} and mag.quarantaine = 0", fileblock, NoEntBar, (int)TypeQuarantaine.normal);

                    if (!ForceMaj)
                        sqlbar.AppendFormat(
                            @" AND ( t.maj = '{0}' OR t.maj = '{1}' ) ", (int)ResultMAJ.NonEffectuer, (int)ResultMAJ.Erreur);

                    // Sorting by model and then size keeps each model's lines together. The
                    // callback finds model changes by comparing each row with the previous one,
                    // and the header saves and supplier switches depend on that order.
                    sqlbar.Append(" ORDER BY cc.no_critmod, cc.no_libtaille");

                    // State shared with the row callback: old_no_critmod is the previous row's
                    // model. ins collects the code price updates plus the final header update,
                    // sent as one batch. diccode holds the models whose code prices were already
                    // queued in the current supplier block.
                    long? old_no_critmod = null;
                    Instruction lines = null;
                    var ins = new RepGestionBase.Replication.Instructions();
                    HashSet<long> diccode = new HashSet<long>();
                    ContexteMetier.Transaction(true).EvCloture += ContexteMetier_EvCloture;
                    try
                    {
                        // hcode collects model ids whose staged code matched no code, so search
                        // codes can be generated in chunks. Being a set, a model repeated across
                        // rows counts once.
                        HashSet<long> hcode = new HashSet<long>();
                        using (var Conn = ContexteMetier.GetNewConnexion())
                        {
                            Conn.SQLReader(sqlbar.ToString(), delegate (SQLReaderResult data)
                            {
                                // Negative quantities are clamped to 0 before the uint cast, and
                                // the cast drops any fraction. For example, -2 gives 0 and 3.7
                                // gives 3.
                                uint qte_d = (uint)Math.Max(0, data.DataReader.GetDecimal(data.DataReader.GetOrdinal("t_qte_d")));
                                uint qte_m = (uint)Math.Max(0, data.DataReader.GetDecimal(data.DataReader.GetOrdinal("t_qte_m")));
                                int no_ope;

                                // For receptions, both quantities positive gives mvtEntRec, only
                                // qte_m gives mvtRetDem, and anything else gives mvtLivRec,
                                // including both at 0. Returns take the header's type and price
                                // changes always use mvtChgCHMAJBar.
                                switch (Type)
                                {
                                    case "rec":
                                        if (qte_m > 0 && qte_d > 0)
                                            no_ope = (int)TypeMvt.mvtEntRec;
                                        else if (qte_m > 0)
                                            no_ope = (int)TypeMvt.mvtRetDem;
                                        else
                                            no_ope = (int)TypeMvt.mvtLivRec;
                                        break;
                                    case "reccde":
                                        // On order receptions with both quantities positive, qte_m
                                        // is folded into qte_d. For example d=3 and m=2 give d=5
                                        // and m=2, typed mvtLivCde. Only qte_m gives mvtLivCdeRet.
                                        if (qte_m > 0 && qte_d > 0)
                                        {
                                            no_ope = (int)TypeMvt.mvtLivCde; //12
                                            qte_d += qte_m;
                                        }
                                        else if (qte_m > 0)
                                            no_ope = (int)TypeMvt.mvtLivCdeRet;
                                        else
                                            no_ope = (int)TypeMvt.mvtLivCde;
                                        break;
                                    case "mvt":
                                        no_ope = (int)metierentrer.GetAllMvtFlagType();
                                        break;
                                    case "prix":
                                        no_ope = (int)TypeMvt.mvtChgCHMAJBar;
                                        break;
                                    default:
                                        return;
                                }
                                // A file price of 0 or null counts as missing. For example t_pa =
                                // 0 with a_pa = 12.50 gives pa = 12.50. For returns and outgoing
                                // movements t_pa is always 0, so the article price selected above
                                // is used.
                                decimal pa;
                                decimal pv;
                                decimal pvht;
                                //Règles pour avoir le bon prix total dans les entrées marchandises
                                if (no_ope == (int)TypeMvt.mvtEntdefKDO) //Dans le cas des entrées kdo le pa est 0
                                    pa = 0m;
                                else
                                    if (data.GetDecimalDB("t_pa") != null && data.GetDecimalDB("t_pa").Value != 0)//pa venant du fichier 
                                    pa = data.DataReader.GetDecimal(data.DataReader.GetOrdinal("t_pa"));
                                else
                                    pa = data.DataReader.GetDecimal(data.DataReader.GetOrdinal("a_pa")); //pa article

                                // The selling price follows the same rule with the article's pva
                                // as fallback. pvht is always the article's pvaht and never comes
                                // from the file.
                                if (data.GetDecimalDB("t_pv") != null && data.GetDecimalDB("t_pv").Value != 0)//pv venant du fichier 
                                    pv = data.DataReader.GetDecimal(data.DataReader.GetOrdinal("t_pv"));
                                else
                                    pv = data.DataReader.GetDecimal(data.DataReader.GetOrdinal("pt_pv"));//pv article
                                pvht = data.DataReader.GetDecimal(data.DataReader.GetOrdinal("pt_pvht"));

                                // On order receptions with the AncienFournisseur setting, every
                                // line keeps the header's supplier. Otherwise the supplier comes
                                // from the brand resolution in the query and may be null here.
                                long? no_fournisseur;
                                if (Type == "reccde" && ContexteMetier.UserParams.LocalComportement.AncienFournisseur)
                                    no_fournisseur = metierentrer.GetAllNoFournisseur();
                                else
                                    no_fournisseur = data.GetInt64DB("lfm_no_fournisseur");
                                //si changement de four ou changement de collection
                                if (old_no_critmod != data.GetInt64DB("cc_no_critmod") &&
                                    ((old_no_critmod != null && metierentrer.GetAllNoFournisseur() != no_fournisseur) ||
                                   (old_no_critmod != null && metierentrer.GetAllNoCollection() != data.GetInt64DB("crit_pm"))))
                                {
                                    // When a new model starts and its supplier or its collection
                                    // (crit_pm) differs from the current header, that header is
                                    // saved first. For example, models 10, 10, 11 with model 11
                                    // from another supplier save the header holding model 10's
                                    // lines. The first row never saves, because old_no_critmod is
                                    // still null.
                                    metierentrer.SetAllFlagMaj(default(OpMaj));
                                    metierentrer.Sauvegarde(ContexteMetier, true);
                                }

                                //changement de four
                                if (old_no_critmod != data.GetInt64DB("cc_no_critmod") &&
                                    ((old_no_critmod != null && metierentrer.GetAllNoFournisseur() != no_fournisseur) ||
                                        old_no_critmod == null)) //premier critmod
                                {
                                    // On the first model or a supplier change, the set of priced
                                    // models is reset. Split headers then switch to the header of
                                    // the row's supplier, creating it through addenteteMAJBar on
                                    // first use. A single header just lends its own supplier to
                                    // the line.
                                    diccode.Clear();
                                    if (bEt)
                                    {
                                        if (no_fournisseur == null)
                                        {
                                            // A null supplier is looked up from the model through
                                            // its brand's supplier links, falling back to the
                                            // model's own supplier. The header from the staging
                                            // row is then registered under key 0 if it is not
                                            // there yet.
                                            no_fournisseur = (long?)ContexteMetier.SqlQueryValue(string.Format(@"SELECT no_fournisseur FROM(
                                        SELECT DISTINCT   m.no_critmod, CASE WHEN 1 >=count(lfm.no_fournisseur) THEN lfm.no_fournisseur ELSE m.no_Fournisseur END AS no_fournisseur
                                        FROM critmod as m LEFT JOIN modele AS mo ON(m.no_modele = mo.no_modele) LEFT JOIN lienfourmarque AS lfm ON(lfm.no_marque = mo.no_marque) WHERE m.no_critmod = {0} group by m.no_critmod, lfm.no_fournisseur, m.no_Fournisseur) as req", data.GetInt64DB("cc_no_critmod")));
                                            if (!dicFournisseur.ContainsKey(0))
                                                dicFournisseur.Add(0, metierentrer);
                                        }

                                        if (!dicFournisseur.ContainsKey(no_fournisseur.Value))
                                        {
                                            metierentrer = addenteteMAJBar(Type, ContexteMetier, NoEntBar, no_fournisseur);
                                            dicFournisseur.Add(no_fournisseur.Value, metierentrer);
                                        }
                                        else metierentrer = dicFournisseur[no_fournisseur.Value];
                                    }
                                    else
                                    {
                                        no_fournisseur = metierentrer.GetAllNoFournisseur();
                                    }
                                }
                                //recuperation du compteur a la valeur de la derniere ligne
                                if (metierentrer != metierreccde)
                                    old_no_critmod = data.GetInt64DB("cc_no_critmod");
								// In a header-based run, old_no_critmod was just set to this row's
								// model, so this block runs for each row.
								if (old_no_critmod == data.GetInt64DB("cc_no_critmod"))
								{
									// The model itself is attached to the header on rows whose
									// size id is 1, and on every row for the mvtEntKDO and
									// mvtEntTransKDO types.
									if (data.GetInt64DB("cc_no_libtaille").Value == 1 || metierentrer.GetAllMvtFlagType() == TypeMvt.mvtEntKDO || metierentrer.GetAllMvtFlagType() == TypeMvt.mvtEntTransKDO)
									{
										using (DynamicParameters paramcrit = new DynamicParameters())
										{
											paramcrit.Add("no_critmod", DbType.Int64, data.GetInt64DB("cc_no_critmod"));
											metierentrer.AddCritmod(DBFindPKMagic.GetObject<Critmod>(ContexteMetier, paramcrit), no_fournisseur);
										}
									}
									FlagReception? flagrec;
									// flagrec stays null except for a price-change row that
									// carries no soldemagasin id and has a sale header set. In
									// that case it is the flag of another soldeentete with the
									// same markdown number and model.
									switch (Type)
									{
										case "rec":
										case "reccde":
										case "mvt":
											flagrec = null;
											break;
										case "prix":
											if (data.GetInt64DB("sm_no_soldemagasin").HasValue)
											{
												metierentrer.SetAllNoSoldeMagasin(data.GetInt64DB("sm_no_soldemagasin").Value, data.GetInt64DB("a_no_article").Value);
												flagrec = null;
											}
											else
											{
												flagrec = no_soldeentete == null ? null : (FlagReception?)ContexteMetier.SQLReader(string.Format("SELECT flag FROM soldeentete WHERE no_soldeentete <> {0} AND ndemarque = {1} and no_critmod = {2}", no_soldeentete, ndemarque, data.GetInt64DB("cc_no_critmod").Value), r => (FlagReception?)r.DataReader.GetInt32(0));
											}
											break;
										default:
											flagrec = null;
											break;
									}
									// Size id 100 is recorded as 1 on every header type except
									// mvtReassortSDRDefMAJBar.
									long libtaille = data.GetInt64DB("cc_no_libtaille").Value;
									if (libtaille == 100 && metierentrer.GetAllMvtFlagType() != TypeMvt.mvtReassortSDRDefMAJBar)
										libtaille = 1;
									// Lines with an article are added per article and store code,
									// with 0 when the store row is missing. The header is flagged
									// femC when IsMagasinCentral returns true for that store and
									// article. A line is skipped only when a flag was read and
									// HasNotFlag(fmrP | fmrB) is false. Lines without an article
									// are added by model id with no store code.
									if (data.GetInt64DB("a_no_article") != null)
									{
										long codemag = data.GetInt64DB("mag_codemag").GetValueOrDefault();
										tlDefCentrale tl = new tlDefCentrale();
										tl.Magasin = codemag;
										tl.Article = data.GetInt64DB("a_no_article").Value;
										if (ContexteMetier.TypeMagasin.IsMagasinCentral(tl))
											metierentrer.SetAllFlagCentrale(FlagCentrale.femC);
										if (!flagrec.HasValue || flagrec.Value.HasNotFlag(FlagReception.fmrP | FlagReception.fmrB))
											metierentrer.AddSoldeArticle(data.GetInt64DB("a_no_article").Value, libtaille, (uint)no_ope, pv, pa, qte_d, qte_m, 1, flagrec, codemag);
									}
									else
										metierentrer.AddSoldeArticle(data.GetInt64DB("cc_no_critmod").Value, libtaille, (uint)no_ope, pv, pa, qte_d, qte_m, 1, flagrec, null);
								}
                                //ligne bleu
                                if (bEt && metierentrer.GetAllMvtFlagType() != TypeMvt.mvtChgCHMAJBar)
                                {
                                    // Split headers, except price changes, also maintain the code
                                    // table. An unknown staged code creates a code through
                                    // NouveauCode with the line's prices and supplier. Model 1 is
                                    // given a bare Critmod with that id instead of a fetched one.
                                    Critmod crit = null;
                                    if (data.GetStringDB("c_code") == null)
                                    {
                                        if (data.GetInt64DB("cc_no_critmod").Value != 1)
                                        {
                                            crit = new Critmod();
                                            using (DynamicParameters param = new DynamicParameters())
                                            {
                                                param.Add("no_critmod", DbType.Int64, data.GetInt64DB("cc_no_critmod"));
                                                crit.Fetch(ContexteMetier, param);
                                            }
                                        }
                                        else crit = new Critmod { No_critmod = 1 };
                                        NouveauCode(pa, pv, "", no_fournisseur.Value, crit, null, null, null, null);
                                    }
                                    else
                                    {
                                        // For a known code, pv, pa and pvht are updated once per
                                        // model within the current supplier block, with single
                                        // quotes doubled in the code text. The statement joins ins
                                        // and is replicated with the final header update.
                                        if (!diccode.Contains(data.GetInt64DB("cc_no_critmod").Value))
                                        {
                                            var ins2 = "update code set pv = {0}, pa = {1}, pvht = {2} where code in( '{3}' )".StringFormat(pv, pa, pvht, data.GetStringDB("c_code").Replace("'", "''"));
                                            ins.Add(ins2);

                                            // On receptions with a supplier and the MAJPATarif
                                            // setting, the tariff lines of this model's code ids
                                            // get the same purchase and selling prices. They are
                                            // limited to the first lienfourmarque row of that
                                            // supplier.
                                            if ((Type == "reccde" || Type == "rec") && no_fournisseur != null && ContexteMetier.UserParams.LocalComportement.MAJPATarif)
                                            {
                                                StringBuilder sqlupdate = new StringBuilder();
                                                List<long> ListNo_codebarre;
                                                int i;
                                                int incr = 100;

                                                ListNo_codebarre = (List<long>)ContexteMetier.SQLReader(
                                                           String.Format("SELECT DISTINCT no_code FROM critcode WHERE no_critmod = {0} AND no_code IN (" +
                                                                             "SELECT no_code FROM code WHERE code = '{1}')",
                                                                               data.GetInt64DB("cc_no_critmod").Value, data.GetStringDB("c_code").Replace("'", "''")),
                                                           delegate (SQLReaderResult data1)
                                                           {
                                                               List<long> List = new List<long>();
                                                               while (data1.DataReader.Read())
                                                                   List.Add(data1.DataReader.GetInt64(0));
                                                               return List;
                                                           }
                                            );

                                                // Ids are split into groups of 100 per UPDATE; for
                                                // example 250 ids give statements of 100, 100 and
                                                // 50. All statements run in one non-replicated call,
                                                // and nothing runs when the list is empty.
                                                for (i = 0; i < ListNo_codebarre.Count; i += incr)
                                                {
                                                    String requete = "";

                                                    requete += "UPDATE lientarifcode SET  ";
                                                    requete += "pxht = " + Constantes.SqlConv(pa, true) + " , pxttc = " + Constantes.SqlConv(pv, true);
                                                    requete += " where code in (" + String.Join(", ", ListNo_codebarre.GetRange(i, Math.Min(incr, ListNo_codebarre.Count - i))) + ") and no_lienfourmarque = ( select no_lienfourmarque from lienfourmarque where no_fournisseur = " + no_fournisseur + " limit 1); ";

                                                    sqlupdate.Append(requete);
                                                }

                                                if (sqlupdate.ToString() != "")
                                                    ContexteMetier.NonQueriesNoReplicate(sqlupdate.ToString());

                                            }
                                            // Marking the model here keeps later sizes of the same
                                            // model, in the same supplier block, from queuing the
                                            // code price update again.
                                            diccode.Add(data.GetInt64DB("cc_no_critmod").Value);
                                        }
                                    }
                                }
                                // With RechercheCritereCodeBarre, the models of unknown codes
                                // (other than model 1) are passed to SearchCodeGenerator each time
                                // 300 distinct ids have gathered. For example, 650 models give
                                // calls of 300 and 300, then 50 after the reader ends.
                                if (ContexteMetier.UserParams.LocalComportement.RechercheCritereCodeBarre)
                                {
                                    if (data.GetStringDB("c_code") == null)
                                    {
                                        Critmod crit = null;
                                        if (data.GetInt64DB("cc_no_critmod").Value != 1)
                                        {
                                            crit = new Critmod();
                                            using (DynamicParameters param = new DynamicParameters())
                                            {
                                                param.Add("no_critmod", DbType.Int64, data.GetInt64DB("cc_no_critmod"));
                                                crit.Fetch(ContexteMetier, param);
                                            }
                                        }
                                        else crit = new Critmod { No_critmod = 1 };
                                        if (crit.No_critmod != 1)
                                        {
                                            hcode.Add(crit.No_critmod.Value);
                                            if (hcode.Count >= 300)
                                            {
                                                SearchCodeGenerator.CreateSearchCodeWithSQL(ContexteMetier, hcode.ToList());
                                                hcode.Clear();
                                            }
                                        }
                                    }
                                }
                            });
                            // The remaining ids, fewer than 300, are flushed once the reader has
                            // finished and the connection is still open.
                            if (hcode.Count > 0)
                                SearchCodeGenerator.CreateSearchCodeWithSQL(ContexteMetier, hcode.ToList());
                        }
                        // Headers left on a supplier or collection change were saved at that
                        // moment; only the header in use after the last row is saved here. The
                        // order-reception object is saved separately, with a null second argument.
                        if (old_no_critmod != null)
                        {
                            metierentrer.SetAllFlagMaj(default(OpMaj));
                            metierentrer.Sauvegarde(ContexteMetier, true);
                        }
                        if (metierreccde != null)
                            metierreccde.Sauvegarde(ContexteMetier, null);

                        // The staging header's status update is appended after the code price
                        // updates, so one Logiciel batch carries both. Commit follows only once
                        // that batch is queued.
                        ins.Add(new RepGestionBase.Replication.InsUpdateMagic("ent" + fileblock + "bar",
                            new RepGestionBase.Replication.Field[] {
                                new RepGestionBase.Replication.Field("maj", (int)ResultMAJ.TermineOk),
                                new RepGestionBase.Replication.Field("quarantaine", (int)TypeQuarantaine.replication) }, NoEntBar));
                        ContexteMetier.SendToReplicateur(100, ins, RepPriorities.Normal, JobTypes.Logiciel, null, false);
                        ContexteMetier.Commit();
                    }
                    catch (CancelException)
                    {
                        // As in the other branch, a CancelException rolls back quietly and any
                        // other exception is logged in full before the rollback.
                        ContexteMetier.RollBack();
                    }
                    catch (Exception e)
                    {
                        ulog.Error(LoadPack.Translate("Annulation de la mise à jour"));
                        ulog.Error(e.ToString());
                        ContexteMetier.RollBack();
                    }
                }
                #endregion
                ulog.Info(LoadPack.Translate("Mise à jour terminée"));
                return SUlogInfo.GetUlogInfo(ulog);
            }
        }
        /// <summary>
        /// Builds a reception header from the staging header row with id NoEntBar; the order
        /// variant reads entrecbar. The type and the row's flag decide the movement type, PA
        /// coefficient and supplier. If no row matches, the header is returned as CreateReception
        /// made it. MAJBar calls it once without a supplier, then with a supplier id for each extra
        /// per-supplier header.
        /// </summary>
        private static MetierEntrer addenteteMAJBar(string Type, ContexteMetier ContexteMetier, long NoEntBar, long? No_Fournisseur)
        {
            string Type2 = Type;
            List<long> allmag = null;
            StringBuilder sql = new StringBuilder();
            sql.Append(@"SELECT e.date AS e_date, e.no_magasin AS e_no_magasin, e.no_collection AS e_no_collection, ");
            sql.Append(@"e.libelle AS e_libelle, e.flag AS e_flag, ");
            switch (Type)
            {
                case "reccde":
                    // Receptions read the coefficient from the file, while returns and price
                    // changes select a constant 1.
                    sql.Append(@"e.coef_pa AS e_coef_pa  ");
                    Type2 = "rec";
                    break;
                case "rec":
                    sql.Append(@"e.coef_pa AS e_coef_pa  ");
                    break;
                case "mvt":
                    sql.Append(@"1 AS e_coef_pa  ");
                    break;
                case "prix":
                    // For price changes, the ids of all non-quarantined stores are loaded up
                    // front, for a staging header that names no store.
                    allmag = ContexteMetier.SqlQueryListInt64("SELECT no_magasin FROM magasin WHERE quarantaine = 0");
                    sql.Append(@"1 AS e_coef_pa ");
                    break;
                default:
                    break;
            }
            sql.AppendFormat(@"FROM ent{0}bar AS e LEFT JOIN magasin AS m ON (e.no_magasin = m.no_magasin) ", Type2);
            sql.AppendFormat(@"WHERE e.no_ent{0}bar = {1}", Type2, NoEntBar);

            MetierEntrer metierentrer = CreateReception(ContexteMetier);
            ContexteMetier.SQLReader(sql.ToString(),
                                                    delegate (SQLReaderResult data)
                                                    {
                                                        string libelle = data.DataReader.GetString(data.DataReader.GetOrdinal("e_libelle"));
                                                        metierentrer.SetAllLibelle(libelle);
                                                        int flag = data.DataReader.GetInt32(data.DataReader.GetOrdinal("e_flag"));
                                                        switch (Type)
                                                        {
                                                            case "reccde":
                                                                // Order receptions log the file label only when a
                                                                // supplier id is passed, so the first call made by
                                                                // MAJBar stays silent.
                                                                metierentrer.AddEntete(data.DataReader.GetInt64(data.DataReader.GetOrdinal("e_no_magasin")), null);
                                                                metierentrer.SetAllFlagType(TypeMvt.mvtCdeMAJBar);
                                                                metierentrer.SetAllCoefPa(data.DataReader.GetDecimal(data.DataReader.GetOrdinal("e_coef_pa")));
                                                                if (No_Fournisseur != null)
                                                                    ContexteMetier.Logs.Info(LoadPack.StringFormat("Mise à jour du fichier «{0}»...", libelle));
                                                                break;
                                                            case "rec":
                                                                metierentrer.AddEntete(data.DataReader.GetInt64(data.DataReader.GetOrdinal("e_no_magasin")), null);
                                                                // A reception whose flag equals mvtLivMAJBar becomes
                                                                // a delivery with coefficient 1 and no supplier,
                                                                // which makes MAJBar split its lines by supplier.
                                                                // Any other flag gives an order-type reception using
                                                                // the file coefficient and the given supplier.
                                                                if (flag == (int)TypeMvt.mvtLivMAJBar)
                                                                {
                                                                    metierentrer.SetAllFlagType(TypeMvt.mvtLivMAJBar);
                                                                    metierentrer.SetAllCoefPa(1m);
                                                                    metierentrer.SetAllNoFournisseur(null);
                                                                    ContexteMetier.Logs.Info(LoadPack.StringFormat("Mise à jour du fichier «{0}»...", libelle));
                                                                }
                                                                else
                                                                {
                                                                    metierentrer.SetAllFlagType(TypeMvt.mvtCdeMAJBar);
                                                                    metierentrer.SetAllCoefPa(data.DataReader.GetDecimal(data.DataReader.GetOrdinal("e_coef_pa")));
                                                                    metierentrer.SetAllNoFournisseur(No_Fournisseur);
                                                                    if (No_Fournisseur != null)
                                                                        ContexteMetier.Logs.Info(LoadPack.StringFormat("Mise à jour du fichier «{0}»...", libelle));
                                                                }
                                                                break;
                                                            case "mvt":
                                                                metierentrer.AddEntete(data.DataReader.GetInt64(data.DataReader.GetOrdinal("e_no_magasin")), null);
                                                                // For movements, any nonzero flag means a return
                                                                // with the same supplier-less setup. A flag of 0 is
                                                                // an outgoing movement using the file coefficient
                                                                // and the given supplier.
                                                                if (flag != 0)
                                                                {
                                                                    metierentrer.SetAllFlagType(TypeMvt.mvtRetourMAJBar);
                                                                    metierentrer.SetAllCoefPa(1m);
                                                                    metierentrer.SetAllNoFournisseur(null);
                                                                    ContexteMetier.Logs.Info(LoadPack.StringFormat("Mise à jour du fichier «{0}»...", libelle));
                                                                }
                                                                else
                                                                {
                                                                    metierentrer.SetAllFlagType(TypeMvt.mvtSorMAJBar);
                                                                    metierentrer.SetAllCoefPa(data.DataReader.GetDecimal(data.DataReader.GetOrdinal("e_coef_pa")));
                                                                    metierentrer.SetAllNoFournisseur(No_Fournisseur);
                                                                    if (No_Fournisseur != null)
                                                                        ContexteMetier.Logs.Info(LoadPack.StringFormat("Mise à jour du fichier «{0}»...", libelle));
                                                                }
                                                                break;
                                                            case "prix":
                                                                // A price change covers the header's store, or every
                                                                // store loaded above when the store column is null.
                                                                long? mag = null;
                                                                if (data.DataReader.IsDBNull(data.DataReader.GetOrdinal("e_no_magasin")) == false)
                                                                    mag = data.DataReader.GetInt64(data.DataReader.GetOrdinal("e_no_magasin"));
                                                                if (mag != null)
                                                                    metierentrer.AddEntete(mag.Value, null);
                                                                else
                                                                {
                                                                    foreach (var no_mag in allmag)
                                                                        metierentrer.AddEntete(no_mag, null);
                                                                }
                                                                metierentrer.SetAllFlagType(TypeMvt.mvtChgCHMAJBar);
                                                                metierentrer.SetAllCoefPa(1m);
                                                                metierentrer.SetAllNoFournisseur(null);
                                                                ContexteMetier.Logs.Info(LoadPack.StringFormat("Mise à jour du fichier «{0}»...", libelle));
                                                                break;
                                                            default:
                                                                break;
                                                        }

                                                        // A null collection takes the CollectionDefaut
                                                        // setting converted to a number, or AnyCollection
                                                        // when that setting is empty.
                                                        metierentrer.SetAllDateEnt(data.DataReader.GetDateTime(data.DataReader.GetOrdinal("e_date")));
                                                        if (data.DataReader.IsDBNull(data.DataReader.GetOrdinal("e_no_collection")))
                                                            if (ContexteMetier.UserParams.LocalComportement.CollectionDefaut == "")
                                                                metierentrer.SetAllNoCollection((long)NumCollO.AnyCollection);
                                                            else
                                                                metierentrer.SetAllNoCollection(Convert.ToInt64(ContexteMetier.UserParams.LocalComportement.CollectionDefaut));
                                                        else
                                                            metierentrer.SetAllNoCollection(data.DataReader.GetInt64(data.DataReader.GetOrdinal("e_no_collection")));
                                                        metierentrer.SetAllNoDoubleMonnaie(null);
                                                        // The header starts with OpMaj -1; MAJBar sets it to
                                                        // default(OpMaj) just before each save.
                                                        metierentrer.SetAllFlagMaj((OpMaj)(-1));
                                                    }
            );
            return metierentrer;
        }
        #endregion

        #region Tables
        /// <summary>
        /// Every entry kind other than Cde maps to the mvt tables and names (entmvt, ligmvt,
        /// detmvt, qt_liv, "mvt"). Only Cde maps to the cde ones.
        /// </summary>
        private string EntTable
        {
            get
            {
                if (_TypeEntrer != TypeEntrer.Cde)
                    return "entmvt";
                return "entcde";
            }
        }

        private string LigTable
        {
            get
            {
                if (_TypeEntrer != TypeEntrer.Cde)
                    return "ligmvt";
                return "ligcde";
            }
        }

        private string DetTable
        {
            get
            {
                if (_TypeEntrer != TypeEntrer.Cde)
                    return "detmvt";
                return "detcde";
            }
        }

        private string QteTable
        {
            get
            {
                if (_TypeEntrer != TypeEntrer.Cde)
                    return "qt_liv";
                return "qt_cde";
            }
        }

        private string TypeText
        {
            get
            {
                if (_TypeEntrer != TypeEntrer.Cde)
                    return "mvt";
                return "cde";
            }
        }

        /// <summary>
        /// Read-only access to the entry kind that the table-name properties above test.
        /// </summary>
        private TypeEntrer TEntrer
        {
            get { return _TypeEntrer; }
        }
        #endregion
    }
}
