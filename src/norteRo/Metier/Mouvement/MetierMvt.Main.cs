using System;
using System.Collections.Generic;
using System.Linq;
using logger;
using LoadResources;
using RepCommon;
using RepGestionBase;
using RepGestionBase.Replication;
using RepMetier;
using TemplateObjet.ParamsControl;
using TemplateObjet.ParamsControl.TypeParametre;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Un bon de mouvement de stock (mvtent) : ses entêtes par magasin (mvtmagasin : émission et réception d'un transfert),
    /// ses lignes par critère (mvtlig) et ses détails par taille (mvtdet). Le stock des articles suit les quantités
    /// mouvementées (qt_mvt) à chaque sauvegarde.
    /// </summary>
    public partial class MetierMvt
    {
        /// <summary>
        /// Les quantités d'un critère transférées d'un magasin à un autre, par taille.
        /// </summary>
        public class MvtTransfert
        {
            public enum TypeLigneAffiche
            {
                Demande
            }

            private readonly MetierMvt _Mvt;
            private readonly TClassTable[] _MvtMagasins;
            private readonly long _No_CritMod;

            internal MvtTransfert(MetierMvt Mvt, long No_CritMod, params TClassTable[] MvtMagasins)
            {
                _Mvt = Mvt;
                _No_CritMod = No_CritMod;
                _MvtMagasins = MvtMagasins.Where(m => m != null).ToArray();
            }

            /// <summary>
            /// La quantité demandée de la taille (rang dans la grille) ; Trouve dit si la taille est sur le bon.
            /// </summary>
            public int GetQuantite(int Taille, TypeLigneAffiche TypeLigneAffiche, ref bool Trouve)
            {
                TClassTable det = _Mvt._Detail(_MvtMagasins[0], _No_CritMod, Taille, false);
                Trouve = det != null;
                return det == null ? 0 : Convert.ToInt32(det["qt_cde"]);
            }

            /// <summary>
            /// Demande la quantité de la taille, au départ et à l'arrivée du transfert.
            /// </summary>
            public void SetQuantite(ContexteMetier ContexteMetier, int Taille, int Qte)
            {
                foreach (TClassTable mvtmagasin in _MvtMagasins)
                {
                    TClassTable det = _Mvt._Detail(mvtmagasin, _No_CritMod, Taille, true);
                    if (det == null)
                        continue;
                    det["qt_cde"] = Qte;
                    det["qt_mvtcde"] = Qte;
                    det["qt_mvt"] = Qte;
                }
            }
        }

        /// <summary>
        /// Une erreur d'importation, sur un modèle.
        /// </summary>
        public class RefErreur
        {
            public string Message;

            public RefErreur(string Message)
            {
                this.Message = Message;
            }
        }

        /// <summary>
        /// Les critères lus des bons : chaque critère avec ses articles ; rien d'autre n'en est écrit que les articles créés.
        /// </summary>
        class TModeleEnCours : TClassTable
        {
            public TModeleEnCours(ContexteCMetier ContexteCMetier)
                : base(null, new Ref_ModeleEnCours(), ContexteCMetier)
            {
            }

            protected override void ConstructionWrite(Fields Fields, List<Instruction> EnCours, int Pos, bool ErreurStop)
            {
            }
        }

        class Ref_ModeleEnCours : TRefTable
        {
            public Ref_ModeleEnCours() : base("modele")
            {
                EvConstruction += (sender, e) => new TClassTables(e.Parent, new Ref_Lien("critmod", "article"));
            }
        }

        /// <summary>
        /// Une table dont chaque ligne a une liste de lignes de la table fille.
        /// </summary>
        class Ref_Lien : TRefTable
        {
            public Ref_Lien(string Table, params string[] Filles) : base(Table)
            {
                EvConstruction += (sender, e) =>
                {
                    if (Filles.Length > 0)
                        new TClassTables(e.Parent, new Ref_Lien(Filles[0], Filles.Skip(1).ToArray()));
                };
            }
        }

        private static long _DernierCode;

        protected object MutexRead = new object();
        private TClassTable _MvtEnt;
        private TClassTable _ModeleEnCours;
        private IParamsValues _ParamsValues;
        private Dictionary<string, MagicNumber> _DicMvtMagasin = new Dictionary<string, MagicNumber>();
        private Dictionary<string, TClassTable> _DicMagasinExist = new Dictionary<string, TClassTable>();
        internal bool _ForceSauveEntete;
        private SaisiePrix _SaisiePrix;
        private bool _TousMagasins = true;
        private readonly HashSet<long> _Magasins = new HashSet<long>();
        private long? _No_MagasinReception;
        private readonly List<long> _BonCdes = new List<long>();
        private bool _AutoCoefficient;
        private readonly List<long> _CritModsCharges = new List<long>();
        private readonly Dictionary<long, Dictionary<int, long>> _Tailles = new Dictionary<long, Dictionary<int, long>>();
        private readonly HashSet<string> _Liens = new HashSet<string>();
        private Instructions _InstPlus = new Instructions();

        private MetierMvt(IParamsValues ParamsValues)
            : base(true)
        {
            _ParamsValues = ParamsValues;
            TransactionClient = true;
            EvAvantSauvegarde += (sender, e) => OnAvantSauvegarde(e.ContexteMetier);
            EvAvantSauvegardeBlock += (sender, e) =>
            {
                e.Instructions.Add(_InstPlus);
                _InstPlus = new Instructions();
            };
        }

        protected override TClassTable[] NewClass(TClassTable Parent, ContexteCMetier ContexteCMetier)
        {
            _DicMvtMagasin.Clear();
            _DicMagasinExist.Clear();
            _CritModsCharges.Clear();
            _ModeleEnCours = new TModeleEnCours(ContexteCMetier);
            _MvtEnt = new TClassTable(Parent, new Ref_Lien("mvtent", "mvtmagasin", "mvtlig", "mvtdet"), ContexteCMetier);
            // Les articles créés sont écrits avant les détails qui les nomment.
            return new TClassTable[] { _ModeleEnCours, _MvtEnt };
        }

        public override List<int> ListCheckData(ContexteMetier ContexteMetier)
        {
            return new List<int>();
        }

        public void SetArrondi(Arrondi Arrondi)
        {
        }

        #region Création et chargement
        /// <summary>
        /// Un nouveau bon du type donné (sa nature ; sans nature, un transfert émis).
        /// </summary>
        public static MetierMvt CreateMvt(ContexteMetier ContexteMetier, TypeUniversalMvt TypeUniversalMvt)
        {
            MetierMvt m = new MetierMvt(ContexteMetier.UserParams);
            if (((int)TypeUniversalMvt & MasqueNature) == 0)
                TypeUniversalMvt |= TypeUniversalMvt.EmissionTra;
            m._MvtEnt["soustype"] = (int)TypeUniversalMvt;
            m._MvtEnt["coef_pa"] = 1m;
            m._MvtEnt["datevaleur"] = DateTime.Today;
            m._MvtEnt["libelle"] = "";
            return m;
        }

        /// <summary>
        /// Charge le bon d'une entête de magasin, avec cette entête et celle qui lui répond (l'autre bout du transfert),
        /// et les critères de leurs lignes.
        /// </summary>
        public static MetierMvt LoadFromMetierMvtMagasinSeulement(ContexteMetier ContexteMetier, string No_MvtMagasin)
        {
            long no = Convert.ToInt64(No_MvtMagasin);
            MetierMvt m = new MetierMvt(ContexteMetier.UserParams);
            m.Load(ContexteMetier, new ChampWhere("mvtent", "no_mvtent = (SELECT no_mvtent FROM mvtmagasin WHERE no_mvtmagasin = " + no + ")"));
            m._MvtEnt.GetTables("mvtmagasin").Read(ContexteMetier, new ChampWhere("mvtmagasin",
                "no_mvtent = @p0 AND (no_mvtmagasin = @p1"
                + " OR no_mvtmagasin IN(SELECT l.no_mvtmagasin FROM mvtmagasin AS s JOIN mvtmagasin AS l ON(l.no_mvtent = s.no_mvtent AND l.no_magasin = s.no_magasinlien AND l.no_magasinlien = s.no_magasin AND l.sens = -s.sens) WHERE s.no_mvtmagasin = @p1))", m._MvtEnt["no_mvtent"], no));
            foreach (TClassTable mvtmagasin in m._MvtEnt.GetTables("mvtmagasin"))
            {
                m.CalculDicMagasinEnt(mvtmagasin);
                foreach (TClassTable mvtlig in mvtmagasin.GetTables("mvtlig"))
                    m.LoadCritMod(ContexteMetier, Convert.ToInt64(mvtlig["no_critmod"]));
            }
            return m;
        }

        /// <summary>
        /// Charge le critère (et ses articles) en plus de ceux déjà chargés.
        /// </summary>
        public void LoadCritMod(ContexteMetier ContexteMetier, long No_CritMod)
        {
            if (_CritModsCharges.Contains(No_CritMod))
                return;
            _CritModsCharges.Add(No_CritMod);
            _ModeleEnCours.GetTables("critmod").Read(ContexteMetier, new ChampWhere("critmod", "no_critmod IN(" + StringSQL.GenerationIN(_CritModsCharges) + ")"));
            Dictionary<int, long> tailles = new Dictionary<int, long>();
            ContexteMetier.SQLReader("SELECT lt.ordre, lt.no_libtaille FROM critmod AS c JOIN modele AS m ON(m.no_modele = c.no_modele) JOIN libtaille AS lt ON(lt.no_grille_taille = m.no_grille_taille) WHERE c.no_critmod = @p0 AND lt.ordre IS NOT NULL",
                d => tailles[d.DataReader.GetInt32(0)] = d.DataReader.GetInt64(1), No_CritMod);
            _Tailles[No_CritMod] = tailles;
        }

        public void LoadCritMod(ContexteMetier ContexteMetier, string No_CritMod)
        {
            LoadCritMod(ContexteMetier, Convert.ToInt64(No_CritMod));
        }

        /// <summary>
        /// Fait de ce bon chargé un nouveau bon, copie du premier (écrit comme tel à la sauvegarde).
        /// </summary>
        public void CloneNew()
        {
            _MvtEnt.SetNouveau();
            foreach (TClassTable mvtmagasin in _MvtEnt.GetTables("mvtmagasin"))
            {
                mvtmagasin["code_ent"] = null;
                mvtmagasin["keytlr"] = null;
                foreach (TClassTable mvtdet in mvtmagasin.GetTables("mvtlig").SelectMany(l => l.GetTables("mvtdet")))
                    mvtdet["stock.qt_mvt"] = 0;
            }
        }
        #endregion

        /// <summary>
        /// La clé du bon d'une ligne à importer : les lignes de même clé vont dans un même bon.
        /// </summary>
        public static string CalculCleUniciteImport(LigneTra Ligne)
        {
            return string.Join("|", Ligne.No_Collection, Ligne.DateTra.ToString("yyyyMMdd"), (int)Ligne.TypeUniversalMvt, Ligne.TagCde, Ligne.PolitiquePrixCession, Ligne.PolitiquePrixBoutique);
        }

        /// <summary>
        /// La clé d'une ligne à importer dans son bon : son bon puis son critère, pour importer un critère à la fois.
        /// </summary>
        public static string CalculCleUniciteCritereImport(LigneTra Ligne)
        {
            return CalculCleUniciteImport(Ligne) + "|" + Ligne.No_CritMod.PadLeft(20, '0');
        }

        #region Entête
        public void SetAllMagasins(bool Tous)
        {
            _TousMagasins = Tous;
            _Magasins.Clear();
        }

        public void SetMagasins(long No_Magasin, bool Choisi)
        {
            if (Choisi)
                _Magasins.Add(No_Magasin);
            else
                _Magasins.Remove(No_Magasin);
        }

        /// <summary>
        /// Le magasin qui reçoit les transferts (celui des commandes liées).
        /// </summary>
        public void SetMagasinReception(long No_Magasin)
        {
            _No_MagasinReception = No_Magasin;
        }

        /// <summary>
        /// Lie le bon aux commandes clients données.
        /// </summary>
        public void AddBonCde(ContexteMetier ContexteMetier, long[] No_EntCdes)
        {
            foreach (long no in No_EntCdes)
                if (!_BonCdes.Contains(no))
                {
                    _BonCdes.Add(no);
                    _InstPlus.Add(new InstInsertLienMagic("mvtentcde", new Field[] { _MvtEnt.GetMagicField("no_mvtent"), new Field("no_entcde", no) }));
                }
        }

        public void SetMvtEntCoefPa(decimal Coef_Pa)
        {
            if (Coef_Pa >= 0)
                _MvtEnt["coef_pa"] = Coef_Pa;
        }

        public void SetMvtEntDateValeur(DateTime Date)
        {
            _MvtEnt["datevaleur"] = Date.Date;
        }

        public void SetMvtEntNoCollection(long No_Collection)
        {
            _MvtEnt["no_collection"] = No_Collection;
        }

        public long GetMvtEntNoCollection()
        {
            return Convert.ToInt64(_MvtEnt["no_collection"]);
        }

        public void SetMvtEntLibelle(string Libelle)
        {
            _MvtEnt["libelle"] = Libelle ?? "";
        }

        public void SetMvtEntPolitiqueDeSaisie(PolitiqueDeSaisie PolitiqueDeSaisie)
        {
            _MvtEnt["politiquedesaisie"] = (int)PolitiqueDeSaisie;
        }

        public void SetMvtEntPolitiquePrixCession(PolitiquePrixCession PolitiquePrixCession, ContexteMetier ContexteMetier)
        {
            _MvtEnt["politiqueprixcession"] = (int)PolitiquePrixCession;
        }

        public void SetMvtEntPolitiquePrixBoutique(PolitiquePrixBoutique PolitiquePrixBoutique)
        {
            _MvtEnt["politiqueprixboutique"] = (int)PolitiquePrixBoutique;
        }

        /// <summary>
        /// Le coefficient de prix d'achat des détails est celui du bon (AutoCoef) ou reste celui saisi.
        /// </summary>
        public void SetAutoCoefficient(bool AutoCoef)
        {
            _AutoCoefficient = AutoCoef;
        }

        /// <summary>
        /// Recalcule le prix d'achat des détails non saisis à la main avec le coefficient du bon.
        /// </summary>
        public void SetCoefMvtMagasin()
        {
            if (!_AutoCoefficient)
                return;
            foreach (TClassTable mvtdet in _Details())
                if ((Convert.ToInt32(mvtdet["manuel"] ?? 0) & 1) == 0 && mvtdet["article.ligne"] != null)
                    mvtdet["paht"] = Convert.ToDecimal(((TClassTable)mvtdet["article.ligne"])["pa"] ?? 0m) * Convert.ToDecimal(_MvtEnt["coef_pa"]);
        }

        /// <summary>
        /// Ajoute (s'il n'y sont pas) l'entête d'émission du magasin E et celle de réception du magasin R quand il est
        /// choisi ; MagicMagasinR est nul quand R n'est pas choisi.
        /// </summary>
        public void AddEnteteTransfert(long No_MagasinE, long No_MagasinR, out MagicNumber MagicMagasinE, out MagicNumber MagicMagasinR)
        {
            if (_No_MagasinReception != null)
                No_MagasinR = _No_MagasinReception.Value;
            MagicMagasinE = _AddEntete(No_MagasinE, No_MagasinR, -1, TypeRealMvt.EmissionStock);
            MagicMagasinR = _AddEntete(No_MagasinR, No_MagasinE, 1, TypeRealMvt.ReceptionStock);
        }

        private MagicNumber _AddEntete(long No_Magasin, long No_MagasinLien, int Sens, TypeRealMvt TypeEnt)
        {
            if (Sens == 1 && !_TousMagasins && !_Magasins.Contains(No_Magasin))
                return null;
            string cle = _CleMag(No_Magasin, Sens, No_MagasinLien);
            if (_DicMvtMagasin.ContainsKey(cle))
                return _DicMvtMagasin[cle];
            TClassTable m = _MvtEnt.GetTables("mvtmagasin").AddNewClassTable();
            m["no_magasin"] = No_Magasin;
            m["no_magasinlien"] = No_MagasinLien;
            m["sens"] = Sens;
            m["typeent"] = (int)TypeEnt;
            m["soustype"] = _MvtEnt["soustype"];
            m["maj"] = OpMaj.Ajout;
            m["annulation"] = false;
            m["modifsens"] = false;
            m["tag"] = "";
            m["tagmeta"] = "";
            CalculDicMagasinEnt(m);
            return m.MagicNumber;
        }

        private TClassTable _MvtMagasin(MagicNumber MagicNumber)
        {
            return _MvtEnt.GetTables("mvtmagasin")[MagicNumber];
        }

        public void SetMvtMagasinsTag(MagicNumber MagicNumber, string Tag)
        {
            _MvtMagasin(MagicNumber)["tag"] = Tag ?? "";
        }

        public void SetMvtMagasinsSousType(MagicNumber MagicNumber, TypeUniversalMvt TypeUniversalMvt)
        {
            _MvtMagasin(MagicNumber)["soustype"] = (int)TypeUniversalMvt;
        }

        /// <summary>
        /// La nature du bon : celle de sa première entête de magasin.
        /// </summary>
        public TypeRealMvt GetMvtEntTypeEntConfiguration()
        {
            TClassTable m = _MvtEnt.GetTables("mvtmagasin").A_Afficher.FirstOrDefault();
            return m == null ? TypeRealMvt.EmissionStock : (TypeRealMvt)Convert.ToInt32(m["typeent"]);
        }

        /// <summary>
        /// Les numéros des entêtes du bon.
        /// </summary>
        public IEnumerable<long> GetListCodeEnt()
        {
            return _MvtEnt.GetTables("mvtmagasin").A_Afficher.Where(m => m["code_ent"] != null).Select(m => Convert.ToInt64(m["code_ent"])).Distinct().ToList();
        }

        public IEnumerable<MagicField> GetMvtMagasinsMagicField()
        {
            return _MvtEnt.GetTables("mvtmagasin").A_Afficher.Select(m => m.GetMagicField("no_mvtmagasinref")).ToList();
        }

        /// <summary>
        /// Lie les entêtes du bon à celles données (mvtmagasinlien).
        /// </summary>
        public void AddLien(List<MagicField> No_MvtMagasinsLien)
        {
            foreach (TClassTable m in _MvtEnt.GetTables("mvtmagasin").A_Afficher)
                foreach (MagicField lien in No_MvtMagasinsLien)
                    if (lien.MagicNumber != m.MagicNumber && _Liens.Add(m.MagicNumber.Numero + "-" + lien.MagicNumber.Numero))
                        _InstPlus.Add(new InstInsertLienMagic("mvtmagasinlien", new Field[] { m.GetMagicField("no_mvtmagasinvers"), lien }));
        }

        private static string _CleMag(long No_Magasin, int Sens, object No_MagasinLien)
        {
            return string.Format("{0}-{1}-{2}", No_Magasin, Sens, No_MagasinLien == null ? 0 : Convert.ToInt64(No_MagasinLien));
        }

        private void _RemouveExist(TClassTable MvtMagasin)
        {
            foreach (string cle in _DicMagasinExist.Where(kp => kp.Value == MvtMagasin).Select(kp => kp.Key).ToList())
                _DicMagasinExist.Remove(cle);
        }

        private void _AddExist(TClassTable MvtMagasin)
        {
            _DicMagasinExist[_CleMag(Convert.ToInt64(MvtMagasin["no_magasin"]), Convert.ToInt32(MvtMagasin["sens"]), MvtMagasin["no_magasinlien"])] = MvtMagasin;
        }

        /// <summary>
        /// Range l'entête de magasin parmi celles du bon.
        /// </summary>
        public void CalculDicMagasinEnt(TClassTable MvtMagasin)
        {
            string cle = _CleMag(Convert.ToInt64(MvtMagasin["no_magasin"]), Convert.ToInt32(MvtMagasin["sens"]), MvtMagasin["no_magasinlien"]);
            if (!_DicMvtMagasin.ContainsKey(cle))
                _DicMvtMagasin.Add(cle, MvtMagasin.MagicNumber);
            _AddExist(MvtMagasin);
        }

        /// <summary>
        /// Le sens du stock d'une nature de mouvement : -1 en sortie, 1 en entrée.
        /// </summary>
        private static int _RetourSens(TypeUniversalMvt TypeUniversalMvt)
        {
            switch ((TypeUniversalMvt)((int)TypeUniversalMvt & MasqueNature))
            {
                case TypeUniversalMvt.EmissionRet:
                case TypeUniversalMvt.RetrocessionAvoir:
                case TypeUniversalMvt.PrepaVteCdeTra:
                case TypeUniversalMvt.EmissionVteTra:
                case TypeUniversalMvt.EmissionVteCdeTra:
                case TypeUniversalMvt.EmissionTra:
                case TypeUniversalMvt.PrepaTra:
                case TypeUniversalMvt.PrepaTraVte:
                    return -1;
                default:
                    return 1;
            }
        }
        #endregion

        #region Lignes et détails
        /// <summary>
        /// Les quantités du critère entre deux magasins : l'entête du magasin vers le magasin lien (son émission quand le
        /// bon va dans les deux sens) et celle qui lui répond (la réception) ; nul quand le bon n'a pas ces magasins.
        /// </summary>
        public MvtTransfert GetTransfert(long No_Magasin, long No_MagasinLien, long No_CritMod, MvtTransfert.TypeLigneAffiche TypeLigneAffiche)
        {
            Func<long, long, int, TClassTable> entete = (mag, lien, sens) => _MvtEnt.GetTables("mvtmagasin").A_Afficher.Where(m =>
                Convert.ToInt64(m["no_magasin"]) == mag && (m["no_magasinlien"] == null ? 0 : Convert.ToInt64(m["no_magasinlien"])) == lien)
                .OrderBy(m => Convert.ToInt32(m["sens"]) == sens ? 0 : 1).FirstOrDefault();
            TClassTable premier = entete(No_Magasin, No_MagasinLien, -1);
            TClassTable second = entete(No_MagasinLien, No_Magasin, 1);
            if (premier == null && second == null)
                return null;
            return new MvtTransfert(this, No_CritMod, premier, second);
        }

        private IEnumerable<TClassTable> _Details()
        {
            return _MvtEnt.GetTables("mvtmagasin").A_Afficher.SelectMany(m => m.GetTables("mvtlig").A_Afficher).SelectMany(l => l.GetTables("mvtdet").A_Afficher);
        }

        private TClassTable _Article(TClassTable MvtDet)
        {
            if (MvtDet["article.ligne"] == null && MvtDet["no_article"] != null)
                MvtDet["article.ligne"] = _ModeleEnCours.GetTables("critmod").SelectMany(c => c.GetTables("article")).FirstOrDefault(a => a.IsPrimaryKey && Convert.ToInt64(a["no_article"]) == Convert.ToInt64(MvtDet["no_article"]));
            return (TClassTable)MvtDet["article.ligne"];
        }

        /// <summary>
        /// Le détail de la taille (rang dans la grille du modèle) du critère sur l'entête ; Creation l'ajoute, avec sa
        /// ligne et l'article du magasin, quand il manque.
        /// </summary>
        internal TClassTable _Detail(TClassTable MvtMagasin, long No_CritMod, int Taille, bool Creation)
        {
            long no_libtaille;
            if (!_Tailles.ContainsKey(No_CritMod) || !_Tailles[No_CritMod].TryGetValue(Taille, out no_libtaille))
                return null;
            long no_magasin = Convert.ToInt64(MvtMagasin["no_magasin"]);
            TClassTables lignes = MvtMagasin.GetTables("mvtlig");
            TClassTable ligne = lignes.A_Afficher.FirstOrDefault(l => Convert.ToInt64(l["no_critmod"]) == No_CritMod);
            if (ligne == null)
            {
                if (!Creation)
                    return null;
                ligne = lignes.AddNewClassTable();
                ligne["no_critmod"] = No_CritMod;
                ligne["code_ligne"] = lignes.Count;
                ligne["heureutc"] = DateTime.UtcNow;
            }
            foreach (TClassTable det in ligne.GetTables("mvtdet").A_Afficher)
            {
                TClassTable a = _Article(det);
                if (a != null && Convert.ToInt64(a["no_libtaille"]) == no_libtaille)
                    return det;
            }
            if (!Creation)
                return null;

            TClassTable critmod = _ModeleEnCours.GetTables("critmod").GetNo(No_CritMod);
            TClassTables articles = critmod.GetTables("article");
            TClassTable article = articles.A_Afficher.FirstOrDefault(a => Convert.ToInt64(a["no_libtaille"]) == no_libtaille && Convert.ToInt64(a["no_magasin"]) == no_magasin);
            if (article == null)
            {
                TClassTable modele = articles.A_Afficher.FirstOrDefault(a => Convert.ToInt64(a["no_libtaille"]) == no_libtaille);
                article = articles.AddNewClassTable();
                article["no_magasin"] = no_magasin;
                article["no_libtaille"] = no_libtaille;
                article["stock"] = 0;
                foreach (string prix in new[] { "pa", "pamp", "pa_hc", "pva", "pvaht" })
                    article[prix] = modele == null ? 0m : modele[prix];
            }
            TClassTable mvtdet = ligne.GetTables("mvtdet").AddNewClassTable();
            if (article.IsPrimaryKey)
                mvtdet["no_article"] = article["no_article"];
            else
                mvtdet.SetPointeurMemoire(article, "no_article");
            mvtdet["article.ligne"] = article;
            mvtdet["stock.qt_mvt"] = 0;
            foreach (string qte in new[] { "qt_mvt", "qt_mvtcde", "qt_a", "qt_cde", "manuel" })
                mvtdet[qte] = 0;
            decimal pa = Convert.ToDecimal(article["pa"] ?? 0m);
            mvtdet["paht"] = _AutoCoefficient ? pa * Convert.ToDecimal(_MvtEnt["coef_pa"]) : pa;
            mvtdet["pvttc"] = article["pva"] ?? 0m;
            mvtdet["pvht"] = article["pvaht"] ?? 0m;
            return mvtdet;
        }
        #endregion

        #region Sauvegarde
        /// <summary>
        /// Complète le bon avant sa sauvegarde : numéros des nouvelles entêtes, dates et sens sur les détails, et le stock
        /// des articles suivant les quantités mouvementées changées.
        /// </summary>
        public void OnAvantSauvegarde(ContexteMetier ContexteMetier)
        {
            if (_ForceSauveEntete)
                _MvtEnt.SetModifDonnee("libelle");
            long code = 0;
            foreach (TClassTable mvtmagasin in _MvtEnt.GetTables("mvtmagasin").A_Afficher)
            {
                if (mvtmagasin["code_ent"] == null)
                {
                    if (code == 0)
                        lock (MutexRead)
                            code = _DernierCode = Math.Max(_DernierCode, Convert.ToInt64(ContexteMetier.SqlQueryValue("SELECT COALESCE(max(code_ent), 0) FROM mvtmagasin"))) + 1;
                    mvtmagasin["code_ent"] = code;
                }
                if (mvtmagasin["datevaleur"] == null)
                    mvtmagasin["datevaleur"] = _MvtEnt["datevaleur"];
                if (mvtmagasin["no_collection"] == null)
                    mvtmagasin["no_collection"] = _MvtEnt["no_collection"];
                int sens = Convert.ToInt32(mvtmagasin["sens"]);
                // Une entête validée qui passe en annulation rend le stock de ses quantités mouvementées.
                if (mvtmagasin.IsPrimaryKey && mvtmagasin.GetIsModifDonnee("maj") && Convert.ToInt32(mvtmagasin["maj"]) == (int)OpMaj.Annulation
                    && Convert.ToInt32(ContexteMetier.SqlQueryValue("SELECT maj FROM mvtmagasin WHERE no_mvtmagasin = @p0", mvtmagasin["no_mvtmagasin"]) ?? 0) == (int)OpMaj.Valide)
                    _InstPlus.Add(new InstructionSQL("UPDATE article AS a SET stock = COALESCE(a.stock, 0) - s.qte * @p1 FROM (SELECT d.no_article, sum(d.qt_mvt) AS qte FROM mvtdet AS d JOIN mvtlig AS l ON(l.no_mvtlig = d.no_mvtlig) "
                        + "WHERE l.no_mvtmagasin = @p0 GROUP BY d.no_article) AS s WHERE a.no_article = s.no_article", Convert.ToInt64(mvtmagasin["no_mvtmagasin"]), sens));
                foreach (TClassTable mvtdet in mvtmagasin.GetTables("mvtlig").A_Afficher.SelectMany(l => l.GetTables("mvtdet").A_Afficher))
                {
                    if (mvtdet.IsCreation)
                    {
                        mvtdet["t_sens"] = sens;
                        mvtdet["t_datevaleur"] = mvtmagasin["datevaleur"];
                        mvtdet["t_typeent"] = _TypeEntDetail((TypeRealMvt)Convert.ToInt32(mvtmagasin["typeent"]));
                    }
                    if (!mvtdet.GetIsModifDonnee("qt_mvt"))
                        continue;
                    int applique = mvtdet["stock.qt_mvt"] != null ? Convert.ToInt32(mvtdet["stock.qt_mvt"])
                        : Convert.ToInt32(ContexteMetier.SqlQueryValue("SELECT qt_mvt FROM mvtdet WHERE no_mvtdet = @p0", mvtdet["no_mvtdet"]) ?? 0);
                    int delta = (Convert.ToInt32(mvtdet["qt_mvt"]) - applique) * sens;
                    mvtdet["stock.qt_mvt"] = mvtdet["qt_mvt"];
                    if (delta == 0)
                        continue;
                    TClassTable article = _Article(mvtdet);
                    if (article != null && article.IsCreation)
                        article["stock"] = Convert.ToInt32(article["stock"] ?? 0) + delta;
                    else
                    {
                        _InstPlus.Add(new InstructionSQL("UPDATE article SET stock = COALESCE(stock, 0) + @p0 WHERE no_article = @p1", delta, Convert.ToInt64(mvtdet["no_article"])));
                        if (article != null)
                            article["stock"] = Convert.ToInt32(article["stock"] ?? 0) + delta;
                        if (article != null)
                            article.SetLecture("stock", true);
                    }
                }
            }
        }

        /// <summary>
        /// Le type d'un détail (mvtdet.t_typeent) : 192 les transferts, 128 les commandes, 64 les entrées et sorties.
        /// </summary>
        private static int _TypeEntDetail(TypeRealMvt TypeEnt)
        {
            switch (TypeEnt)
            {
                case TypeRealMvt.EmissionStock:
                case TypeRealMvt.ReceptionStock:
                    return 192;
                case TypeRealMvt.CommandeFournisseur:
                case TypeRealMvt.CommmandeClient:
                    return 128;
                default:
                    return 64;
            }
        }

        /// <summary>
        /// Valide le bon : ses entêtes passent à l'état validé, les détails sans quantité mouvementée prennent la
        /// quantité demandée (Force valide aussi les entêtes en annulation).
        /// </summary>
        public void SetValideMvt(ContexteMetier ContexteMetier, bool Force)
        {
            foreach (TClassTable mvtmagasin in _MvtEnt.GetTables("mvtmagasin").A_Afficher)
            {
                if (!Force && mvtmagasin["annulation"] != null && (bool)mvtmagasin["annulation"])
                    continue;
                mvtmagasin["maj"] = OpMaj.Valide;
                mvtmagasin["datevalidation"] = DateTime.Now;
                foreach (TClassTable mvtdet in mvtmagasin.GetTables("mvtlig").A_Afficher.SelectMany(l => l.GetTables("mvtdet").A_Afficher))
                {
                    if (Convert.ToInt32(mvtdet["qt_mvt"]) == 0 && Convert.ToInt32(mvtdet["qt_cde"] ?? 0) != 0)
                        mvtdet["qt_mvt"] = mvtdet["qt_cde"];
                    mvtdet["t_maj"] = (int)OpMaj.Valide;
                }
            }
            Sauvegarde(ContexteMetier);
        }

        /// <summary>
        /// Annule le stock d'une entête de magasin du bon annulé (instructions du magasin) ; une entête modifiée est
        /// annulée par son contre-bon.
        /// </summary>
        private void _LectureMvtMagasinAnnulation(ContexteMetier ContexteMetier, long No_MvtMagasin, long No_Magasin, object No_MagasinLien, Dictionary<long, Instructions> Insts, OpMaj OpMaj)
        {
            if (OpMaj == OpMaj.Modification)
                return;
            if (!Insts.ContainsKey(No_Magasin))
                Insts.Add(No_Magasin, new Instructions());
            ContexteMetier.SQLReader("SELECT d.no_article, d.qt_mvt * m.sens FROM mvtdet AS d JOIN mvtlig AS l ON(l.no_mvtlig = d.no_mvtlig) JOIN mvtmagasin AS m ON(m.no_mvtmagasin = l.no_mvtmagasin) WHERE m.no_mvtmagasin = @p0 AND d.qt_mvt <> 0",
                d => Insts[No_Magasin].Add(new InstructionSQL("UPDATE article SET stock = COALESCE(stock, 0) - @p0 WHERE no_article = @p1", d.DataReader.GetInt32(1), d.DataReader.GetInt64(0))), No_MvtMagasin);
        }

        /// <summary>
        /// Contrôle un bon à importer : ses magasins existent et un transfert va d'un magasin à un autre.
        /// Vrai (arrêt) quand il est faux, l'erreur étant écrite dans ULog.
        /// </summary>
        public static bool ControlMetier(MetierMvt Mvt, ULog ULog, Dictionary<string, MetierMvt> DicMetierMvt, ContexteMetier ContexteMetier)
        {
            foreach (TClassTable m in Mvt._MvtEnt.GetTables("mvtmagasin").A_Afficher)
            {
                if (Convert.ToInt64(ContexteMetier.SqlQueryValue("SELECT count(*) FROM magasin WHERE no_magasin = @p0", m["no_magasin"])) == 0)
                {
                    ULog.Error(LoadPack.StringFormat("Le magasin {0} n'existe pas", m["no_magasin"]));
                    return true;
                }
                if (Convert.ToInt64(m["no_magasin"]) == Convert.ToInt64(m["no_magasinlien"] ?? 0L))
                {
                    ULog.Error(LoadPack.StringFormat("Transfert du magasin {0} vers lui-même", m["no_magasin"]));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Écrit dans ULog les articles des bons dont le stock est négatif (en avertissement, ou en information).
        /// </summary>
        public static void EcritureJournalNegatif(ContexteMetier ContexteMetier, bool Avertissement, Dictionary<string, MetierMvt> DicMetierMvt, ULog ULog)
        {
            List<long> articles = DicMetierMvt.Values.SelectMany(m => m._Details()).Where(d => d["no_article"] != null).Select(d => Convert.ToInt64(d["no_article"])).Distinct().ToList();
            if (articles.Count == 0)
                return;
            ContexteMetier.SQLReader("SELECT a.no_article, a.stock, m.code_magasin FROM article AS a LEFT JOIN magasin AS m ON(m.no_magasin = a.no_magasin) WHERE a.stock < 0 AND a.no_article = ANY(@p0)", d =>
            {
                string texte = LoadPack.StringFormat("Stock négatif de l'article {0} au magasin {1} : {2}", d.DataReader.GetInt64(0), d.DataReader.GetString(2), d.DataReader.GetInt32(1));
                if (Avertissement)
                    ULog.Warning(texte);
                else
                    ULog.Info(texte);
            }, articles.ToArray());
        }

        /// <summary>
        /// Importe les lignes dans des transferts liés aux bons donnés (commandes clients, ou transferts) : les lignes d'un
        /// critère inconnu sont écartées et notées dans DicModeleErreur.
        /// </summary>
        private static void ImportationTransfertAJourX(ContexteMetier ContexteMetier, Dictionary<string, LigneTra> DicLignes, Dictionary<string, MetierMvt> DicMetierMvt, string Libelle, decimal Coef_Pa, List<long> Bons, bool Reliquat, bool Preparation, DateTime? DateValidite, Instructions ListInsPlus, ULog ulog, bool IsCommande, Dictionary<string, RefErreur> DicModeleErreur)
        {
            Dictionary<string, LigneTra> lignes = new Dictionary<string, LigneTra>();
            foreach (KeyValuePair<string, LigneTra> kp in DicLignes)
            {
                if (Convert.ToInt64(ContexteMetier.SqlQueryValue("SELECT count(*) FROM critmod WHERE no_critmod = @p0", Convert.ToInt64(kp.Value.No_CritMod))) == 0)
                {
                    DicModeleErreur[kp.Key] = new RefErreur(LoadPack.StringFormat("Critère {0} inconnu", kp.Value.No_CritMod));
                    continue;
                }
                if (DateValidite != null)
                    kp.Value.DateTra = DateValidite.Value;
                lignes.Add(kp.Key, kp.Value);
            }
            ImportationTransfert(ContexteMetier, lignes, DicMetierMvt, Libelle, Coef_Pa, Preparation ? TypeUniversalMvt.PrepaTra : TypeUniversalMvt.EmissionTra, PolitiqueDeSaisie.Aucune, ListInsPlus, ulog, !Reliquat);
            foreach (MetierMvt mvt in DicMetierMvt.Values)
            {
                if (IsCommande)
                    mvt.AddBonCde(ContexteMetier, Bons.ToArray());
                else
                    mvt.AddLien(ContexteMetier.SqlQueryListInt64("SELECT no_mvtmagasin FROM mvtmagasin WHERE no_mvtent = ANY(@p0)", Bons.ToArray()).Select(no => new MagicField("no_mvtmagasinref", "mvtmagasin", new MagicNumber(no))).ToList());
                mvt.Sauvegarde(ContexteMetier);
            }
        }
        #endregion
    }
}
