/*
 * Runs scheduled jobs that read sales days from the entvte table and build an HTML mail body in
 * OutArgs.Message. TacheCronControleVentes only reports sales days still waiting for control.
 * TacheCronMajVentes finds recently modified sales days and widens ParameCaisse.DateDeb/DateFin to
 * cover them. It then passes those parameters to MAJJourneeNF525, re-reads the same rows and
 * reports whether each day is now up to date. MAJJourneeNF525.MettreAJour must run first, because
 * its private steps all read the _Ulog, _Magasin and _WhereCaisse fields it fills.
 */
using System;
using System.Collections.Generic;
using System.Text;

using LoadResources;
using logger;
using RepCommon;
using RepGestionBase;
using RepGestionSQL;
using TemplateObjet;

namespace evroBex
{
    #region Classes de Cron.

    /// <summary>
    /// Argument class with no settings; it exists so the control task can be given a serializable
    /// argument type.
    /// </summary>
    public class CronArgsCV : SerializableXml<CronArgsCV>
    {
        public CronArgsCV()
        {
        }
    }

    /// <summary>
    /// Arguments of the update task; its ParameCaisse supplies stores, cash-register range and
    /// options, and the task overwrites its DateDeb/DateFin on every run.
    /// </summary>
    public class CronArgsMajVente : SerializableXml<CronArgsMajVente>
    {
        public ParameCaisse ParameCaisse = new ParameCaisse();

        public CronArgsMajVente()
        {
        }
    }

    /// <summary>
    /// Tache Cron devant générer une alerte par mail si une caisse est restée ouverte plus d'une journée.
    /// </summary>
    public class TacheCronControleVentes : ralrifen_Systeme.Utilitaire.CronTacheWithArgs<CronArgsCV>
    {
        /// <summary>
        /// Builds the list of pending sales days. IsError starts false and becomes true as soon as
        /// one row is read, so a run that finds nothing reports success. Any exception also sets it
        /// and is rethrown.
        /// </summary>
        protected override void Run(ContexteReplicateur ctx, ralrifen_Systeme.Utilitaire.CronTache.CronTacheRunOutArgs OutArgs)
        {
            OutArgs.IsError = false;
            try
            {
                StringBuilder r = new StringBuilder();
                r.Append("SELECT e.date_vte, e.caisse, m.code_magasin, m.nom, m.ville, m.t_nomsociete ");
                r.Append("FROM entvte AS e ");
                r.Append("LEFT JOIN magasin AS m ON(m.no_magasin = e.no_magasin) ");
                // Keeps only sales days not flagged as end of day whose controle column is
                // non-empty; the store join is a LEFT JOIN, so a day is listed even without a
                // store row.
                r.Append("WHERE e.findejournee = false AND e.controle <> ''");

                // Body is HTML: greeting paragraph, explanation, one line per pending day, then
                // the signature paragraph.
                StringBuilder msg = new StringBuilder();

                msg.AppendLine("<p class=\"hello\">");
                msg.AppendLine(LoadPack.Translate("Bonjour,"));
                msg.AppendLine("</p>");
                msg.AppendLine("<p>");
                msg.AppendLine(LoadPack.StringFormat("Vous recevez ce message car vous êtes marqué comme étant le destinataire d'une tâche automatisée {0} consistant à produire un export de données.", LoadPack.ProductName));
                msg.AppendLine("</p>");

                msg.AppendLine(LoadPack.Translate("Voici la liste des journées de ventes à contrôler:"));

                SQLDirectReader sqr = new SQLDirectReader(ctx.Pool, r.ToString());
                // Handler runs once the query result is available and loops over every row itself;
                // each row appends "date magasin <store label> caisse <number>".
                sqr.DatasTraitment += (Reader, SqlDataResult) =>
                {
                    while (SqlDataResult.DataReader.Read())
                    {
                        // Any row at all marks the run as an error, which is what turns a found
                        // open day into an alert.
                        OutArgs.IsError = true;

                        Reader.CancelCheck();

                        msg.AppendFormat(LoadPack.Translate("{0:d} magasin {1} caisse {2}\n"),
                            SqlDataResult.DataReader.GetDateTime(0), // Date des ventes.
                            ProcedureFormatage.PMagasin(ctx.UserParams, null,
                                                        SqlDataResult.DataReader.GetInt32(2), // Code magasin
                                                        SqlDataResult.DataReader.GetString(3), // Nom.
                                                        SqlDataResult.DataReader.GetString(4), // Ville.
                                                        SqlDataResult.DataReader.GetString(5)), // Société.
                            SqlDataResult.DataReader.GetInt32(1)); // Compteur caisse.
                    }
                };
                // Execute fires the DatasTraitment handler above; the closing paragraphs are only
                // appended after it returns.
                sqr.Execute(ctx.ProgressTraitment);

                msg.AppendLine("<p>");
                msg.AppendLine("</p>");
                msg.AppendLine("<p class=\"sign\">");
                msg.AppendLine(LoadPack.Translate("Le robot de tâches automatisées."));
                msg.AppendLine("</p>");
                

                // Message is assigned only when everything succeeded; on an exception it is left
                // untouched.
                OutArgs.Message = msg.ToString();
            }
            catch
            {
                OutArgs.IsError = true;
                throw;
            }
        }
    }

    /// <summary>
    /// Tache Cron mettant à jour les journées de ventes récemment modifiées et envoyant le compte rendu par mail.
    /// </summary>
    public class TacheCronMajVentes : ralrifen_Systeme.Utilitaire.CronTacheWithArgs<CronArgsMajVente>
    {
        /// <summary>
        /// Two passes over the same sales days: first collect them and their date span, run the
        /// update, then re-read them to report each day's state.
        /// </summary>
        protected override void Run(ContexteReplicateur ctx, ralrifen_Systeme.Utilitaire.CronTache.CronTacheRunOutArgs OutArgs)
        {
            OutArgs.IsError = false;
            StringBuilder r = new StringBuilder();
            r.Append("SELECT distinct date_vte, m.code_magasin, m.nom, m.ville, m.t_nomsociete, ");
            r.Append("e.caisse, e.n_detail - e.n_maj, e.no_entvte ");
            r.Append("FROM entvte AS e ");
            r.Append("LEFT JOIN magasin AS m USING(no_magasin) ");
            // Filters: chosen stores, modified at or after the last error-free run minus 8
            // minutes, and date_vte at or after both 30 and 10 days ago. Both are lower bounds, so
            // the 10-day one decides: a run on the 20th keeps days from the 10th on.
            r.AppendFormat("WHERE e.no_magasin IN({0}) and (e.t_lastmodif >= '{1}' and e.date_vte >= '{2}') and e.date_vte >= '{3}'",
                    StringSQL.GenerationIN(_Configuration.ParameCaisse.ListMagasin),
                    StringSQL.FormatSQLDate(LastExecutionWithoutError.AddMinutes(-8)),
                    StringSQL.FormatSQLDate(DateTime.Now.AddDays(-30)),
                    StringSQL.FormatSQLDate(DateTime.Now.AddDays(-10)));

            // The cash-register bounds are inclusive and are added only when not every register is
            // selected.
            if (!_Configuration.ParameCaisse.AllCaisse)
            {
                r.AppendFormat(" AND caisse >= {0} AND caisse <= {1}", _Configuration.ParameCaisse.CaisseDeb, _Configuration.ParameCaisse.CaisseFin);
            }

            try
            {
                // Holds the no_entvte of every matched day so the second query can target exactly
                // these rows.
                List<long> vte = new List<long>();

                StringBuilder msg = new StringBuilder();

                msg.AppendLine("<p class=\"hello\">");
                msg.AppendLine(LoadPack.Translate("Bonjour,"));
                msg.AppendLine("</p>");
                msg.AppendLine("<p>");
                msg.AppendLine(LoadPack.StringFormat("Vous recevez ce message car vous êtes marqué comme étant le destinataire d'une tâche automatisée {0} consistant à produire un export de données.", LoadPack.ProductName));
                msg.AppendLine("</p>");

                msg.AppendLine(LoadPack.Translate("Voici la liste des journées de ventes mises à jour :"));

                // Sentinels so the first row replaces both bounds: rows dated the 3rd and the 7th
                // end with DateDeb = 3rd and DateFin = 7th. DateFin still at MinValue afterwards
                // means no row matched.
                _Configuration.ParameCaisse.DateDeb = DateTime.MaxValue;
                _Configuration.ParameCaisse.DateFin = DateTime.MinValue;

                ctx.SQLReader(r.ToString(), (data) =>
                    {
                        DateTime date = data.DataReader.GetDateTime(0);
                        if (_Configuration.ParameCaisse.DateDeb > date)
                            _Configuration.ParameCaisse.DateDeb = date;
                        if (_Configuration.ParameCaisse.DateFin < date)
                            _Configuration.ParameCaisse.DateFin = date;
                        // Column 7 is e.no_entvte.
                        vte.Add(data.DataReader.GetInt64(7));
                    }
                );
                // Stays null when no update ran, which later suppresses the log link.
                TemplateObjet.API.ULogInfo uloginfo = null;

                // With no matching day only a notice is written; otherwise the widened parameters
                // drive the NF525 update.
                if (_Configuration.ParameCaisse.DateFin == DateTime.MinValue)
                    msg.Append(LoadPack.Translate("Toutes les journées sont à jour"));
                else
                {
                    MAJJourneeNF525 maj = new MAJJourneeNF525(_Configuration.ParameCaisse);
                    uloginfo = maj.MettreAJour(ctx);
                }
                System.Threading.Thread.Sleep(10000);  // Attente 10s pour laisser le temps au replicateur

                r = new StringBuilder();
                r.Append("SELECT distinct date_vte, m.code_magasin, m.nom, m.ville, m.t_nomsociete, ");
                r.Append("e.caisse, e.n_detail - e.n_maj, e.no_entvte ");
                r.Append("FROM entvte AS e ");
                r.Append("LEFT JOIN magasin AS m USING(no_magasin) ");
                // Same columns as the first query, but selected by the collected identifiers
                // instead of by date and modification time.
                r.AppendFormat("WHERE no_entvte IN({0})", StringSQL.GenerationIN(vte));
                ctx.SQLReader(r.ToString(), (data) =>
                {
                    DateTime date = data.DataReader.GetDateTime(0);
                    string msgerr = LoadPack.Translate("Journée toujours en erreur");

                    // Column 6 is n_detail - n_maj; zero means every detail was applied. For
                    // example 12 - 12 = 0 gives "Journée à jour", while 12 - 10 keeps "Journée
                    // toujours en erreur".
                    if (data.DataReader.GetInt32(6) == 0)
                        msgerr = LoadPack.Translate("Journée à jour");

                    msg.AppendFormat(LoadPack.Translate("{0:d} magasin {1} caisse {2} ({3})\n"), date,
                        ProcedureFormatage.PMagasin(ctx.UserParams, null, data.DataReader.GetInt32(1),
                                                    data.DataReader.GetString(2),
                                                    data.DataReader.GetString(3),
                                                    data.DataReader.GetString(4)),
                        data.DataReader.GetInt32(5), msgerr);
                }
                );
                // Adds the link to the update log only when MettreAJour ran and returned its info.
                if (uloginfo != null)
                    msg.Append(uloginfo.GetLien());


                msg.AppendLine("<p>");
                msg.AppendLine("</p>");
                msg.AppendLine("<p class=\"sign\">");
                msg.AppendLine(LoadPack.Translate("Le robot de tâches automatisées."));
                msg.AppendLine("</p>");
                

                OutArgs.Message = msg.ToString();
            }
            catch
            {
                OutArgs.IsError = true;
                throw;
            }
        }
    }

    /// <summary>
    /// DateRef defaults to the moment the argument object is created.
    /// </summary>
    public class CronArgsGrandTotalPeriode : SerializableXml<CronArgsGrandTotalPeriode>
    {
        public DateTime DateRef = DateTime.Now;

        public CronArgsGrandTotalPeriode()
        {
        }
    }

    #endregion
    #region Scan ICS


    // Classe pour remplir une ligne de la Grille
    public class AddVenteEventArgs : EventArgs
    {
        public AddVenteEventArgs()
        { }
        /// <summary>
        /// Fills the four row values in one call; the parameterless constructor leaves Code empty
        /// and the others at their defaults.
        /// </summary>
        public AddVenteEventArgs(string Code, norteRo.QueVeuxTu.TAction TAction, int Qte, decimal Pv)
        {
            this.Code = Code;
            this.TAction = TAction;
            this.Qte = Qte;
            this.Pv = Pv;
        }
        public string Code = "";
        public norteRo.QueVeuxTu.TAction TAction;
        public decimal Pv;
        public int Qte;
    }

    #endregion
    #region Classes MAJJourneeNF525

    /// <summary>
    /// Cette classe est une tentative de portage de programme de mise à jour des ventes NF525
    /// </summary>
    public class MAJJourneeNF525
    {
        #region Classes INTERNES

        /// <summary>
        /// Groups the articles that can supply stock for one no_critmod/no_libtaille pair;
        /// _Transfert keys these by "critmod-libtaille".
        /// </summary>
        public class InfoTraCrit
        {
            public string No_Critmod = "";
            public string No_LibTaille = "";

            public List<InfoTra> ListArtMag = new List<InfoTra>();

            /// <summary>
            /// Orders candidate source articles by the position of their store code in the given
            /// list, so the first listed store is drawn from first. A code missing from the list
            /// gets IndexOf -1 and sorts before every listed one: with list [5, 2], stores 9, 5, 2
            /// come out in that order.
            /// </summary>
            public class SortTra : Comparer<InfoTra>
            {
                private List<int> _ListMag = null;
                
                public SortTra(List<int> ListMag)
                {
                    _ListMag = ListMag;
                }
                public override int Compare(InfoTra x, InfoTra y)
                {
                    return _ListMag.IndexOf(x.Code_Magasin).CompareTo(_ListMag.IndexOf(y.Code_Magasin));
                }
            }
        }

        /// <summary>
        /// One article in one store. _Transfert fills No_Article, No_Magasin, Stock and
        /// Code_Magasin and lowers Stock as quantities are allocated.
        /// </summary>
        public class InfoTra
        {
            public string No_Article = "";
            public string No_Magasin = "";
            public decimal Pa = 0;
            public int Stock = 0;
            public decimal Pv = 0;
            public decimal Taux1 = 0;
            public decimal Taux2 = 0;
            public int Code_Magasin = 0;
        }

        #endregion

        #region Membres
        /// <summary>
        /// One correction object shared by every instruction _QteVte creates; it stays null when
        /// OptionAuto is Non.
        /// </summary>
        private RepGestionBase.Replication.InstMajDetvteMagic.StuctureCorrection _StuctureCorrection = null;

        private ParameCaisse _ParameCaisse = null;
        /// <summary>
        /// Assigned in MettreAJour; every private step logs through it, so they must not run
        /// before.
        /// </summary>
        private ULog _Ulog = null;

        /// <summary>
        /// Empty means no register filter; otherwise it is spliced after the date bounds in the
        /// _QteVte, _DebitEnAttente and _Cloture queries.
        /// </summary>
        private string _WhereCaisse = "";

        /// <summary>
        /// Maps no_magasin (as text) to the formatted store label used in log lines; the indexer
        /// lookups throw if a store was not loaded here.
        /// </summary>
        private Dictionary<string, string> _Magasin = new Dictionary<string, string>();

        #endregion

        #region Constructeur

        /// <summary>
        /// Keeps the given parameters; dates, stores and options are read from them only when
        /// MettreAJour runs.
        /// </summary>
        public MAJJourneeNF525(ParameCaisse ParameCaisse)
        {
            _ParameCaisse = ParameCaisse;
        }

        #endregion

        /// <summary>
        /// Mettre à jour des ventes
        /// </summary>
        public TemplateObjet.API.ULogInfo MettreAJour(ContexteReplicateur contextereplicateur)
        {
            // Every log line of the update goes into this "MAJ-VTE" log scope, and the returned
            // info is built from it before the scope closes.
            using (contextereplicateur.UseLog("MAJ-VTE", true, true))
            {
                _Ulog = contextereplicateur.Logs;
                _Ulog.Info(LoadPack.StringFormat("Début des mises à jour des ventes du {0:d} au {1:d}", _ParameCaisse.DateDeb, _ParameCaisse.DateFin));

                StringBuilder temp = new StringBuilder();
                _Magasin.Clear();
                // Loads the label of each selected store. temp collects ", label" for each one and
                // Substring(2) drops the first separator: A and B give ", A, B" and then "A, B".
                contextereplicateur.SQLReader(string.Format("SELECT no_magasin, code_magasin, nom, ville, t_nomsociete FROM magasin WHERE no_magasin IN({0})", StringSQL.GenerationIN(_ParameCaisse.ListMagasin)), (data) =>
                    {
                        string magasin = ProcedureFormatage.PMagasin(contextereplicateur.UserParams, null,
                                                                    data.DataReader.GetInt32(1),
                                                                    data.DataReader.GetString(2),
                                                                    data.DataReader.GetString(3),
                                                                    data.DataReader.GetString(4));

                        _Magasin.Add(data.DataReader.GetString(0), magasin);
                        temp.Append(", ");
                        temp.Append(magasin);                       
                    }
                );
                if (temp.Length > 0)
                    _Ulog.Info(LoadPack.StringFormat("Mise à jour de(s) magasin(s) : {0}", temp.ToString().Substring(2)));

                if (!_ParameCaisse.AllCaisse)
                {
                    // Values are quoted here, so the same fragment can be appended to each later
                    // query.
                    _WhereCaisse = String.Format(" AND e.caisse >= '{0}' AND e.caisse <= '{1}'", _ParameCaisse.CaisseDeb, _ParameCaisse.CaisseFin);
                    _Ulog.Info(LoadPack.StringFormat("Mise à jour de la caisse {0} à la caisse {1}", _ParameCaisse.CaisseDeb, _ParameCaisse.CaisseFin));
                }
                else
                {
                    _Ulog.Info(LoadPack.StringFormat("Mise à jour de toutes les caisses"));
                }

                // Only warned about: _Transfert uses this collection for every transfer line it
                // creates.
                if (contextereplicateur.UserParams.LocalComportement.CollectionDefaut == "")
                    _Ulog.Error(LoadPack.Translate("Attention la collection par défaut n'est pas saisie"));

                // Order matters: deferred debits are reported first, then details are updated per
                // store, then days are optionally closed, then stock is corrected.
                _DebitEnAttente(contextereplicateur);

                // Any automatic option enables the correction structure, tied to the configured
                // sub-family.
                if (_ParameCaisse.OptionAuto != ParameCaisse.TOptionAuto.Non)
                {
                    _StuctureCorrection = new RepGestionBase.Replication.InstMajDetvteMagic.StuctureCorrection();
                    _StuctureCorrection.No_Sous_Famille = _ParameCaisse.No_SousFamille;
                    _StuctureCorrection.Actif = true;
                }

                foreach (string No_Magasin in _ParameCaisse.ListMagasin)
                    _QteVte(contextereplicateur, No_Magasin);

                // Closure runs only after update instructions have been sent for every store.
                if (_ParameCaisse.Cloture)
                {
                    foreach (string No_Magasin in _ParameCaisse.ListMagasin)
                        _Cloture(contextereplicateur, No_Magasin);
                }

                // Only transfer and adjustment errors are caught: each is logged and the method
                // still returns its log info. Failures in earlier steps propagate to the caller.
                try
                {
                    if (_ParameCaisse.OptionAuto != ParameCaisse.TOptionAuto.Non)
                    {
                        if (_ParameCaisse.OptionAuto == ParameCaisse.TOptionAuto.OuiTransfert ||
                            _ParameCaisse.OptionAuto == ParameCaisse.TOptionAuto.OuiPartout)
                            _Transfert(contextereplicateur, _ParameCaisse.ListMagasin);

                        if (_ParameCaisse.OptionAuto == ParameCaisse.TOptionAuto.OuiAjustement ||
                            _ParameCaisse.OptionAuto == ParameCaisse.TOptionAuto.OuiPartout)
                        {
                            foreach (string No_Magasin in _ParameCaisse.ListMagasin)
                                _Ajustement(contextereplicateur, No_Magasin);
                        }
                    }
                }
                catch (Exception err)
                {
                    // Walks the whole inner-exception chain so every nested cause is logged, with
                    // newlines converted to <br/> for the HTML log.
                    for (Exception e = err; e != null; e = e.InnerException)
                    {
                        _Ulog.Error(e.Message.Replace("\n", "<br/>") + "<br/><br/><i>" + e.Source.Replace("\n", "<br/>") + e.StackTrace.Replace("\n", "<br/>") + "</i>");
                    }
                }
                _Ulog.Info(LoadPack.StringFormat("Fin des mises à jour"));

                return TemplateObjet.API.SUlogInfo.GetUlogInfo(_Ulog);
            }
        }

        /// <summary>
        /// Selects detail lines of one store in the date range (and register range) whose maj is
        /// not Automatic and whose line flag lacks the IsRefoundDeferred bit. It builds one
        /// InstMajDetvteMagic per line and sends them all as a single batch for that store.
        /// </summary>
        private void _QteVte(ContexteReplicateur contextereplicateur, string No_Magasin)
        {
            RepGestionBase.Replication.Instructions inst = new RepGestionBase.Replication.Instructions();
            _Ulog.Info(LoadPack.StringFormat("Mise à jour des articles du magasin : {0}", _Magasin[No_Magasin]));
            // Placeholder {3} (the register filter) sits right after the date bounds, before the
            // store condition {2}.
            string Sql = string.Format("SELECT d.no_detvte FROM detvte AS d " +
                @"LEFT JOIN ligvte AS l ON(l.no_ligvte = d.no_ligvte) " +
                @"LEFT JOIN entvte AS e ON(e.no_entvte = l.no_entvte) " +
                @"WHERE e.date_vte >= '{0}' AND e.date_vte <= '{1}'{3} AND e.no_magasin = '{2}' AND d.maj <> '{4}' AND (l.flag & {5}) = 0",
                    StringSQL.FormatSQLDate(_ParameCaisse.DateDeb),
                    StringSQL.FormatSQLDate(_ParameCaisse.DateFin),
                    No_Magasin, _WhereCaisse, ((int)TypesMaj.Automatic), (int)TypesLigne.IsRefoundDeferred);

            contextereplicateur.SQLReader(Sql, (data) =>
            {
                // On génère l'instruction
                RepGestionBase.Replication.InstMajDetvteMagic Inst = new RepGestionBase.Replication.InstMajDetvteMagic(data.DataReader.GetInt64(0));
                if (_StuctureCorrection != null)
                    Inst._StuctureCorrection = _StuctureCorrection;

                inst.Add(Inst);
            });
            // The batch is sent once after the read ends, even when no line matched.
            contextereplicateur.SendToReplicateur(100, inst, Constantes.RepPriorities.Realtime, Constantes.JobTypes.User, new string[] { No_Magasin }, false);
        }

        /// <summary>
        /// Reports, without changing anything, the sale lines whose flag has the IsRefoundDeferred
        /// bit. These are the lines _QteVte leaves out.
        /// </summary>
        private void _DebitEnAttente(ContexteReplicateur contextereplicateur)
        {
            _Ulog.Info(LoadPack.Translate("Vérification des débits en attente (pour compatibilité)"));
            string Sql = string.Format(@"SELECT l.no_ligvte, e.date_vte, e.caisse, e.no_magasin, l.n_debit " +
                @"FROM ligvte AS l " +
                @"LEFT JOIN entvte AS e ON(e.no_entvte = l.no_entvte) " +
                @"WHERE e.date_vte >= '{0}' AND e.date_vte <= '{1}'{3} AND e.no_magasin IN ({2}) AND (l.flag & {5}) <> 0",
                    StringSQL.FormatSQLDate(this._ParameCaisse.DateDeb),
                    StringSQL.FormatSQLDate(this._ParameCaisse.DateFin), StringSQL.GenerationIN(_ParameCaisse.ListMagasin), _WhereCaisse, ((int)TypesMaj.Automatic), (int)TypesLigne.IsRefoundDeferred);

            contextereplicateur.SQLReader(Sql, (data) =>
            {
                // Each warning shows date, store label, register and the formatted debit code read
                // from l.n_debit.
                _Ulog.Warning(LoadPack.StringFormat("{0:d} {1} caisse {2} débit {3} : Débit en attente",
                        data.DataReader.GetDateTime(1),
                        _Magasin[data.DataReader.GetString(3)],
                        data.DataReader.GetInt32(2),
                        ProcedureFormatage.PCode(contextereplicateur.UserParams, null, data.DataReader.GetInt64(4))));
            });
        }

        /// <summary>
        /// Covers negative stock in the target stores by moving stock from the ListMagasinTra
        /// stores. The first query loads candidate source articles with positive stock and the
        /// second walks the negative ones. Transfer lines are gathered per
        /// critmod/destination/source and imported in one call.
        /// </summary>
        private void _Transfert(ContexteReplicateur contextereplicateur, List<string> no_magasins)
        {
            _Ulog.Info(LoadPack.Translate("Correction par transfert"));
            string Sql = "";
            Dictionary<string, norteRo.Metier.Mouvement.MetierMvt> Dictionnaire = new Dictionary<string, norteRo.Metier.Mouvement.MetierMvt>();

            try
            {
                // Source candidates: positive-stock articles in the transfer stores (matched by
                // code_magasin) whose size label is negative somewhere in the target stores.
                Sql = string.Format(@"SELECT a.no_critmod, a.no_libtaille, a.no_article, a.no_magasin, a.stock, ma.code_magasin " +
                            @"FROM article AS a LEFT JOIN magasin AS ma ON(a.no_magasin = ma.no_magasin) " +
                            @" WHERE a.no_libtaille IN (SELECT DISTINCT no_libtaille FROM article " +
                                           @"WHERE article.stock < 0 and article.no_magasin IN({0}))" +
                                @" AND a.no_magasin IN(SELECT no_magasin FROM magasin WHERE code_magasin IN({1}))" +
                                @" and a.stock > 0" +
                            @" ORDER BY a.no_critmod, a.no_libtaille", StringSQL.GenerationIN(no_magasins), StringSQL.GenerationIN(_ParameCaisse.ListMagasinTra));

                // Key "critmod-libtaille" groups the sources so a negative article can find them
                // by the same key.
                Dictionary<string, InfoTraCrit> listArtTra = new Dictionary<string, InfoTraCrit>();
                contextereplicateur.SQLReader(Sql, (data) =>
                {
                    string key, key2 = null;
                    key = data.DataReader.GetString(0);
                    key2 = data.DataReader.GetString(1);
                    string keyAll = key + "-" + key2;
                    InfoTraCrit critmod = new InfoTraCrit();
                    if (!listArtTra.ContainsKey(keyAll))
                    {
                        critmod = new InfoTraCrit();
                        critmod.No_Critmod = key;
                        critmod.No_LibTaille = key2;

                        listArtTra.Add(keyAll, critmod);
                    }
                    else
                        critmod = listArtTra[keyAll];

                    // Insertion de l'article qui dispose d'un stock disponible.
                    InfoTra artmag = new InfoTra();

                    artmag.No_Article = data.DataReader.GetString(2);
                    artmag.No_Magasin = data.DataReader.GetString(3);
                    artmag.Stock = data.DataReader.GetInt32(4);
                    artmag.Code_Magasin = data.DataReader.GetInt32(5);

                    critmod.ListArtMag.Add(artmag);
                });

                // Negative articles of the target stores, ordered by critmod, size order and
                // store, so allocation follows that order.
                Sql = string.Format(@"SELECT a.no_critmod, a.no_libtaille, a.no_article, a.no_magasin, lt.ordre, a.stock " +
                                    @"FROM article AS a " +
                                    @"LEFT JOIN libtaille As lt ON(lt.no_libtaille = a.no_libtaille) " +
                                    @"WHERE a.stock < 0 and a.no_magasin IN({0}) " +
                                    @"ORDER BY a.no_critmod, lt.ordre, a.no_magasin", StringSQL.GenerationIN(no_magasins));

                // Sorting by ListMagasinTra order makes the first configured transfer store the
                // first source drawn from.
                InfoTraCrit.SortTra sort = new InfoTraCrit.SortTra(_ParameCaisse.ListMagasinTra);

                // Series label shows the period and today's date; a single day gives the shorter
                // "Du ... fait le ..." form.
                string serie = "";
                if (_ParameCaisse.DateDeb == _ParameCaisse.DateFin)
                    serie = LoadPack.StringFormat("Du {0:d} fait le {1:d}", _ParameCaisse.DateDeb, DateTime.Today);
                else
                    serie = LoadPack.StringFormat("Du {0:d} au {1:d} fait le {2:d}", _ParameCaisse.DateDeb, _ParameCaisse.DateFin, DateTime.Today);

                var dicLignes = new Dictionary<string, norteRo.Metier.Mouvement.MetierMvt.LigneTra>();
                contextereplicateur.SQLReader(Sql, (data) =>
                {
                    string key, key2;
                    key = data.DataReader.GetString(0);
                    key2 = data.DataReader.GetString(1);
                    string keyAll = key + "-" + key2;

                    if (listArtTra.ContainsKey(keyAll))
                    {
                        InfoTraCrit critmod = listArtTra[keyAll];
                        critmod.ListArtMag.Sort(sort);

                        string No_Article = data.DataReader.GetString(2);
                        string No_Magasin = data.DataReader.GetString(3);
                        int Ordre = data.DataReader.GetInt32(4);
                        // Negated so the stock deficit becomes a positive quantity to cover.
                        int Qte = -data.DataReader.GetInt32(5);

                        foreach (InfoTra artmag in critmod.ListArtMag)
                        {
                            int qte = Qte;
                            // return leaves only this row's handler once the deficit is covered,
                            // and the query moves to the next negative article. Example: deficit 5
                            // with sources of 3 and 4 takes 3, then 2, leaving the second source
                            // at 2.
                            if (qte <= 0)
                                return;

                            // A store never supplies itself, and emptied sources are skipped.
                            if (artmag.Stock > 0 && artmag.No_Magasin != No_Magasin)
                            {
                                // One transfer line per critmod, destination store and source
                                // store; several sizes and articles accumulate in it.
                                string key3 = string.Format("{0}-{1}-{2}", key, No_Magasin, artmag.No_Magasin);
                                int qtetmp = qte;
                                if (qtetmp > artmag.Stock)
                                    qtetmp = artmag.Stock;

                                if (!dicLignes.ContainsKey(key3))
                                {
                                    // Creation d'une ligne de transfert entre les magasins source et destination.
                                    var lignetra = new norteRo.Metier.Mouvement.MetierMvt.LigneTra();
                                    lignetra.No_MagasinE = artmag.No_Magasin;
                                    lignetra.No_MagasinR = No_Magasin;
                                    lignetra.No_CritMod = key;
                                    lignetra.DateTra = _ParameCaisse.DateDeb;
                                    lignetra.No_Collection = contextereplicateur.UserParams.LocalComportement.CollectionDefaut;
                                    dicLignes.Add(key3, lignetra);
                                }

                                Qte -= qtetmp;
                                // Lowering the cached stock stops a later negative article from
                                // using quantity already allocated.
                                artmag.Stock -= qtetmp;
                                var cTaille = new norteRo.Metier.Mouvement.MetierMvt.LigneTra.CTailles(Ordre);
                                cTaille.Qte = qtetmp;
                                // The size label comes from the grouping key and must be numeric
                                // for Convert.ToInt64.
                                cTaille.No_LibTaille = Convert.ToInt64(key2);
                                dicLignes[key3].Tailles.Add(No_Article, cTaille);
                            }
                        }
                    }
                });

                // Nothing is imported when no deficit could be matched to a source.
                if (dicLignes.Count > 0)
                {
                    var Options = norteRo.Metier.Mouvement.MetierMvt.TypeUniversalMvt.AcceptePrixPublicSaisi;
                    if (contextereplicateur.UserParams.LocalComportement.OptionsCoefAll)
                    {
                        // Adds five-decimal coefficient calculation when the local setting
                        // OptionsCoefAll is on.
                        Options = norteRo.Metier.Mouvement.MetierMvt.TypeUniversalMvt.AcceptePrixPublicSaisi
                            | norteRo.Metier.Mouvement.MetierMvt.TypeUniversalMvt.CalculsCoefficientsSur5Decimales;
                    }
                    norteRo.Metier.Mouvement.MetierMvt.ImportationTransfert(contextereplicateur, dicLignes, Dictionnaire, 
                        serie, 1m, Options, norteRo.Metier.Mouvement.MetierMvt.PolitiqueDeSaisie.Saisie, null, _Ulog, true, true);

                    // Dictionnaire is read back after the import to log each created movement.
                    if (Dictionnaire.Count > 0)
                    {
                        // Caches the label for each no_collection so each collection is queried at
                        // most once.
                        var dicColl = new Dictionary<long, string>();
                        foreach (norteRo.Metier.Mouvement.MetierMvt Ent in Dictionnaire.Values)
                        {
                            var lst = Ent.GetListCodeEnt();

                            foreach (long code in lst)
                            {
                                if (!dicColl.ContainsKey(Ent.GetMvtEntNoCollection()))
                                {
                                    dicColl.Add(Ent.GetMvtEntNoCollection(), contextereplicateur.SQLReader(string.Format("SELECT libelle FROM collection WHERE no_collection = {0}", Ent.GetMvtEntNoCollection())).ToString());
                                }
                                _Ulog.Info(LoadPack.StringFormat("Création du transfert {0} dans la collection {1}", ProcedureFormatage.PCode(contextereplicateur.UserParams, null, code), dicColl[Ent.GetMvtEntNoCollection()]));
                            }
                        }
                    }
                }
            }
            catch (Exception E)
            {
                // Wraps any failure with the SQL text last assigned to Sql, which is the second
                // query once it has been built.
                throw new UEG_Exception(E, MSG_SERIEUX.A_TRAITER, Sql);
            }
        }

        /// <summary>
        /// Hands stock adjustment for one store and the period to AjustementSurVente; the store
        /// number must parse as a long or Convert.ToInt64 throws.
        /// </summary>
        private void _Ajustement(ContexteReplicateur contextereplicateur, string no_magasin)
        {
                norteRo.Metier.Mouvement.MetierEntrer.AjustementSurVente(contextereplicateur, Convert.ToInt64(no_magasin), this._ParameCaisse.DateDeb, this._ParameCaisse.DateFin);
        }

        /// <summary>
        /// Reads the still-open sales days of one store through a separate connection, disposed
        /// afterwards, and closes each one through the main context where allowed.
        /// </summary>
        private void _Cloture(ContexteReplicateur contextereplicateur, string No_Magasin)
        {
            using (ContexteMetier pCtx = contextereplicateur.GetNewConnexion())
            {
                _Ulog.Info(LoadPack.StringFormat("Clôture des journées de ventes du magasin : {0}", _Magasin[No_Magasin]));
                // no_entvte & 16383 takes the low 14 bits and >> 14 the rest, so days are sorted
                // by the low part first. For example 49159 = 3 * 16384 + 7 has low part 7 and high
                // part 3.
                string Sql = string.Format(@"SELECT e.no_entvte FROM entvte AS e " +
                        @"WHERE e.date_vte >= '{0}' AND e.date_vte <= '{1}'{3} AND e.no_magasin = '{2}' AND e.cloture = false ORDER BY no_entvte & 16383 , no_entvte >> 14 ",
                            StringSQL.FormatSQLDate(_ParameCaisse.DateDeb), StringSQL.FormatSQLDate(_ParameCaisse.DateFin), No_Magasin, _WhereCaisse);

                pCtx.SQLReader(Sql, (data) =>
                    {
                        long no_entvte = data.DataReader.GetInt64(0);
                        MetierJourneeVente env = MetierJourneeVente.LoadEntVte(contextereplicateur, data.DataReader.GetInt64(0), true, true);

                        // Si la journée est initialisée sur cet utilisateur alors on doit encore tenter de faire la cloture.
                        if ((no_entvte & 16383L) == contextereplicateur.NUR)
                        {
                            int err = env.Cloture(contextereplicateur);
                            if (err != 0)
                                _Ulog.Warning(MetierJourneeVente.DescriptionErreurCloture(err));
                        }
                        else if (env.GetEntVteOuverture() == null)
                        {
                            int err = env.Cloture(contextereplicateur);
                            if (err != 0)
                                _Ulog.Warning(MetierJourneeVente.DescriptionErreurCloture(err));
                        }
                        else
                            _Ulog.Info(LoadPack.StringFormat("NUR incorrect pour la journée du : {0:d} magasin {2} caisse {1}", env.GetEntVteDateVte(), env.GetEntVteCaisse(), env.GetCodeMagasin()));
                    }
                );
            }
        }
    }

    #endregion

    /// <summary>
    /// Classes permettant de se souvenir de la derniere recherche
    /// </summary>
    public class RechercheCode
    {
        /// <summary>
        /// Remembers the last search values; RCode starts empty and both identifiers start at zero.
        /// </summary>
        public string RCode = "";
        public long No_CritMod = 0;
        public long No_CP_Param = 0;
    }
}
