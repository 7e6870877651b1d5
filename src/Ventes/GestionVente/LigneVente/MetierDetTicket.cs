using LienSGBDM;

namespace Ventes.GestionVente.LigneVente
{
    /// <summary>
    /// La ligne imprimée sur le ticket pour une ligne de vente : son message de réservation
    /// </summary>
    public class MetierDetTicket
    {
        public string MessageReservation = "";

        public void SetLignTickReservationMessage(ContexteFrontEnd ContexteFrontEnd, string Message)
        {
            MessageReservation = Message;
        }
    }
}
