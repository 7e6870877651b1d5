namespace NetworkLayer.Comm
{
    /// <summary>
    /// A packet for the replication server: a command and its XML data.
    /// </summary>
    public class VNWPacket
    {
        public string Commande { get; private set; }
        public string Donnees { get; private set; }

        public static VNWPacket BuildQuery(string Commande, string Donnees)
        {
            return new VNWPacket { Commande = Commande, Donnees = Donnees };
        }
    }
}
