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
    }
}
