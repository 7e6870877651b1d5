namespace GestionVteBis.TicketService
{
    /// <summary>
    /// Le suivi d'un service : les notes pour le client et son numéro
    /// </summary>
    public class MetierSuiviService
    {
        public string[] NoteClients = new string[0];
        public long? No_TSSuivis;

        public string[] GetTSSuivieNoteClients()
        {
            return NoteClients;
        }

        public long? GetTSSuivieNoTSSuivis()
        {
            return No_TSSuivis;
        }
    }
}
