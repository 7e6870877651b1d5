using System;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Nature d'un bon de MetierEntrer : commande (entcde) ou réception (entmvt).
    /// </summary>
    [Flags]
    public enum TypeEntrer
    {
        Cde = 1,
        Reception = 2
    }
}
