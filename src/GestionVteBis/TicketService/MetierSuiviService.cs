using LienSGBDM;
using RepGestionBase.Replication;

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

        /// <summary>
        /// Enregistre le suivi (table tssuivis) dans son contexte : paramètres du service, magasin, membre, prix unitaire (x1000),
        /// ligne de vente ; il prend son numéro
        /// </summary>
        public void Sauvegarde(long?[] Contexte)
        {
            MagicNumber no = new MagicNumber();
            using (ContexteFrontEnd c = new ContexteFrontEnd(null))
                c.SendToReplicateur(new InstructionInsert("tssuivis", no, new Field("no_tsparams", Contexte[0]), new Field("no_magasin", Contexte[1]),
                    new Field("no_membre", Contexte[2]), new Field("prix", Contexte[3] / 1000m), new Field("no_detvte", Contexte[4]),
                    new Field("noteclients", string.Join("\n", NoteClients))));
            No_TSSuivis = no.Id;
        }

        public long? GetTSSuivieNoTSSuivis()
        {
            return No_TSSuivis;
        }
    }
}
