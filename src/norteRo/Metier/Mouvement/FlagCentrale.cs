namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Le bon concerne un magasin central.
    /// </summary>
    public enum FlagCentrale
    {
        femC = 16
    }
}
