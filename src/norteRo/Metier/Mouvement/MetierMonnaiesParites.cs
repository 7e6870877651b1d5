namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// La parité d'une monnaie d'un magasin avec la monnaie du bon.
    /// </summary>
    public class MetierMonnaiesParites
    {
    }
}
