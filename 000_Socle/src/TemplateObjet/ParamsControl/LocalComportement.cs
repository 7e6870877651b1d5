using TemplateObjet.ParamsControl.TypeParametre;

namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// The local behaviour settings of a parameter set (decimals, rounding, ...).
    /// </summary>
    public class LocalComportement
    {
        private readonly IParamsValues _Owner;

        public LocalComportement(IParamsValues Owner)
        {
            _Owner = Owner;
        }

        public int TailleDecimal = 2;

        /// <summary>
        /// The number of sizes of a size grid.
        /// </summary>
        public int NombreMaxTaille = 20;

        public Arrondi Arrondi = new Arrondi();

        /// <summary>
        /// The first day of the week (0 Sunday ... 6 Saturday).
        /// </summary>
        public int JourDebutSemaine = 1;

        public Theme Theme = new Theme();
    }
}
