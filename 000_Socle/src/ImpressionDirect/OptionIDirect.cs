using Port;

namespace ImpressionDirect
{
    /// <summary>
    /// Les périphériques de la caisse
    /// </summary>
    public class OptionIDirect
    {
        public PortTicket PortTicket = new PortTicket();
        public PortFacturette PortFacturette = new PortFacturette();
        public PortTiroir PortTiroir = new PortTiroir();
        public PortCheque PortCheque = new PortCheque();
        public PortBand PortBand = new PortBand();
        public PortEltronCarte PortEltronCarte = new PortEltronCarte();

        /// <summary>
        /// Les étiquettes des cartes prépayées s'impriment sur l'imprimante de cartes
        /// </summary>
        public bool EltronCarte;

        /// <summary>
        /// Le ticket de carte prépayée est proposé en fin de vente
        /// </summary>
        public bool EditeTicketCP_Carte;
    }
}
