namespace RepGestionBase
{
    /// <summary>
    /// État de la mise à jour du stock d'une ligne de vente (detvte.maj).
    /// </summary>
    public enum TypesMaj
    {
        NonEffectuer = 0,
        Automatic = 1
    }
}
