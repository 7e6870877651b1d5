namespace RepGestionBase
{
    /// <summary>
    /// Les styles des recherches
    /// </summary>
    public static class Style
    {
        public const DrawingBrush.RechercheStyle FENETRE = DrawingBrush.RechercheStyle.FENETRE;
    }
}
