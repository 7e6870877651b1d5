namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Type d'entête d'un bon échangé avec le Méta-Central.
    /// </summary>
    public enum TypeConvertion
    {
        Aucun,
        AI,
        Retournisseur,
        CdeReception,
        Reception,
        AjustementTransfert,
        ChangePrix,
        Ajustement,
        CdePartiel,
        CdeSaison,
        CdeReassort
    }
}
