namespace RepGestionBase
{
    /// <summary>
    /// Type d'un bon d'entrée ou de sortie de stock (entmvt.flag_type), dans l'ordre : réceptions, ajustements et
    /// inventaire, puis les autres mouvements ; les types des fichiers lus par les bars viennent ensuite.
    /// </summary>
    public enum TypeMvt
    {
        SortieAvoirClient,
        SortieAvoirClientCumul,
        Retournisseur,
        RetournisseurCumul,
        EntreeCde,
        EntreeCdePartiel,
        EntrerStandard,
        EntrerReassort,
        EntrerAjustement,
        EntrerAjustementTransfert,
        Ajustement,
        SortieAjustement,
        SortieAjustementTransfert,
        SortieRetour,
        DefDispo,
        Inventaire,
        SortieMvtPrix,
        EntrerReference,
        mvtLivCde,
        mvtLivCdeRet,
        mvtLivRec,
        mvtEntRec,
        mvtRetDem,
        mvtLivMAJBar,
        mvtRetourMAJBar,
        mvtSorMAJBar,
        mvtChgCHMAJBar,
        mvtCdeMAJBar,
        mvtEntdefKDO,
        mvtEntKDO,
        mvtEntTransKDO,
        mvtReassortSDRDefMAJBar
    }
}
