namespace AvSaisie.Lieur
{
    /// <summary>
    /// Le lieur de l'écran de vente en mode NF525 : ce que l'écran lui demande
    /// </summary>
    public interface IOVentesNF525
    {
        void _Imprimer(System.Windows.Forms.Form Form, Listes.ListeAvecBouton Liste);
        void _PreVidage(System.Windows.Forms.Form Form, Listes.ListeAvecBouton Liste);
        void _ImpressionReservation(System.Windows.Forms.Form _Parent, System.Windows.Forms.Form Form, Listes.ListeAvecBouton Liste, bool IsRunClientLoaded);
        evroBex.MetierTicket.TypeDuTri[] _GetTypesTriPrepVente(RepGestionBase.ContexteMetier Ctx, Listes.ListeAvecBouton Liste);
        DrawingBrush.RechercheStyle _GetRechercheStyle(Listes.ListeAvecBouton l, RepGestionBase.AvRecherche recherche);
    }
}
