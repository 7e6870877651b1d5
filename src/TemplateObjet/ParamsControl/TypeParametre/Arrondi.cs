namespace TemplateObjet.ParamsControl.TypeParametre
{
    /// <summary>
    /// A rounding rule for amounts: round to the nearest multiple of Pas.
    /// </summary>
    public class Arrondi
    {
        public decimal Pas = 0.01m;
    }
}
