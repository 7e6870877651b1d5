namespace GestionVteBis.TicketService
{
    /// <summary>
    /// Un ticket de service vendu (réparation, retouche...) : ses paramètres (tsparams)
    /// </summary>
    public class MetierTicketService
    {
        /// <summary>
        /// Le paramétrage du service : suivi ou non, nombre de tickets
        /// </summary>
        public class Info
        {
            public bool Suivi;
            public int NombreDeCopy = 1;
        }

        public Info InfoService = new Info();
        public long? No_TSParams;

        public long? GetTicketServiceNoTSParams()
        {
            return No_TSParams;
        }
    }
}
