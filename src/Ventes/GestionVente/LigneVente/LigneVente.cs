using evroBex;

namespace Ventes.GestionVente.LigneVente
{
    /// <summary>
    /// Une ligne du ticket de vente : la ligne de détail, sa ligne de ticket et la commande client dont elle vient
    /// </summary>
    public class LigneVente : GestionVte.LigneVente.LigneVente
    {
        /// <summary>
        /// La ligne est en cours de saisie (pas encore validée)
        /// </summary>
        public bool CreationMode;
        public long? No_DetCdeCli;
        private readonly MetierDetTicket _DetTicket = new MetierDetTicket();

        public LigneVente(MetierDebit.DetVte DetVte)
            : base(DetVte)
        {
        }

        public MetierDetTicket GetMetierDetTicket()
        {
            return _DetTicket;
        }

        public long? GetEntCdeCliNo()
        {
            return DetVte.No_EntCdeCli;
        }

        public long? GetDetCdeCliNo()
        {
            return No_DetCdeCli;
        }

        /// <summary>
        /// Le tri de la ligne dans la préparation du ticket : un article est primaire, un service secondaire, une ligne sans
        /// article est sans code produit (SansCP)
        /// </summary>
        public MetierTicket.TypeDuTri GetTypeDuTri()
        {
            return DetVte.IsService() ? MetierTicket.TypeDuTri.Secondaires : DetVte.Article == null ? MetierTicket.TypeDuTri.SansCP : MetierTicket.TypeDuTri.Primaires;
        }
    }
}
