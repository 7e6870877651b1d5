using System.Collections.Generic;
using GestionVteBis.TicketService;
using LienSGBDM;

namespace Gestion
{
    /// <summary>
    /// Un article vendu : son code, son modèle/critère et taille, son prix de vente dans le magasin
    /// </summary>
    public class MetierArticle
    {
        /// <summary>
        /// L'article de base : son code et s'il est suivi par numéros de série
        /// </summary>
        public class BaseArticle
        {
            public string ArtCode;
            public bool Enumere;
        }

        public long? No_Article;
        public long No_CritMod;
        public long No_LibTaille;
        private readonly BaseArticle _Base = new BaseArticle();
        private decimal _Prix;

        /// <summary>
        /// Le prix d'achat moyen pondéré de l'article
        /// </summary>
        public decimal PAMP;

        /// <summary>
        /// La TVA de l'article, celle de son groupe de taxes, en coefficient (1.2 pour 20 %)
        /// </summary>
        public decimal Taxe1;

        /// <summary>
        /// Le ticket de service que vend l'article (ses paramètres, tsparams) ; null si l'article n'est pas un service
        /// </summary>
        public MetierTicketService TicketService;
        private List<string> _Serieux = new List<string>();

        /// <summary>
        /// L'article de ce code barres dans le magasin (null si le code est inconnu) ; celui du critère et de la taille
        /// choisis quand le code en a plusieurs
        /// </summary>
        public static MetierArticle LoadFromCode(string Code, long No_Magasin, long? No_CritMod = null, long? No_LibTaille = null)
        {
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT cc.no_critmod, cc.no_libtaille FROM code AS c JOIN critcode AS cc USING(no_code) WHERE c.code = @p0 " +
                "ORDER BY cc.no_critmod IS NOT DISTINCT FROM @p1 AND cc.no_libtaille IS NOT DISTINCT FROM @p2 DESC", Code, No_CritMod, No_LibTaille);
            return l.Count == 0 ? null : Load((long)l[0]["no_critmod"], (long)l[0]["no_libtaille"], Code, No_Magasin);
        }

        /// <summary>
        /// L'article du critère et de la taille dans le magasin, vendu sous ce code
        /// </summary>
        public static MetierArticle Load(long No_CritMod, long No_LibTaille, string Code, long No_Magasin)
        {
            MetierArticle a = new MetierArticle { No_CritMod = No_CritMod, No_LibTaille = No_LibTaille };
            a._Base.ArtCode = Code;
            foreach (Dictionary<string, object> d in RequeteSQL.Lire("SELECT no_article, pva, pamp, g.taxe1, no_tsparams, ts.suivi, ts.nombredecopy FROM article " +
                "LEFT JOIN groupe_taxe AS g USING(no_groupe_taxe) LEFT JOIN tsparams AS ts USING(no_tsparams) WHERE no_critmod = @p0 AND no_libtaille = @p1 " +
                "ORDER BY no_magasin = @p2 DESC LIMIT 1", No_CritMod, No_LibTaille, No_Magasin))
            {
                if (d["no_tsparams"] != null)
                    a.TicketService = new MetierTicketService { No_TSParams = (long)d["no_tsparams"], InfoService = { Suivi = (bool)d["suivi"], NombreDeCopy = (int)d["nombredecopy"] } };
                a.No_Article = (long)d["no_article"];
                a._Prix = d["pva"] == null ? 0 : (decimal)d["pva"];
                a.PAMP = d["pamp"] == null ? 0 : (decimal)d["pamp"];
                a.Taxe1 = d["taxe1"] == null ? 0 : (decimal)d["taxe1"];
            }
            return a;
        }

        public BaseArticle GetBaseArticle()
        {
            return _Base;
        }

        public decimal GetArtPrix()
        {
            return _Prix;
        }

        public void SetArtPrix(decimal Prix)
        {
            _Prix = Prix;
        }

        public void SetArtListeSerieux(List<string> Serieux)
        {
            _Serieux = Serieux;
        }
    }
}
