using System;

namespace evroBex
{
    /// <summary>
    /// Drapeaux d'une ligne de vente (ligvte.flag).
    /// </summary>
    [Flags]
    public enum TypesLigne
    {
        IsRefoundDeferred = 1
    }
}
