namespace piu_iCatalog.GestionCdes
{
    /// <summary>
    /// Une taille commandée d'une ligne de commande client : la quantité restant à livrer et son prix unitaire TTC
    /// </summary>
    public class DetailLigneCommandeClient
    {
        /// <summary>
        /// La taille commandée
        /// </summary>
        public class TailleCommande
        {
            public string NoLibTaille;
        }

        public int Qte_restante;
        public TailleCommande Taille = new TailleCommande();
        public decimal Pvuttc;

        public DetailLigneCommandeClient(int Qte_restante, string NoLibTaille, decimal Pvuttc)
        {
            this.Qte_restante = Qte_restante;
            Taille.NoLibTaille = NoLibTaille;
            this.Pvuttc = Pvuttc;
        }
    }
}
