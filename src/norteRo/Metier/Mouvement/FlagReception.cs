using System;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Drapeaux de réception d'une démarque (soldeentete.flag) : prix déjà posé, déjà étiqueté.
    /// </summary>
    [Flags]
    public enum FlagReception
    {
        fmrP = 1,
        fmrB = 8
    }

    public static class FlagReceptionExtension
    {
        /// <summary>Vrai quand aucun des drapeaux donnés n'est posé.</summary>
        public static bool HasNotFlag(this FlagReception Value, FlagReception Flags)
        {
            return (Value & Flags) == 0;
        }
    }
}
