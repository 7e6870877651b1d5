using System;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Étiquettes à éditer pour un article soldé (soldemagasin.flag).
    /// </summary>
    [Flags]
    public enum Flag
    {
        femP = 1,
        femM = 2,
        femR = 4,
        femB = 8,
        femC = 16,
        femE = 32,
        femF = 64
    }
}
