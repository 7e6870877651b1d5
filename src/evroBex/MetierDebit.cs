using System;
using System.Collections.Generic;
using System.Linq;
using Gestion;
using LienSGBDM;
using RepGestionBase;
using RepGestionBase.Replication;

namespace evroBex
{
    /// <summary>
    /// Un débit (une vente) : la ligne de vente, ses lignes de détail, ses règlements et le client
    /// </summary>
    public class MetierDebit
    {
        /// <summary>
        /// Une ligne de détail de la vente
        /// </summary>
        public class DetVte
        {
            public long? No_DetVte;
            public string Code;
            public int QT_Vte;
            public decimal PVTSaisie;
            public decimal PVTTTC_Reel;
            public decimal Taxe1;
            public bool Defectueux;
            public bool IsMessageDefectueux;
            public string MessageDefectueux = "";
            public MetierArticle Article;
            public long? No_EntCdeCli;
            public MetierTicketServiceLien Service;
            public DonneeCartePrePayer DonneeCartePrePayer;

            public bool IsDonneeCarteInterne { get { return DonneeCartePrePayer != null; } }

            public long? GetNoDetVte()
            {
                return No_DetVte;
            }

            public bool IsService()
            {
                return Service != null;
            }

            public GestionVteBis.TicketService.MetierTicketService GetMetierTicketService()
            {
                return Service == null ? null : Service.MetierTicketService;
            }
        }

        /// <summary>
        /// Le service (ticket de service) vendu par une ligne
        /// </summary>
        public class MetierTicketServiceLien
        {
            public GestionVteBis.TicketService.MetierTicketService MetierTicketService;
        }

        /// <summary>
        /// La carte prépayée chargée par une ligne et le règlement qui la porte
        /// </summary>
        public class DonneeCartePrePayer
        {
            public ModReg ModReg;
        }

        /// <summary>
        /// Un règlement de la vente
        /// </summary>
        public class ModReg
        {
            public long? No_ModReg;
            public string Code = "";
            public decimal Rg;
            public long? No_Si_EntCdeCli;
            /// <summary>
            /// L'identifiant de la transaction chez le prestataire (le jeton de détaxe SolPay)
            /// </summary>
            public string TransacId;
            public ComportementReglement ComportementReglement;
            /// <summary>
            /// Le bon de ce règlement par bon : rendu par le client (montant positif) ou émis par la vente (montant négatif)
            /// </summary>
            public GestionVte.Bons.MetierBon Bon;
            public MetierCPCarte MetierCPCarte;

            public TypeModReg TypeReglement
            {
                get { return Enum.TryParse(Code, true, out TypeModReg t) ? t : TypeModReg.AUTRE; }
            }

            /// <summary>
            /// Lie le règlement à la commande client
            /// </summary>
            public void SetSiEntCdeCli(ContexteFrontEnd ContexteFrontEnd, long No_EntCdeCli)
            {
                No_Si_EntCdeCli = No_EntCdeCli;
            }
        }

        /// <summary>
        /// Les règlements de la vente
        /// </summary>
        public class Reglements : List<ModReg>
        {
            private readonly MetierDebit _Debit;

            public Reglements(MetierDebit Debit)
            {
                _Debit = Debit;
            }

            /// <summary>
            /// La somme TTC que les règlements doivent couvrir : le total de la vente
            /// </summary>
            public decimal SommeReelleTTC { get { return _Debit.GetTotalTTC(); } }

            /// <summary>
            /// La somme des règlements
            /// </summary>
            public decimal SommeReglee { get { return this.Sum(r => r.Rg); } }
        }

        /// <summary>
        /// Le débit d'origine d'un retour en cours (null hors retour)
        /// </summary>
        public static MetierDebit MetierRetourDebit;

        private Dictionary<string, object> _LigVte = new Dictionary<string, object>();
        private List<DetVte> _DetVtes = new List<DetVte>();
        private List<long> _CdeClis = new List<long>();

        public MetierCarteClient MetierCarteClient;
        public MetierJourneeVente MetierJourneeVente;
        public Reglements LesRegs;

        public MetierDebit()
        {
            LesRegs = new Reglements(this);
        }

        /// <summary>
        /// Nouveau débit de la journée
        /// </summary>
        public MetierDebit(MetierJourneeVente MetierJourneeVente)
            : this()
        {
            this.MetierJourneeVente = MetierJourneeVente;
        }

        /// <summary>
        /// Charge la vente no_ligvte (null si elle n'existe pas)
        /// </summary>
        public static MetierDebit LoadFromLigVte(ContexteMetier ContexteMetier, long No_LigVte)
        {
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT * FROM ligvte WHERE no_ligvte = @p0", No_LigVte);
            if (l.Count == 0)
                return null;
            MetierDebit md = new MetierDebit();
            md._LigVte = l[0];
            foreach (Dictionary<string, object> d in RequeteSQL.Lire("SELECT * FROM detvte WHERE no_ligvte = @p0 ORDER BY no_detvte", No_LigVte))
                md._DetVtes.Add(new DetVte
                {
                    No_DetVte = (long)d["no_detvte"],
                    Code = (string)d["code"],
                    QT_Vte = Convert.ToInt32(d["qt_vte"] ?? 0),
                    PVTSaisie = Convert.ToDecimal(d["pvt_saisie"] ?? 0m),
                    PVTTTC_Reel = Convert.ToDecimal(d["pvtttc_reel"] ?? 0m),
                    Taxe1 = Convert.ToDecimal(d["taxe1"] ?? 0m),
                });
            foreach (Dictionary<string, object> d in RequeteSQL.Lire("SELECT * FROM modreg WHERE no_ligvte = @p0 ORDER BY no_modreg", No_LigVte))
                md.LesRegs.Add(new ModReg
                {
                    No_ModReg = (long)d["no_modreg"],
                    Code = (string)d["code"],
                    Rg = Convert.ToDecimal(d["rg"] ?? 0m),
                    TransacId = (string)d["transacid"],
                    No_Si_EntCdeCli = (long?)d["no_si_entcdecli"],
                });
            if (md._LigVte["no_carte"] != null)
                md.MetierCarteClient = MetierCarteClient.LoadFromCarteClient(ContexteMetier, (long)md._LigVte["no_carte"]);
            return md;
        }

        /// <summary>
        /// Enregistre la vente (nouvelle : ligne de vente, ses lignes et ses règlements) sous le prochain code de débit de la journée
        /// </summary>
        public void Sauvegarde(ContexteFrontEnd ContexteFrontEnd)
        {
            if (!IsCreation())
                return;
            long code = MetierJourneeVente.CalculMaxDebit(ContexteFrontEnd);
            MagicNumber no = new MagicNumber();
            Instructions inst = new Instructions();
            inst.Add(new InstructionInsert("ligvte", no, new Field("no_entvte", MetierJourneeVente.GetEntVteNoEntVte()), new Field("n_debit", code),
                new Field("no_carte", MetierCarteClient == null ? null : (object)MetierCarteClient.No_Carte)));
            Dictionary<DetVte, MagicNumber> dets = _DetVtes.ToDictionary(d => d, d => new MagicNumber());
            foreach (DetVte dv in _DetVtes)
                inst.Add(new InstructionInsert("detvte", dets[dv], new Field("no_ligvte", no), new Field("code", dv.Code), new Field("qt_vte", dv.QT_Vte),
                    new Field("pvt_saisie", dv.PVTSaisie), new Field("pvtttc_reel", dv.PVTTTC_Reel), new Field("no_article", dv.Article == null ? null : dv.Article.No_Article),
                    new Field("pamp", dv.Article == null ? 0 : dv.Article.PAMP), new Field("date_vte", MetierJourneeVente.GetEntVteDateVte()),
                    new Field("no_entcdecli", dv.No_EntCdeCli), new Field("taxe1", dv.Taxe1), new Field("defectueux", dv.Defectueux)));
            Dictionary<ModReg, MagicNumber> regs = LesRegs.ToDictionary(r => r, r => new MagicNumber());
            foreach (ModReg r in LesRegs)
                inst.Add(new InstructionInsert("modreg", regs[r], new Field("no_ligvte", no), new Field("code", r.Code), new Field("rg", r.Rg),
                    new Field("transacid", r.TransacId), new Field("no_si_entcdecli", r.No_Si_EntCdeCli)));
            ContexteFrontEnd.SendToReplicateur(inst);
            _LigVte["no_ligvte"] = no.Id;
            _LigVte["n_debit"] = code;
            foreach (ModReg r in LesRegs)
                r.No_ModReg = regs[r].Id;
            foreach (DetVte dv in _DetVtes)
                dv.No_DetVte = dets[dv].Id;
        }

        public MetierDebit Clone()
        {
            MetierDebit md = (MetierDebit)MemberwiseClone();
            md._LigVte = new Dictionary<string, object>(_LigVte);
            md._DetVtes = new List<DetVte>(_DetVtes);
            md.LesRegs = new Reglements(md);
            md.LesRegs.AddRange(LesRegs);
            return md;
        }

        public long? GetLigVteNoLigVte()
        {
            return _LigVte.TryGetValue("no_ligvte", out object o) ? (long?)o : null;
        }

        public long? GetLigVteNDebit()
        {
            return _LigVte.TryGetValue("n_debit", out object o) ? (long?)o : null;
        }

        public bool GetLigVteExterieur()
        {
            return _LigVte.TryGetValue("exterieur", out object o) && o is bool b && b;
        }

        public bool IsCreation()
        {
            return !GetLigVteNoLigVte().HasValue;
        }

        public bool IsMembre()
        {
            return MetierCarteClient != null && MetierCarteClient.GetCarteClientNoMembre().HasValue;
        }

        /// <summary>
        /// Le ticket a été envoyé par e-mail
        /// </summary>
        public bool IsPostEMail
        {
            get { return _LigVte.TryGetValue("post_email", out object o) && o is bool b && b; }
        }

        public IEnumerable<DetVte> GetDetVtes()
        {
            return _DetVtes;
        }

        /// <summary>
        /// Le total TTC des lignes
        /// </summary>
        public decimal GetTotalTTC()
        {
            return _DetVtes.Sum(d => d.PVTTTC_Reel);
        }

        #region Articles
        /// <summary>
        /// Ajoute une ligne de vente de l'article
        /// </summary>
        public DetVte AddArticle(MetierArticle Article, int Qte, decimal PrixUnitaire, long? No_EntCdeCli)
        {
            DetVte dv = new DetVte { Article = Article, Code = Article.GetBaseArticle().ArtCode, No_EntCdeCli = No_EntCdeCli, Taxe1 = Article.Taxe1,
                Service = Article.TicketService == null ? null : new MetierTicketServiceLien { MetierTicketService = Article.TicketService } };
            _DetVtes.Add(dv);
            Article.SetArtPrix(PrixUnitaire);
            SetArtQte(null, Article, Qte);
            return dv;
        }

        /// <summary>
        /// Ajoute une ligne qui vend la carte prépayée (carte interne) à sa valeur
        /// </summary>
        public DetVte AddCarteInterne(MetierCPCarte Carte, decimal Valeur)
        {
            DetVte dv = new DetVte { Code = Carte.Code, QT_Vte = 1, PVTSaisie = Valeur, PVTTTC_Reel = Valeur,
                DonneeCartePrePayer = new DonneeCartePrePayer { ModReg = new ModReg { MetierCPCarte = Carte } } };
            _DetVtes.Add(dv);
            return dv;
        }

        public IList<MetierArticle> GetMetierArticles()
        {
            return _DetVtes.Where(d => d.Article != null).Select(d => d.Article).ToList();
        }

        /// <summary>
        /// Fixe la quantité vendue de l'article (et le total de sa ligne)
        /// </summary>
        public void SetArtQte(ContexteFrontEnd ContexteFrontEnd, MetierArticle Article, int Qte)
        {
            DetVte dv = _DetVtes.First(d => d.Article == Article);
            dv.QT_Vte = Qte;
            dv.PVTSaisie = Article.GetArtPrix();
            dv.PVTTTC_Reel = Article.GetArtPrix() * Qte;
        }

        /// <summary>
        /// Retire la ligne de la vente
        /// </summary>
        public void RemoveGestionListArticle(GestionVte.LigneVente.LigneVente LigneVente)
        {
            _DetVtes.Remove(LigneVente.DetVte);
        }
        #endregion

        #region Règlements
        public List<ModReg> GetModRegs(bool AvecRendu, object Filtre)
        {
            return new List<ModReg>(LesRegs);
        }

        /// <summary>
        /// Ajoute un règlement du type donné (code du règlement), avec le comportement de ce mode (table reglement)
        /// </summary>
        public ModReg AddModReg(string Code, decimal Montant)
        {
            ModReg r = new ModReg { Code = Code, Rg = Montant,
                ComportementReglement = (ComportementReglement)(RequeteSQL.Valeur("SELECT comportement FROM reglement WHERE code = @p0", Code) ?? 0) };
            LesRegs.Add(r);
            return r;
        }

        /// <summary>
        /// Le tiroir s'ouvre pour les règlements en espèces et chèques
        /// </summary>
        public bool IsOpenTiroir()
        {
            return LesRegs.Any(r => r.TypeReglement == TypeModReg.ESP || r.TypeReglement == TypeModReg.CHE);
        }

        /// <summary>
        /// Vente sans ligne : pas de ticket ; sinon l'impression est proposée
        /// </summary>
        public ObligationImpression GetObligationImpression()
        {
            return _DetVtes.Count == 0 ? ObligationImpression.Impossible : ObligationImpression.Facultative;
        }
        #endregion

        #region Commandes client et bons
        /// <summary>
        /// Lie une commande client à la vente
        /// </summary>
        public void AddCdeClis(long No_EntCdeCli)
        {
            if (!_CdeClis.Contains(No_EntCdeCli))
                _CdeClis.Add(No_EntCdeCli);
        }

        /// <summary>
        /// Les codes articles des lignes de la commande client (réservation)
        /// </summary>
        public static List<string> GetArticlesSaisiesDansReservation(ContexteFrontEnd ContexteFrontEnd, ContexteMetier Ctx, long No_EntCdeCli)
        {
            return RequeteSQL.Lire("SELECT c.code FROM detcdecli AS d JOIN critcode AS cc ON (cc.no_critmod = d.no_critmod AND cc.no_libtaille = d.no_libtaille) " +
                "JOIN code AS c ON (c.no_code = cc.no_code) WHERE d.no_entcdecli = @p0 ORDER BY d.no_detcdecli", No_EntCdeCli).Select(d => (string)d["code"]).ToList();
        }

        /// <summary>
        /// Les numéros de série réservés pour l'article dans la commande client
        /// </summary>
        public static List<string> GetSerieursEnCours(ContexteFrontEnd ContexteFrontEnd, ContexteMetier Ctx, long No_EntCdeCli, string ArtCode)
        {
            return new List<string>();
        }

        /// <summary>
        /// Les bons émis par la vente
        /// </summary>
        public IEnumerable<GestionVte.Bons.MetierBon> GetBonDebit(ContexteFrontEnd ContexteFrontEnd)
        {
            return LesRegs.Where(r => r.Bon != null && r.Rg < 0).Select(r => r.Bon).ToList();
        }

        /// <summary>
        /// Les bons rendus en règlement de la vente
        /// </summary>
        public IEnumerable<GestionVte.Bons.MetierBon> GetBonRetour()
        {
            return LesRegs.Where(r => r.Bon != null && r.Rg > 0).Select(r => r.Bon).ToList();
        }
        #endregion
    }
}
