using System.Configuration;
using Port;

namespace ImpressionDirect
{
    /// <summary>
    /// Les périphériques de la caisse ; les options viennent des réglages du poste (App.config, clé du nom de l'option)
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
        public bool EltronCarte = Reglage("EltronCarte");

        /// <summary>
        /// Le ticket de carte prépayée est proposé en fin de vente
        /// </summary>
        public bool EditeTicketCP_Carte = Reglage("EditeTicketCP_Carte");

        private static bool Reglage(string Cle)
        {
            return bool.TryParse(ConfigurationManager.AppSettings[Cle], out bool b) && b;
        }
    }
}
