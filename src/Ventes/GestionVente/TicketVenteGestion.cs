namespace Ventes.GestionVente
{
    /// <summary>
    /// La gestion des lignes du ticket de vente
    /// </summary>
    public static class TicketVenteGestion
    {
        /// <summary>
        /// La réservation liée proposée pour la ligne (commande client et sa ligne)
        /// </summary>
        public static long? ReservationLiee, LigneReservationLiee;

        /// <summary>
        /// Propose de lier la ligne saisie à la réservation dont elle vient
        /// </summary>
        public static void _ProposeReservationLiee(long? No_EntCdeCli, long? No_DetCdeCli)
        {
            ReservationLiee = No_EntCdeCli;
            LigneReservationLiee = No_DetCdeCli;
        }
    }
}
