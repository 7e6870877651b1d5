using evroBex;
using LienSGBDM;

namespace GestionVte.Bons
{
    /// <summary>
    /// Les bons de la vente
    /// </summary>
    public static class ListeBon
    {
        /// <summary>
        /// Imprime le bon sur l'imprimante ticket
        /// </summary>
        public static void PrintBon(ContexteFrontEnd ContexteFrontEnd, MetierBon MetierBon, string No_Magasin, MetierDebit MetierDebit)
        {
            ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.PrintBon(ContexteFrontEnd, MetierBon, No_Magasin, MetierDebit);
        }
    }
}
