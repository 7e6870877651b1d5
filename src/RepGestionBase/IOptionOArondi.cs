using TemplateObjet.ParamsControl.TypeParametre;

namespace RepGestionBase
{
    /// <summary>
    /// A business object that takes a rounding rule for its amounts.
    /// </summary>
    public interface IOptionOArondi
    {
        void SetArrondi(Arrondi Arrondi);
    }
}
