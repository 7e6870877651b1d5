namespace TemplateObjet.ParamsControl.TypeParametre
{
    /// <summary>
    /// The barcode settings: VerifeCle checks the EAN-13 key of the numeric codes not found.
    /// </summary>
    public class ParamCodeBarres
    {
        public bool VerifeCle;

        /// <summary>
        /// A barcode read may be a partial code (its last character dropped).
        /// </summary>
        public bool Partiel;
    }
}
