namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Type d'une commande (entcde.flag_type) ; les commandes de saison précèdent les réassorts.
    /// </summary>
    public enum TypeCde
    {
        Aucun,
        Partiel,
        PartielBoul,
        Saison,
        Reassort,
        ReassortBoul
    }
}
