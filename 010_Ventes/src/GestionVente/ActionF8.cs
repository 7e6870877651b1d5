namespace Ventes.GestionVente
{
    /// <summary>
    /// Les actions de l'utilitaire de caisse (touche F8)
    /// </summary>
    public enum ActionF8
    {
        Ticket,
        SansPVTicket,
        Facturette,
        Facture,
        BonReception,
        Tiroir,
    }
}
