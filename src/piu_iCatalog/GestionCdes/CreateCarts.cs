using System.Collections.Generic;

namespace piu_iCatalog.GestionCdes
{
    /// <summary>
    /// Le panier en cours fait de commandes client
    /// </summary>
    public static class CreateCarts
    {
        /// <summary>
        /// Les commandes client chargées dans le panier, par numéro, avec leur type
        /// </summary>
        public static IDictionary<string, TypeCdeClient> NosCdestypes = new Dictionary<string, TypeCdeClient>();
    }
}
