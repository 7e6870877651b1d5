using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TemplateObjet.ParamsControl.TypeParametre;

namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// The local behaviour settings of a parameter set (decimals, rounding, ...): each one is the user's parameter named
    /// as the member unless set here, its default when there is none.
    /// </summary>
    public class LocalComportement
    {
        private readonly IParamsValues _Owner;
        private readonly Dictionary<string, object> _Fixes = new Dictionary<string, object>();

        public LocalComportement(IParamsValues Owner)
        {
            _Owner = Owner;
            Theme = new Theme(this);
            ParamCodeBarres = new ParamCodeBarres(this);
        }

        internal IParamsValues Owner { get { return _Owner; } }

        /// <summary>
        /// The value of the member Cle: the one set here, else the user's parameter Cle read by Get, else Defaut.
        /// </summary>
        internal T Lire<T>(T Defaut, Func<string, T> Get, [CallerMemberName] string Cle = null)
        {
            object v;
            return _Fixes.TryGetValue(Cle, out v) ? (T)v : _Owner.GetValue(Cle) == null ? Defaut : Get(Cle);
        }

        internal void Fixer(object Valeur, [CallerMemberName] string Cle = null)
        {
            _Fixes[Cle] = Valeur;
        }

        /// <summary>
        /// The key (no_pays) of the country proposed for a new address.
        /// </summary>
        public string PaysDefaut { get { return Lire("", _Owner.GetString); } set { Fixer(value); } }

        public int TailleDecimal { get { return Lire(2, _Owner.GetInt32); } set { Fixer(value); } }

        /// <summary>
        /// The number of sizes of a size grid.
        /// </summary>
        public int NombreMaxTaille { get { return Lire(20, _Owner.GetInt32); } set { Fixer(value); } }

        public Arrondi Arrondi = new Arrondi();

        /// <summary>
        /// The first day of the week (0 Sunday ... 6 Saturday).
        /// </summary>
        public int JourDebutSemaine { get { return Lire(1, _Owner.GetInt32); } set { Fixer(value); } }

        public Theme Theme;

        /// <summary>
        /// The product levels used (-1: level not used).
        /// </summary>
        public int UNiveau1 { get { return Lire(0, _Owner.GetInt32); } set { Fixer(value); } }
        public int UNiveau2 { get { return Lire(0, _Owner.GetInt32); } set { Fixer(value); } }
        public int UNiveau3 { get { return Lire(0, _Owner.GetInt32); } set { Fixer(value); } }
        public int UNiveau4 { get { return Lire(0, _Owner.GetInt32); } set { Fixer(value); } }

        public ParamCodeBarres ParamCodeBarres;

        /// <summary>
        /// The collection given to the documents made without one (its id; "" when there is none): the user's parameter
        /// "CollectionDefaut" unless set here.
        /// </summary>
        public string CollectionDefaut { get { return _CollectionDefaut ?? _Owner.GetString("CollectionDefaut"); } set { _CollectionDefaut = value; } }
        private string _CollectionDefaut;

        /// <summary>
        /// Price coefficients computed on 5 decimals.
        /// </summary>
        public bool OptionsCoefAll { get { return Lire(false, _Owner.GetBool); } set { Fixer(value); } }

        /// <summary>
        /// The receptions on orders keep the supplier of the file's document.
        /// </summary>
        public bool AncienFournisseur { get { return Lire(false, _Owner.GetBool); } set { Fixer(value); } }

        /// <summary>
        /// The receptions update the supplier tariffs with their purchase prices.
        /// </summary>
        public bool MAJPATarif { get { return Lire(false, _Owner.GetBool); } set { Fixer(value); } }

        /// <summary>
        /// Search codes are made for the criteria received without a barcode.
        /// </summary>
        public bool RechercheCritereCodeBarre { get { return Lire(false, _Owner.GetBool); } set { Fixer(value); } }
    }
}
