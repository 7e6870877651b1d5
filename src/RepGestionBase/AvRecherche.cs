namespace RepGestionBase
{
    /// <summary>
    /// Une recherche d'un écran de saisie (son style est choisi par le lieur de l'écran)
    /// </summary>
    public class AvRecherche
    {
    }
}
