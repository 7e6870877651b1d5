/// <summary>
/// Le dessin des zones de recherche
/// </summary>
public class DrawingBrush
{
    /// <summary>
    /// Comment une recherche montre ses résultats
    /// </summary>
    public enum RechercheStyle
    {
        LISTE,
        FENETRE,
    }
}
