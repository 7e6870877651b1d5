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

        /// <summary>
        /// The key (no_pays) of the country proposed for a new address.
        /// </summary>
        public string PaysDefaut = "";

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

        /// <summary>
        /// The product levels used (-1: level not used).
        /// </summary>
        public int UNiveau1, UNiveau2, UNiveau3, UNiveau4;

        public ParamCodeBarres ParamCodeBarres = new ParamCodeBarres();

        /// <summary>
        /// The collection given to the documents made without one (its id; "" when there is none): the user's parameter
        /// "CollectionDefaut" unless set here.
        /// </summary>
        public string CollectionDefaut { get { return _CollectionDefaut ?? _Owner.GetString("CollectionDefaut"); } set { _CollectionDefaut = value; } }
        private string _CollectionDefaut;

        /// <summary>
        /// Price coefficients computed on 5 decimals.
        /// </summary>
        public bool OptionsCoefAll;

        /// <summary>
        /// The receptions on orders keep the supplier of the file's document.
        /// </summary>
        public bool AncienFournisseur;

        /// <summary>
        /// The receptions update the supplier tariffs with their purchase prices.
        /// </summary>
        public bool MAJPATarif;

        /// <summary>
        /// Search codes are made for the criteria received without a barcode.
        /// </summary>
        public bool RechercheCritereCodeBarre;
    }
}
