using System.ComponentModel;

namespace norteRo
{
    /// <summary>
    /// The kinds of search results.
    /// </summary>
    public enum TypeInformation
    {
        [Description("Vente")] Vente,
        [Description("Client")] Client,
        [Description("Article")] Article,
        [Description("Règlement")] Reglement,
        [Description("Sous-famille")] SousFamille,
        [Description("Vendeur")] Vendeur,
        [Description("Bon")] Bon,
        [Description("Carte interne")] CarteInterne
    }

    /// <summary>
    /// What a search field looks for.
    /// </summary>
    public enum TypeRecherche
    {
        Toute,
        Article,
        Client,
        Bon,
        MajMouvement
    }

    /// <summary>
    /// The kinds of vouchers.
    /// </summary>
    public enum TypeBon
    {
        [Description("Bon d'achat")] Achat,
        [Description("Avoir")] Avoir,
        [Description("Bon cadeau")] Cadeau
    }
}
