namespace piu_iCatalog.Parametres
{
    /// <summary>
    /// The tables of the IPS base (the program's own base) that the website screens look rows up in.
    /// </summary>
    public static class BddIps
    {
        /// <summary>
        /// The PrestaShop websites known.
        /// </summary>
        public static TableIps WEBSITE()
        {
            return new TableIps("website");
        }
    }
}
