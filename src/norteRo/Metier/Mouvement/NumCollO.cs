namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Collections réservées.
    /// </summary>
    public enum NumCollO : long
    {
        AnyCollection = 1
    }
}
