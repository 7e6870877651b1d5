using System;
using System.Collections.Generic;
using System.Linq;
using RepGestionBase;
using RepGestionBase.Replication;
using RepMetier;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Un modèle (modele) avec ses critères (critmod : niveaux 1 à 4) et leurs articles (article, par taille et magasin).
    /// </summary>
    public class MetierModele : CMetier
    {
        /// <summary>
        /// Un critère du modèle : la déclinaison niveau1..niveau4 d'un modèle.
        /// </summary>
        public class CritMod
        {
            public TClassTable _CritMod;

            public string Niveau1 = "";
            public string Niveau2 = "";
            public string Niveau3 = "";
            public string Niveau4 = "";

            public CritMod(TClassTable CritMod)
            {
                _CritMod = CritMod;
            }

            public long? No_CritMod
            {
                get { return _CritMod["no_critmod"] == null ? (long?)null : Convert.ToInt64(_CritMod["no_critmod"]); }
            }

            public MagicNumber MagicCritMod
            {
                get { return _CritMod.MagicNumber; }
            }

            public bool Pm
            {
                get { return _CritMod["pm"] != null && (bool)_CritMod["pm"]; }
            }

            /// <summary>
            /// Retire un article du critère (un article créé pour une ligne qui n'est pas gardée).
            /// </summary>
            public void DeleteArticle(TClassTable Article)
            {
                Article.Delete();
            }
        }

        private TClassTable _Modele;
        private readonly List<CritMod> _CritMods = new List<CritMod>();

        /// <summary>
        /// Les codes barres du modèle, quand ils sont chargés avec lui.
        /// </summary>
        public CMetier MetierGencod { get; set; }

        public MetierModele()
            : base(true)
        {
        }

        protected override TClassTable[] NewClass(TClassTable Parent, ContexteCMetier ContexteCMetier)
        {
            _CritMods.Clear();
            _Modele = new TClassTable(Parent, new Ref_Modele(), ContexteCMetier);
            return new TClassTable[] { _Modele };
        }

        public override List<int> ListCheckData(ContexteMetier ContexteMetier)
        {
            return new List<int>();
        }

        /// <summary>
        /// Charge le modèle et tous ses critères.
        /// </summary>
        public static MetierModele LoadFromModele(ContexteMetier ContexteMetier, long No_Modele)
        {
            MetierModele m = new MetierModele();
            m.Load(ContexteMetier, new ChampWhere("modele", "no_modele = " + No_Modele));
            m._LireCritMods(ContexteMetier, null);
            return m;
        }

        /// <summary>
        /// Charge le modèle d'un critère : avec ce seul critère, ou avec tous ceux du modèle (Tous).
        /// </summary>
        public static MetierModele LoadFromCritMod(ContexteMetier ContexteMetier, long No_CritMod, bool Tous)
        {
            MetierModele m = new MetierModele();
            m.Load(ContexteMetier, new ChampWhere("modele", "no_modele = (SELECT no_modele FROM critmod WHERE no_critmod = " + No_CritMod + ")"));
            m._LireCritMods(ContexteMetier, Tous ? (long?)null : No_CritMod);
            return m;
        }

        private void _LireCritMods(ContexteMetier ContexteMetier, long? No_CritMod)
        {
            _CritMods.Clear();
            Dictionary<long, string[]> niveaux = new Dictionary<long, string[]>();
            if (_Modele.IsPrimaryKey)
                ContexteMetier.SQLReader("SELECT c.no_critmod, COALESCE(n1.libelle, ''), COALESCE(n2.libelle, ''), COALESCE(n3.libelle, ''), COALESCE(n4.libelle, '') FROM critmod AS c "
                    + "LEFT JOIN niveau1 AS n1 ON(n1.no_niveau1 = c.no_niveau1) LEFT JOIN niveau2 AS n2 ON(n2.no_niveau2 = c.no_niveau2) "
                    + "LEFT JOIN niveau3 AS n3 ON(n3.no_niveau3 = c.no_niveau3) LEFT JOIN niveau4 AS n4 ON(n4.no_niveau4 = c.no_niveau4) "
                    + "WHERE c.no_modele = @p0",
                    d => { niveaux[d.DataReader.GetInt64(0)] = new[] { d.DataReader.GetString(1), d.DataReader.GetString(2), d.DataReader.GetString(3), d.DataReader.GetString(4) }; },
                    _Modele["no_modele"]);
            foreach (TClassTable critmod in _Modele.GetTables("critmod"))
            {
                long no = Convert.ToInt64(critmod["no_critmod"]);
                if (No_CritMod != null && no != No_CritMod)
                    continue;
                CritMod cm = new CritMod(critmod);
                string[] n;
                if (niveaux.TryGetValue(no, out n))
                {
                    cm.Niveau1 = n[0];
                    cm.Niveau2 = n[1];
                    cm.Niveau3 = n[2];
                    cm.Niveau4 = n[3];
                }
                _CritMods.Add(cm);
            }
        }

        /// <summary>
        /// Les critères chargés du modèle.
        /// </summary>
        public List<CritMod> GetCritMods()
        {
            return _CritMods;
        }

        /// <summary>
        /// Les critères chargés du modèle, avec leurs articles.
        /// </summary>
        public List<CritMod> GetCritModsFull()
        {
            return _CritMods;
        }

        /// <summary>
        /// Vrai quand un article a été ajouté ou retiré à un critère chargé.
        /// </summary>
        public bool IsModification()
        {
            return _CritMods.Any(cm => cm._CritMod.GetTables("article").Any(a => a.IsCreation != a.IsDeleted));
        }

        class Ref_Modele : TRefTable
        {
            public Ref_Modele() : base("modele")
            {
                EvConstruction += (sender, e) => new TClassTables(e.Parent, new Ref_CritMod());
            }
        }

        class Ref_CritMod : TRefTable
        {
            public Ref_CritMod() : base("critmod")
            {
                EvConstruction += (sender, e) => new TClassTables(e.Parent, new TRefTable("article"));
            }
        }
    }
}
