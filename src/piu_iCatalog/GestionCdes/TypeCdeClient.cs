namespace piu_iCatalog.GestionCdes
{
    /// <summary>
    /// Les types de commande client (entcdecli.type)
    /// </summary>
    public enum TypeCdeClient
    {
        DEVIS,
        COMMANDE,
        OrderCustomer,
        DeliveryNote,
        IndeterminedCde,
    }
}
