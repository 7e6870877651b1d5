using System.Collections;
using System.Collections.Generic;

namespace piu_iCatalog.GestionCdes
{
    /// <summary>
    /// Une ligne de commande client : un produit (critère) et ses tailles commandées
    /// </summary>
    public class LigneCommandeClient : IEnumerable<DetailLigneCommandeClient>
    {
        /// <summary>
        /// Le produit commandé
        /// </summary>
        public class ProduitCommande
        {
            public string NoCritmod;
        }

        public ProduitCommande Produit = new ProduitCommande();
        internal readonly List<DetailLigneCommandeClient> Details = new List<DetailLigneCommandeClient>();

        public LigneCommandeClient(string NoCritmod)
        {
            Produit.NoCritmod = NoCritmod;
        }

        public IEnumerator<DetailLigneCommandeClient> GetEnumerator() { return Details.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
