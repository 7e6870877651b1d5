using System;

namespace evroBex
{
    /// <summary>
    /// Les types de règlement (code du règlement)
    /// </summary>
    public enum TypeModReg
    {
        AUTRE,
        ESP,
        CHE,
        CB,
        CHE_DIFF,
    }

    /// <summary>
    /// Comportements d'un règlement
    /// </summary>
    [Flags]
    public enum ComportementReglement
    {
        Aucun = 0,
        CodePayement = 1,
    }

    /// <summary>
    /// L'impression du ticket en fin de vente
    /// </summary>
    public enum ObligationImpression
    {
        Facultative,
        Obligatoire,
        Impossible,
    }
}
