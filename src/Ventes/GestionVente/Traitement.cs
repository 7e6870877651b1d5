namespace Ventes.GestionVente
{
    /// <summary>
    /// Les demandes faites à l'écran de vente
    /// </summary>
    public static class Traitement
    {
        /// <summary>
        /// Demande de réafficher la zone de scan
        /// </summary>
        public static bool ReqAffScan { get; set; }
    }
}
