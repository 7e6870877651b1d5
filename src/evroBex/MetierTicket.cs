namespace evroBex
{
    /// <summary>
    /// Le ticket de vente
    /// </summary>
    public class MetierTicket
    {
        /// <summary>
        /// Ordres de tri des lignes pour la préparation du ticket
        /// </summary>
        public enum TypeDuTri
        {
            Primaires,
            Secondaires,
            SansCP,
        }
    }
}
