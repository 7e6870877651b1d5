namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Politique de prix de cession d'un transfert (mvtent.politiqueprixcession), donnée par son numéro.
    /// </summary>
    public enum PolitiquePrixCession
    {
    }

    /// <summary>
    /// Politique de prix boutique d'un transfert (mvtent.politiqueprixboutique), donnée par son numéro.
    /// </summary>
    public enum PolitiquePrixBoutique
    {
    }
}
