using System;

namespace UnitValue
{
    /// <summary>
    /// La saisie des quantités avec leur unité
    /// </summary>
    public static class Console
    {
        /// <summary>
        /// La quantité arrondie à la précision de son unité
        /// </summary>
        public static ValeurAvecUnit GetQuantiteWithUnit(decimal Quantite, int Precision)
        {
            return new ValeurAvecUnit { Value = Math.Round(Quantite, Precision) };
        }
    }
}
