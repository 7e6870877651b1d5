/*
 * Lists the actions of the till utility, each with a Description attribute holding its French
 * label; member order gives the underlying values, from Ticket at 0 to Tiroir at 5.
 */
using System.ComponentModel;

namespace Ventes.GestionVente
{
    /// <summary>
    /// Les actions de l'utilitaire de caisse (touche F8)
    /// </summary>
    public enum ActionF8
    {
        [Description("Réimpression du ticket")]
        Ticket,
        [Description("Réimpression du ticket sans prix")]
        SansPVTicket,
        [Description("Facturette")]
        Facturette,
        [Description("Facture")]
        Facture,
        [Description("Bon de réception client")]
        BonReception,
        [Description("Ouverture du tiroir")]
        Tiroir,
    }
}
