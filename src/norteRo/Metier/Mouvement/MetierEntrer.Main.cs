/*
 * Builds and edits receiving and order slips as an in-memory tree: header rows per store, lines
 * per criterion, and details per size, each detail tied to an article row. The Ref_* types give
 * that tree its shape. _Ligne and _Detail find or create lines and details, creating missing
 * articles under the criterion, and the public Add* methods feed them from modèles, from order
 * slips or from per-article balances. _Stock hooks the save so that stock and price updates are
 * computed from new details and sent with the slip. Header columns set through _SetAll are kept in
 * _ValeursAll so that headers added later pick them up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RepCommon;
using RepGestionBase;
using RepGestionBase.Replication;
using RepMetier;
using TemplateObjet.ParamsControl;
using TemplateObjet.ParamsControl.TypeParametre;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Un bon de réception (entmvt) ou de commande (entcde) : une entête par magasin, une ligne par critère (lig*), un
    /// détail par taille (det*). Le stock des articles suit les quantités reçues à chaque sauvegarde d'une réception.
    /// </summary>
    public partial class MetierEntrer
    {
        #region Lignes et détails
        /// <summary>
        /// Une ligne du bon (un critère dans un magasin), pour la saisie.
        /// </summary>
        public class Ligne
        {
            /// <summary>
            /// The wrapped line row; every property reads or writes its columns directly, so
            /// changes land in the slip itself.
            /// </summary>
            private readonly TClassTable _Ligne;
            /// <summary>
            /// The owning slip, needed to reach _Detail and the quantity column name.
            /// </summary>
            private readonly MetierEntrer _MetierEntrer;

            public Ligne(TClassTable Ligne, MetierEntrer MetierEntrer)
            {
                _Ligne = Ligne;
                _MetierEntrer = MetierEntrer;
            }

            public long? No_CritMod
            {
                // A missing criterion id comes back as null rather than zero.
                get { return _Ligne["no_critmod"] == null ? (long?)null : Convert.ToInt64(_Ligne["no_critmod"]); }
            }

            public long? No_LigCde
            {
                get { return _Ligne["no_ligcde"] == null ? (long?)null : Convert.ToInt64(_Ligne["no_ligcde"]); }
                set { _Ligne["no_ligcde"] = value; }
            }

            public DateTime? DatePrev
            {
                set { _Ligne["date_liv"] = value; }
            }

            /// <summary>
            /// Le détail de l'article (ou, sans article, de la taille dans le magasin de la ligne : l'article est créé
            /// s'il manque), avec ses prix d'achat.
            /// </summary>
            public Detail AddDetail(ContexteMetier ContexteMetier, long? No_Article, long? No_LibTaille, int? Qte, decimal Pa_Hc, decimal Pa, FlagReception? Flag)
            {
                // _Detail returns the existing detail when one already points to the same article,
                // so two calls for one article update a single detail. The purchase prices are
                // overwritten each time, and the quantity is replaced, not added, and only when
                // Qte is given.
                TClassTable det = _MetierEntrer._Detail(ContexteMetier, _Ligne, No_Article, No_LibTaille);
                det["pa_hc"] = Pa_Hc;
                det["pa"] = Pa;
                if (Qte != null)
                    det[_MetierEntrer.QteTable] = Qte.Value;
                return new Detail(det);
            }
        }

        /// <summary>
        /// Un détail du bon (une taille), pour la saisie.
        /// </summary>
        public class Detail
        {
            private readonly TClassTable _Detail;

            public Detail(TClassTable Detail)
            {
                _Detail = Detail;
            }

            public void SetPV(decimal Pv, decimal PvHt)
            {
                // Both prices are written together; neither is derived from the other here.
                _Detail["pv"] = Pv;
                _Detail["pvht"] = PvHt;
            }

            public long No_DetCde
            {
                set { _Detail["no_detcde"] = value; }
            }
        }

        /// <summary>
        /// L'article d'un détail : celui qu'il nomme, ou l'article créé pour lui dans son critère.
        /// </summary>
        class TArticleDetail : TClassTables
        {
            /// <summary>
            /// Set directly by _Detail for new details, including articles not yet saved, so the
            /// stock hook can reach them through GetTable("article").
            /// </summary>
            public TClassTable Article;

            public TArticleDetail(TClassTable Parent) : base(Parent, new TRefTable("article")) { }

            public override void Read(ContexteMetier ContexteMetier, ChampWhere ChampWhere)
            {
                // The caller's filter is ignored: the lookup always uses the parent detail's
                // no_article, with 0 when it is null, and keeps at most the first match.
                base.Read(ContexteMetier, new ChampWhere("article", "no_article = " + Convert.ToInt64(_Parent["no_article"] ?? 0L)));
                Article = this.FirstOrDefault();
            }

            public override IEnumerator<TClassTable> GetEnumerator()
            {
                // Enumerates the single article, or nothing when none was found or set.
                return (Article == null ? new List<TClassTable>() : new List<TClassTable> { Article }).GetEnumerator();
            }

            /// <summary>
            /// L'article est celui du critère, partagé : un détail retiré le laisse en place.
            /// </summary>
            public override void Delete() { }
        }

        class Ref_Det : TRefTable
        {
            public Ref_Det(string Table) : base(Table)
            {
                // Each detail row of this table gets a TArticleDetail as its article child.
                EvConstruction += (sender, e) => new TArticleDetail(e.Parent);
            }
        }

        class Ref_Lig : TRefTable
        {
            public Ref_Lig(string Table, string Det) : base(Table)
            {
                // Each line row of this table gets a collection of rows from the named detail
                // table.
                EvConstruction += (sender, e) => new TClassTables(e.Parent, new Ref_Det(Det));
            }
        }

        class Ref_EntMvt : TRefTable
        {
            public Ref_EntMvt() : base("entmvt")
            {
                // Receiving slips chain entmvt to ligmvt to detmvt; order slips below use entcde,
                // ligcde and detcde with the same shape.
                EvConstruction += (sender, e) => new TClassTables(e.Parent, new Ref_Lig("ligmvt", "detmvt"));
            }
        }

        class Ref_EntCde : TRefTable
        {
            public Ref_EntCde() : base("entcde")
            {
                EvConstruction += (sender, e) => new TClassTables(e.Parent, new Ref_Lig("ligcde", "detcde"));
            }
        }
        #endregion

        /// <summary>
        /// Header rows, one per store; every loop over the slip starts here.
        /// </summary>
        private TClassTables _Entete;
        private TypeEntrer _TypeEntrer;
        private IParamsValues _UserParams;
        private MetierModele _MetierModele;
        /// <summary>
        /// Maps each loaded criterion id to the modèle that holds it. _Ligne and AddSoldeArticle
        /// rely on the key being present before they build a line.
        /// </summary>
        private readonly Dictionary<long, MetierModele> _Modeles = new Dictionary<long, MetierModele>();
        private DateTime? _DatePre;
        private long? _No_Entech, _No_Lien, _No_Double_Monnaie, _No_Fournisseur;
        private long _No_Collection;
        private bool _Multi;
        private decimal _Frais;
        private int _flag;
        private Arrondi _Arrondi;
        /// <summary>
        /// Maps store id to store code, for stores that have a code; loaded by _Stock and used by
        /// AddSoldeArticle to filter headers.
        /// </summary>
        private Dictionary<long, int> _CodesMagasin = new Dictionary<long, int>();
        /// <summary>
        /// Set only by _Stock, so AddSoldeArticle needs _Stock to have run first.
        /// </summary>
        private ContexteMetier _ContexteMetier;
        /// <summary>
        /// Values given to _SetAll, which AddEntete prefers over those of the first header.
        /// </summary>
        private readonly Dictionary<string, object> _ValeursAll = new Dictionary<string, object>();

        public MetierModele MetierModele
        {
            get { return _MetierModele; }
        }

        /// <summary>
        /// Un nouveau bon de réception.
        /// </summary>
        public static MetierEntrer CreateReception(ContexteMetier ContexteMetier)
        {
            // _Stock loads the store codes and hooks the save; slips made through the protected
            // constructor lack these until _Stock is called.
            MetierEntrer m = new MetierEntrer(ContexteMetier, TypeEntrer.Reception, ContexteMetier.UserParams);
            m._Stock(ContexteMetier);
            return m;
        }

        /// <summary>
        /// Un bon vide du type donné, sans ses règles de saisie (reçu d'un autre bon).
        /// </summary>
        protected MetierEntrer(TypeEntrer TypeEntrer)
            : base(false)
        {
            // No stock hooks are registered here; MetierRecCde registers them in AddEntCde.
            _TypeEntrer = TypeEntrer;
            NewMetier();
            TransactionClient = true;
        }

        /// <summary>
        /// Le stock et les prix suivent les réceptions, et les modèles touchés sont écrits avec le bon. Un bon sauvé
        /// plusieurs fois dans une transaction (MAJBar, à chaque critère) ne compte du détail déjà écrit que ce qui a changé.
        /// </summary>
        private void _Stock(ContexteMetier ContexteMetier)
        {
            _ContexteMetier = ContexteMetier;
            // Only stores with a non-null code are mapped, so a code filter in AddSoldeArticle
            // skips the others.
            _CodesMagasin = ContexteMetier.SqlQueryMap<long, int>("SELECT no_magasin, code_magasin FROM magasin WHERE code_magasin IS NOT NULL");
            Instructions stock = new Instructions();
            // The last signed quantity counted for each detail, kept across saves so that a resave
            // only adds the difference.
            Dictionary<TClassTable, int> comptes = new Dictionary<TClassTable, int>();
            EvAvantSauvegarde += (sender, e) =>
            {
                // Orders move no stock.
                if (_TypeEntrer == TypeEntrer.Cde)
                    return;
                foreach (TClassTable entete in _Entete)
                {
                    // The sign comes from the header type, so every detail under one header moves
                    // the same way.
                    int sens = _Sens((TypeMvt)Convert.ToInt32(entete["flag_type"]));
                    foreach (TClassTable det in entete.GetTables(LigTable).SelectMany(l => l.GetTables(DetTable)).Where(d => !d.IsDeleted && d.IsCreation))
                    {
                        // A movement type already set on the detail, as AddSoldeArticle does, is
                        // kept; only a missing one takes the header's.
                        det["t_flag_type"] = det["t_flag_type"] ?? entete["flag_type"];
                        det["t_maj"] = (int)OpMaj.Valide;
                        TClassTable article = det.GetTable("article");
                        int compte = sens * Convert.ToInt32(det[QteTable] ?? 0);
                        // Example: a return (sens -1) of 5 gives compte -5 and delta -5 on the
                        // first save. If the detail is then changed to 7 and saved again after
                        // being sent, avant is -5, compte is -7 and delta is -2.
                        int delta = compte - (det.IsEnvoye && comptes.TryGetValue(det, out int avant) ? avant : 0);
                        comptes[det] = compte;
                        // An article still being created carries its stock in its own row, so the
                        // delta is added to the field rather than sent as an UPDATE. Price-change
                        // slips (sens 0) also copy the selling price into pva.
                        if (article != null && article.IsCreation)
                        {
                            article["stock"] = Convert.ToInt32(article["stock"] ?? 0) + delta;
                            if (sens == 0 && det["pv"] != null)
                                article["pva"] = det["pv"];
                        }
                        else if (det["no_article"] == null)
                            continue;
                        else if (delta != 0)
                            stock.Add(new InstructionSQL("UPDATE article SET stock = COALESCE(stock, 0) + @p0 WHERE no_article = @p1", delta, Convert.ToInt64(det["no_article"])));
                        else if (sens == 0 && det["pv"] != null)
                            stock.Add(new InstructionSQL("UPDATE article SET pva = @p0 WHERE no_article = @p1", det["pv"], Convert.ToInt64(det["no_article"])));
                    }
                }
            };
            EvAvantSauvegardeBlock += (sender, e) =>
            {
                // Modèles other than the current one that were changed while filling the slip are
                // saved with it; the current one is left out here.
                foreach (MetierModele m in _Modeles.Values)
                    if (m != _MetierModele && m.IsModification())
                        m.Sauvegarde(e.ContexteMetier, true);
                // The gathered updates go out with this save and the list is replaced, so a later
                // save in the same transaction does not send them again.
                e.Instructions.Add(stock);
                stock = new Instructions();
            };
        }

        /// <summary>
        /// Le sens du stock d'un type de bon : 1 les entrées, -1 les sorties, 0 les changements de prix.
        /// </summary>
        private static int _Sens(TypeMvt TypeMvt)
        {
            // Any type not listed here counts as an entry (1).
            switch (TypeMvt)
            {
                case TypeMvt.SortieAvoirClient:
                case TypeMvt.SortieAvoirClientCumul:
                case TypeMvt.Retournisseur:
                case TypeMvt.RetournisseurCumul:
                case TypeMvt.SortieAjustement:
                case TypeMvt.SortieAjustementTransfert:
                case TypeMvt.SortieRetour:
                case TypeMvt.DefDispo:
                case TypeMvt.mvtRetourMAJBar:
                case TypeMvt.mvtSorMAJBar:
                    return -1;
                case TypeMvt.SortieMvtPrix:
                case TypeMvt.mvtChgCHMAJBar:
                    return 0;
                default:
                    return 1;
            }
        }

        #region Modèle
        public void SetMetierModele(ContexteMetier ContexteMetier, MetierModele MetierModele)
        {
            // A later load overwrites the mapping for criteria already present, so the last modèle
            // loaded wins for a shared criterion id.
            _MetierModele = MetierModele;
            foreach (MetierModele.CritMod cm in MetierModele.GetCritModsFull())
                _Modeles[cm.No_CritMod.Value] = MetierModele;
        }

        public void LoadCritmod(ContexteMetier ContexteMetier, long No_CritMod)
        {
            SetMetierModele(ContexteMetier, MetierModele.LoadFromCritMod(ContexteMetier, No_CritMod, false));
        }

        public void LoadCritmodAll(ContexteMetier ContexteMetier, long No_CritMod)
        {
            // Differs from LoadCritmod only in the flag passed to MetierModele.LoadFromCritMod.
            SetMetierModele(ContexteMetier, MetierModele.LoadFromCritMod(ContexteMetier, No_CritMod, true));
        }

        public void LoadModele(ContexteMetier ContexteMetier, long No_Modele)
        {
            SetMetierModele(ContexteMetier, MetierModele.LoadFromModele(ContexteMetier, No_Modele));
        }

        public void RazModele()
        {
            // Only the current modèle is cleared; criteria in _Modeles stay loaded, so lines can
            // still be built for them.
            _MetierModele = null;
        }

        /// <summary>
        /// Oublie les lignes en cours de saisie (ForceALL : aussi les lignes déjà enregistrées).
        /// </summary>
        public void ResetLigne(bool ForceALL)
        {
            // Keys and entries are copied with ToList because entries are removed inside the loop.
            // Only the line index is touched: rows stay under their header, and saved lines
            // (IsPrimaryKey) stay indexed unless ForceALL is set.
            foreach (long mag in _DicLigneMagCrit.Keys.ToList())
                foreach (KeyValuePair<MagicNumber, TClassTable> kp in _DicLigneMagCrit[mag].ToList())
                    if (ForceALL || !kp.Value.IsPrimaryKey)
                        _DicLigneMagCrit[mag].Remove(kp.Key);
        }

        /// <summary>
        /// Ajoute aux lignes le détail de chaque taille de leur critère (Stock : seulement les tailles en stock).
        /// </summary>
        public void AllTaille(ContexteMetier ContexteMetier, List<Ligne> Lignes, bool Stock)
        {
            // Only indexed lines are covered, so lines built by AddEntCde, which are never
            // indexed, get no sizes.
            foreach (KeyValuePair<long, Dictionary<MagicNumber, TClassTable>> kp in _DicLigneMagCrit)
                foreach (TClassTable ligne in kp.Value.Values)
                {
                    MetierModele.CritMod cm = (MetierModele.CritMod)ligne["metiermodele.critmod"];
                    // Sizes come from the grid of the criterion's modèle in their display order.
                    // _Detail reuses an existing detail, so a size already on the line is not
                    // duplicated.
                    foreach (long no_libtaille in ContexteMetier.SqlQueryListInt64("SELECT lt.no_libtaille FROM critmod AS c JOIN modele AS m ON(m.no_modele = c.no_modele) JOIN libtaille AS lt ON(lt.no_grille_taille = m.no_grille_taille) WHERE c.no_critmod = @p0 ORDER BY lt.ordre", cm.No_CritMod))
                        if (!Stock || cm._CritMod.GetTables("article").Any(a => Convert.ToInt64(a["no_libtaille"]) == no_libtaille && Convert.ToInt64(a["no_magasin"]) == kp.Key && Convert.ToInt32(a["stock"] ?? 0) > 0))
                            _Detail(ContexteMetier, ligne, null, no_libtaille);
                }
        }

        /// <summary>
        /// Ajoute au bon la ligne du critère dans chaque magasin (le modèle du critère est chargé).
        /// </summary>
        public void AddCritmod(Critmod Critmod, long? No_Fournisseur)
        {
            // A null criterion or a null id adds nothing.
            if (Critmod == null || Critmod.No_critmod == null)
                return;
            // The modèle must be loaded first, since _Ligne reads _Modeles and would throw on a
            // missing key.
            if (!_Modeles.ContainsKey(Critmod.No_critmod.Value))
                SetMetierModele(Critmod.ContexteMetier, MetierModele.LoadFromCritMod(Critmod.ContexteMetier, Critmod.No_critmod.Value, false));
            foreach (TClassTable entete in _Entete)
                _Ligne(entete, Critmod.No_critmod.Value);
        }

        private TClassTable _Ligne(TClassTable Entete, long No_CritMod)
        {
            // Lines are indexed per store, then per criterion MagicCritMod, so one criterion gives
            // one line per header.
            long no_magasin = Convert.ToInt64(Entete["no_magasin"]);
            if (!_DicLigneMagCrit.ContainsKey(no_magasin))
                _DicLigneMagCrit.Add(no_magasin, new Dictionary<MagicNumber, TClassTable>());
            // Throws when the criterion is not in _Modeles or not found in its modèle; callers
            // load it beforehand.
            MetierModele.CritMod cm = _Modeles[No_CritMod].GetCritModsFull().First(c => c.No_CritMod == No_CritMod);
            TClassTable ligne;
            if (!_DicLigneMagCrit[no_magasin].TryGetValue(cm.MagicCritMod, out ligne))
            {
                ligne = Entete.GetTables(LigTable).AddNewClassTable();
                // The line points at the criterion row in memory rather than holding a copied id.
                ligne.SetPointeurMemoire(cm._CritMod, "no_critmod");
                // The CritMod object is kept on the row so that AllTaille and _Detail can get back
                // to its articles.
                ligne["metiermodele.critmod"] = cm;
                // The delivery date is the stored preset date, or else the header's entry date.
                ligne["date_liv"] = _DatePre ?? (DateTime?)Entete["date_ent"];
                ligne["annulation"] = false;
                _DicLigneMagCrit[no_magasin].Add(cm.MagicCritMod, ligne);
            }
            return ligne;
        }

        /// <summary>
        /// Le détail de la ligne pour l'article (ou pour la taille dans le magasin de la ligne, l'article du critère
        /// étant créé s'il manque).
        /// </summary>
        internal TClassTable _Detail(ContexteMetier ContexteMetier, TClassTable Ligne, long? No_Article, long? No_LibTaille)
        {
            // Works only on lines built by _Ligne, which stores this CritMod.
            MetierModele.CritMod cm = (MetierModele.CritMod)Ligne["metiermodele.critmod"];
            long no_magasin = Convert.ToInt64(Ligne.Parent["no_magasin"]);
            TClassTables articles = cm._CritMod.GetTables("article");
            // With an article id, only saved articles (IsPrimaryKey) among those shown can match.
            // Otherwise the match is on size and the line's store, and a null size never matches.
            TClassTable article = No_Article != null
                ? articles.A_Afficher.FirstOrDefault(a => a.IsPrimaryKey && Convert.ToInt64(a["no_article"]) == No_Article.Value)
                : articles.A_Afficher.FirstOrDefault(a => Convert.ToInt64(a["no_libtaille"]) == No_LibTaille && Convert.ToInt64(a["no_magasin"]) == no_magasin);
            // When no article matches, one is created under the criterion for this store and size.
            // It starts with stock 0 and the five prices copied from an article of the same size
            // in any store, or 0. This also happens when an article id is given but is not among
            // the shown articles.
            if (article == null)
            {
                TClassTable modele = articles.A_Afficher.FirstOrDefault(a => Convert.ToInt64(a["no_libtaille"]) == No_LibTaille);
                article = articles.AddNewClassTable();
                article["no_magasin"] = no_magasin;
                article["no_libtaille"] = No_LibTaille;
                article["stock"] = 0;
                foreach (string prix in new[] { "pa", "pamp", "pa_hc", "pva", "pvaht" })
                    article[prix] = modele == null ? 0m : modele[prix] ?? 0m;
            }
            // Details are matched to their article by reference, so a second call for the same
            // article returns the first detail.
            foreach (TClassTable d in Ligne.GetTables(DetTable).A_Afficher)
                if (d.GetTable("article") == article)
                    return d;
            TClassTable det = Ligne.GetTables(DetTable).AddNewClassTable();
            // A saved article gives its id directly; a new one is linked through the memory
            // pointer, like the line to its criterion.
            if (article.IsPrimaryKey)
                det["no_article"] = article["no_article"];
            else
                det.SetPointeurMemoire(article, "no_article");
            ((TArticleDetail)det.GetTables("article")).Article = article;
            det[QteTable] = 0;
            // A new detail starts at quantity 0 with the article's selling prices, or 0 when those
            // are missing.
            det["pv"] = article["pva"] ?? 0m;
            det["pvht"] = article["pvaht"] ?? 0m;
            return det;
        }

        /// <summary>
        /// Ajoute la quantité d'un article (ou, quand il n'est pas connu, de la taille du critère donné) au bon, dans le
        /// magasin de ce code (dans tous quand il n'est pas donné) : reçue qte_d, rendue qte_m.
        /// </summary>
        public void AddSoldeArticle(long No_Article, long No_LibTaille, uint No_Ope, decimal? Pv, decimal? Pa, uint? Qte_d, uint? Qte_m, int Coef, FlagReception? Flag, long? Code_Magasin)
        {
            // Each header is handled on its own, so without a store code the same quantity lands
            // in every store of the slip.
            foreach (TClassTable entete in _Entete)
            {
                int code;
                // With a code, a header whose store has no code, or a different one, is skipped.
                if (Code_Magasin != null && (!_CodesMagasin.TryGetValue(Convert.ToInt64(entete["no_magasin"]), out code) || code != Code_Magasin.Value))
                    continue;
                // If no article has this id, No_Article is taken as a criterion id and the detail
                // is found by No_LibTaille in the header's store.
                object critmod = _ContexteMetier.SqlQueryValue("SELECT no_critmod FROM article WHERE no_article = @p0", No_Article);
                bool estArticle = critmod != null;
                long no_critmod = estArticle ? Convert.ToInt64(critmod) : No_Article;
                if (!_Modeles.ContainsKey(no_critmod))
                {
                    // An id that is neither an article nor a known criterion is skipped for this
                    // header.
                    if (_ContexteMetier.SqlQueryValue("SELECT no_critmod FROM critmod WHERE no_critmod = @p0", no_critmod) == null)
                        continue;
                    SetMetierModele(_ContexteMetier, MetierModele.LoadFromCritMod(_ContexteMetier, no_critmod, false));
                }
                TClassTable det = _Detail(null, _Ligne(entete, no_critmod), estArticle ? No_Article : (long?)null, No_LibTaille);
                // The change is added to any quantity already there: Coef 1 with Qte_d 5 and Qte_m
                // 2 adds 3, and Coef -1 takes 3 away. A missing quantity counts as 0.
                det[QteTable] = Convert.ToInt32(det[QteTable] ?? 0) + Coef * ((int)(Qte_d ?? 0) - (int)(Qte_m ?? 0));
                // The stock hook keeps this movement type instead of the header's.
                det["t_flag_type"] = (int)No_Ope;
                // Prices change only when given.
                if (Pa != null)
                    det["pa"] = Pa.Value;
                if (Pv != null)
                    det["pv"] = Pv.Value;
            }
        }
        #endregion

        /// <summary>
        /// La réception de commandes fournisseurs : toutes les quantités commandées sont reçues.
        /// </summary>
        public class MetierRecCde : MetierEntrer
        {
            public MetierRecCde()
                : base(TypeEntrer.Reception)
            {
            }

            /// <summary>
            /// Ajoute au bon les détails des commandes (une entête par magasin commandé).
            /// </summary>
            public void AddEntCde(ContexteMetier ContexteMetier, List<long> No_EntCdes)
            {
                // Stock hooks are registered here, since the constructor used does not register
                // them.
                _Stock(ContexteMetier);
                // COALESCE makes each price column non-null so GetDecimal can read it. Rows come
                // ordered by order, line and detail, and ANY(@p0) takes the ids as one array.
                ContexteMetier.SQLReader("SELECT e.no_entcde, e.no_magasin, l.no_ligcde, l.no_critmod, d.no_detcde, d.no_article, d.qt_cde, COALESCE(d.pa_hc, 0), COALESCE(d.pa, 0), COALESCE(d.pv, 0), COALESCE(d.pvht, 0) "
                    + "FROM entcde AS e JOIN ligcde AS l ON(l.no_entcde = e.no_entcde) JOIN detcde AS d ON(d.no_ligcde = l.no_ligcde) WHERE e.no_entcde = ANY(@p0) ORDER BY e.no_entcde, l.no_ligcde, d.no_detcde", data =>
                {
                    long no_magasin = data.DataReader.GetInt64(1);
                    // The first order seen for a store creates its header and becomes its linked
                    // order; later orders for the same store go into that header.
                    if (!_DicEntMagasin.ContainsKey(no_magasin))
                        AddEntete(no_magasin, data.DataReader.GetInt64(0));
                    TClassTable entete = _DicEntMagasin[no_magasin];
                    // Lines are found by their order line id among those shown, so each order line
                    // gives one slip line.
                    TClassTable ligne = entete.GetTables(LigTable).A_Afficher.FirstOrDefault(l => Convert.ToInt64(l["no_ligcde"]) == data.DataReader.GetInt64(2));
                    if (ligne == null)
                    {
                        // These lines hold only the criterion id, with no CritMod and no index
                        // entry, so _Detail, _Ligne and AllTaille do not reach them.
                        ligne = entete.GetTables(LigTable).AddNewClassTable();
                        ligne["no_ligcde"] = data.DataReader.GetInt64(2);
                        ligne["no_critmod"] = data.DataReader.GetInt64(3);
                        ligne["annulation"] = false;
                    }
                    TClassTable det = ligne.GetTables(DetTable).AddNewClassTable();
                    det["no_detcde"] = data.DataReader.GetInt64(4);
                    det["no_article"] = data.DataReader.GetInt64(5);
                    // The ordered quantity becomes the received quantity.
                    det[QteTable] = data.DataReader.GetInt32(6);
                    det["pa_hc"] = data.DataReader.GetDecimal(7);
                    det["pa"] = data.DataReader.GetDecimal(8);
                    det["pv"] = data.DataReader.GetDecimal(9);
                    det["pvht"] = data.DataReader.GetDecimal(10);
                }, No_EntCdes.ToArray());
            }

            /// <summary>
            /// Le magasin qui reçoit (celui du fichier) ; sans magasin, chaque commande est reçue par le sien.
            /// </summary>
            public void SetMagasinReception(long? No_Magasin)
            {
                // Stored through _SetAll, so every header, present or later, is set to this store;
                // null leaves each header on its order's store.
                if (No_Magasin != null)
                    _SetAll("no_magasin", No_Magasin.Value);
            }

            /// <summary>
            /// La collection des entêtes qui n'en ont pas.
            /// </summary>
            public void SetDefautNoCollection(long No_Collection)
            {
                // Only current headers are touched, and the value is not stored in _ValeursAll.
                foreach (TClassTable e in _Entete)
                    if (e["no_collection"] == null)
                        e["no_collection"] = No_Collection;
            }
        }

        #region Entêtes
        /// <summary>
        /// Les magasins du bon.
        /// </summary>
        public IEnumerable<long> Magasins()
        {
            // One value per header, in header order, as a list fixed at call time.
            return _Entete.Select(e => Convert.ToInt64(e["no_magasin"])).ToList();
        }

        /// <summary>
        /// Ajoute l'entête d'un magasin, avec les valeurs de la première entête.
        /// </summary>
        public void AddEntete(long No_Magasin, long? No_EntCdeLien)
        {
            // Taken before the new row is added, so the very first header copies nothing and gets
            // the defaults.
            TClassTable premiere = _Entete.FirstOrDefault();
            TClassTable e = _Entete.AddNewClassTable();
            e["no_magasin"] = No_Magasin;
            e["no_entcdelien"] = No_EntCdeLien;
            // Each column takes, by priority, the value given to _SetAll, then the first header's
            // value, then the default here; only these columns are filled this way.
            foreach (KeyValuePair<string, object> v in new Dictionary<string, object> { { "libelle", "" }, { "memo", "" }, { "tag", "" }, { "tagmeta", "" },
                { "date_ent", DateTime.Today }, { "flag_type", (int)TypeMvt.EntrerStandard }, { "flag", 0 }, { "coef_pa", 1m }, { "parite", 1m }, { "frais", 0m },
                { "multi", false }, { "annulation", false }, { "no_collection", null }, { "no_fournisseur", null }, { "no_double_monnaie", null } })
                e[v.Key] = _ValeursAll.ContainsKey(v.Key) ? _ValeursAll[v.Key] : premiere == null ? v.Value : premiere[v.Key];
            // A second header for the same store replaces the index entry, so later lookups see
            // the newest one.
            _DicEntMagasin[No_Magasin] = e;
        }

        /// <summary>
        /// La valeur de la colonne sur toutes les entêtes, y compris celles ajoutées ensuite.
        /// </summary>
        private void _SetAll(string Colonne, object Valeur)
        {
            // Stored first so that later AddEntete calls apply it.
            _ValeursAll[Colonne] = Valeur;
            foreach (TClassTable e in _Entete)
                e[Colonne] = Valeur;
        }

        private object _GetAll(string Colonne)
        {
            // Reads only the first header; with no header it gives null, and the getters below
            // fall back to their defaults.
            TClassTable e = _Entete.FirstOrDefault();
            return e == null ? null : e[Colonne];
        }

        public string GetAllMemo() { return (string)_GetAll("memo") ?? ""; }
        public string GetAllLibelle() { return (string)_GetAll("libelle") ?? ""; }
        public DateTime GetAllDateEnt() { return (DateTime)(_GetAll("date_ent") ?? DateTime.Today); }
        public decimal GetAllCoefPa() { return Convert.ToDecimal(_GetAll("coef_pa") ?? 1m); }
        public long? GetAllNoCollection() { return _GetAll("no_collection") == null ? (long?)null : Convert.ToInt64(_GetAll("no_collection")); }
        public long? GetAllNoFournisseur() { return _GetAll("no_fournisseur") == null ? (long?)null : Convert.ToInt64(_GetAll("no_fournisseur")); }
        /// <summary>
        /// Both getters read the same flag_type column, cast to a movement type or an order type.
        /// </summary>
        public TypeMvt GetAllMvtFlagType() { return (TypeMvt)Convert.ToInt32(_GetAll("flag_type") ?? 0); }
        public TypeCde GetAllCdeFlagType() { return (TypeCde)Convert.ToInt32(_GetAll("flag_type") ?? 0); }

        /// <summary>
        /// A null memo is stored as an empty string, as is a null label below.
        /// </summary>
        public void SetAllMemo(string Memo) { _SetAll("memo", Memo ?? ""); }
        public void SetAllLibelle(string Libelle) { _SetAll("libelle", Libelle ?? ""); }
        /// <summary>
        /// The time of day is dropped.
        /// </summary>
        public void SetAllDateEnt(DateTime Date) { _SetAll("date_ent", Date.Date); }
        public void SetAllCoefPa(decimal Coef_Pa) { _SetAll("coef_pa", Coef_Pa); }
        public void SetAllNoCollection(long No_Collection) { _SetAll("no_collection", No_Collection); }
        public void SetAllNoFournisseur(long? No_Fournisseur) { _SetAll("no_fournisseur", No_Fournisseur); }
        public void SetAllNoDoubleMonnaie(long? No_Double_Monnaie) { _SetAll("no_double_monnaie", No_Double_Monnaie); }
        public void SetAllFlagType(TypeMvt TypeMvt) { _SetAll("flag_type", (int)TypeMvt); }

        /// <summary>
        /// L'état de mise à jour des entêtes ; une valeur hors des états connus laisse la mise à jour au serveur.
        /// </summary>
        public void SetAllFlagMaj(OpMaj OpMaj) { _SetAll("maj", (int)OpMaj); }

        /// <summary>
        /// Marque les entêtes des magasins centraux.
        /// </summary>
        public void SetAllFlagCentrale(FlagCentrale FlagCentrale)
        {
            // The bits are ORed into the existing flag, so earlier bits stay. The value is not
            // stored in _ValeursAll, so a later header copies the first header's flag instead.
            foreach (TClassTable e in _Entete)
                e["flag"] = Convert.ToInt32(e["flag"] ?? 0) | (int)FlagCentrale;
        }

        /// <summary>
        /// La démarque (soldemagasin) de l'article, sur l'entête de son magasin.
        /// </summary>
        public void SetAllNoSoldeMagasin(long No_SoldeMagasin, long No_Article)
        {
            foreach (TClassTable e in _Entete)
                e["no_soldemagasin"] = No_SoldeMagasin;
        }
        #endregion

        /// <summary>
        /// Fin de la transaction d'une mise à jour de fichier : les bons écrits sont oubliés s'il y a eu retour arrière.
        /// </summary>
        private static void ContexteMetier_EvCloture(object sender, ContexteMetier.ContextEventCommitArgs e)
        {
            // Logs a translated message saying whether the update was committed or rolled back.
            e.ContexteMetier.Logs.Info(LoadResources.LoadPack.Translate(e.Commit ? "Mise à jour enregistrée" : "Mise à jour annulée"));
        }

        /// <summary>
        /// Crée le code barre d'un critère qui n'en a pas (ligne bleue) : ses prix, et le lien du code à chaque taille.
        /// </summary>
        private static void NouveauCode(decimal Pa, decimal Pv, string Code, long No_Fournisseur, Critmod Critmod, object Taille, object Pvht, object Type, object Commentaire)
        {
            // Returns without effect when the criterion, its context or its id is missing.
            if (Critmod == null || Critmod.ContexteMetier == null || Critmod.No_critmod == null)
                return;
            ContexteMetier ctx = Critmod.ContexteMetier;
            // An empty code falls back to the criterion id as text.
            if (string.IsNullOrEmpty(Code))
                Code = Convert.ToString(Critmod.No_critmod.Value);
            Instructions ins = new Instructions();
            // The same MagicNumber ties each critcode link to the code row inserted just before
            // it.
            MagicNumber code = new MagicNumber();
            ins.Add(new InstructionInsert("code", code, new Field("code", Code), new Field("type", 0), new Field("pa", Pa), new Field("pv", Pv)));
            // One link per distinct size among the criterion's articles; a criterion with no
            // articles gets only the code row.
            foreach (long no_libtaille in ctx.SqlQueryListInt64("SELECT DISTINCT no_libtaille FROM article WHERE no_critmod = @p0", Critmod.No_critmod.Value))
                ins.Add(new InstInsertLienMagic("critcode", new Field[] { new MagicField("no_code", "code", code), new Field("no_critmod", Critmod.No_critmod.Value), new Field("no_libtaille", no_libtaille) }));
            // The inserts go as one batch through the replicator rather than through the slip's
            // save.
            ctx.SendToReplicateur(ins);
        }
    }
}
