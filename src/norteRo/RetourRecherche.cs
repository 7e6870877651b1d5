/*
 * Defines the kinds of result a search can return. Each concrete RetourXxx subclass reports one
 * fixed TypeInformation value, so a consumer can switch on that value and cast the base
 * RetourRecherche to the matching class to read its public fields. EventArgsSelect carries the
 * result that was picked, as a RetourRecherche, so one event type serves every kind.
 */
using System;

namespace norteRo
{
    /// <summary>
    /// A search result; its TypeInformation tells which RetourXxx it is.
    /// </summary>
    public abstract class RetourRecherche
    {
        /// <summary>
        /// Each subclass returns a constant here, so the value alone identifies the concrete class
        /// to cast to.
        /// </summary>
        public abstract TypeInformation TypeInformation { get; }
    }

    /// <summary>
    /// An article: a criterion (and size) of a model, or the model alone when searched by its code.
    /// </summary>
    public class RetourArticle : RetourRecherche
    {
        public override TypeInformation TypeInformation { get { return TypeInformation.Article; } }
        public long No_Modele;
        /// <summary>
        /// These are nullable while No_Modele is not, so an article result can carry a model with
        /// no criterion or size.
        /// </summary>
        public long? No_CritMod, No_LibTaille;
        /// <summary>
        /// Every string field starts as "", so a result filled in only partly still reads as empty
        /// text rather than null.
        /// </summary>
        public string Code = "", Code_Modele = "", CodeRef = "", LibelleModele = "", Niveau1 = "", Niveau2 = "", Niveau3 = "", Niveau4 = "",
            LibelleCrit = "", LibelleTaille = "", Marque = "";
    }

    /// <summary>
    /// A client: a member, a card, or a card of a member.
    /// </summary>
    public class RetourClient : RetourRecherche
    {
        public override TypeInformation TypeInformation { get { return TypeInformation.Client; } }
        public long No_Carte;
        /// <summary>
        /// No_Carte always has a value, but No_Membre may be null, so a card result need not name a
        /// member.
        /// </summary>
        public long? No_Membre;
        public string Code = "", RaisonSociale = "", Nom = "", Premon = "", Adresse1 = "", Adresse2 = "", Adresse3 = "", Code_Postal = "",
            Ville = "", Email = "";
        public bool IsMagasin;
    }

    public class RetourVente : RetourRecherche
    {
        public override TypeInformation TypeInformation { get { return TypeInformation.Vente; } }
        public long No_LigVte;
        public DateTime DateVte;
        public int Code_Magasin, Caisse;
        public string NomMagasin = "", NomSociete = "", Ville = "";
    }

    public class RetourBon : RetourRecherche
    {
        public override TypeInformation TypeInformation { get { return TypeInformation.Bon; } }
        public long No_Bon;
        public TypeBon Type_Bon;
        public decimal Montant;
        public DateTime Date_Validite;
        public string Symbole = "";
    }

    public class RetourCarteInterne : RetourRecherche
    {
        public override TypeInformation TypeInformation { get { return TypeInformation.CarteInterne; } }
        public long No_CarteInterne;
        public decimal Valeur;
        public DateTime Date_Validite;
        public string SymboleMonataire = "";
    }

    public class RetourReglement : RetourRecherche
    {
        public override TypeInformation TypeInformation { get { return TypeInformation.Reglement; } }
        public long No_Reglement;
        public string Libelle = "";
    }

    public class RetourSousFamille : RetourRecherche
    {
        public override TypeInformation TypeInformation { get { return TypeInformation.SousFamille; } }
        public long No_RFS;
        public string Code_RFS = "", Libelle = "";
    }

    public class RetourVendeur : RetourRecherche
    {
        public override TypeInformation TypeInformation { get { return TypeInformation.Vendeur; } }
        public long No_Vendeur;
        public string Code_Vendeur = "", Nom = "", Premon = "";
    }

    /// <summary>
    /// The result chosen at the end of a search.
    /// </summary>
    public class EventArgsSelect : EventArgs
    {
        /// <summary>
        /// The result is taken as the base type, so one event argument class serves every kind of
        /// search.
        /// </summary>
        public EventArgsSelect(RetourRecherche Parametre)
        {
            this.Parametre = Parametre;
        }

        /// <summary>
        /// The setter is private, so only the constructor sets the result and handlers can read it
        /// but not replace it.
        /// </summary>
        public RetourRecherche Parametre { get; private set; }
    }
}
