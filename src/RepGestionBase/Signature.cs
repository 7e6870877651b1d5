namespace RepGestionBase
{
    /// <summary>
    /// La signature NF525 des documents
    /// </summary>
    public static class Signature
    {
        /// <summary>
        /// Le numéro interne d'un document (vente) tel qu'il est écrit dans le journal NF525
        /// </summary>
        public static string FormatNF525DocumentNoInterne(long No)
        {
            return string.Format("{0:D8}", No);
        }
    }
}
