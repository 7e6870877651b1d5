namespace RepGestionBase
{
    /// <summary>
    /// Un article d'un magasin, pour savoir s'il relève d'un magasin central.
    /// </summary>
    public class tlDefCentrale
    {
        public long? Magasin;
        public long? Article;
    }
}
