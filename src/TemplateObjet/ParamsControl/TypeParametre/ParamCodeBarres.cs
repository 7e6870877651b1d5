namespace TemplateObjet.ParamsControl.TypeParametre
{
    /// <summary>
    /// The barcode settings (read as those of LocalComportement are): VerifeCle checks the EAN-13 key of the numeric codes
    /// not found.
    /// </summary>
    public class ParamCodeBarres
    {
        private readonly LocalComportement _Local;

        public ParamCodeBarres(LocalComportement Local)
        {
            _Local = Local;
        }

        public bool VerifeCle { get { return _Local.Lire(false, _Local.Owner.GetBool); } set { _Local.Fixer(value); } }

        /// <summary>
        /// A barcode read may be a partial code (its last character dropped).
        /// </summary>
        public bool Partiel { get { return _Local.Lire(false, _Local.Owner.GetBool); } set { _Local.Fixer(value); } }
    }
}
