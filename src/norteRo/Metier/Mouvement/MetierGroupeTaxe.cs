/*
 * Loads a tax group: LoadFromGroupeTaxe parses the given number, then reads its label from
 * groupe_taxe with one parameterised query.
 */
using System;
using RepGestionBase;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Un groupe de taxes (groupe_taxe).
    /// </summary>
    public class MetierGroupeTaxe
    {
        public long No_Groupe_Taxe;
        public string Libelle = "";

        public static MetierGroupeTaxe LoadFromGroupeTaxe(ContexteMetier ContexteMetier, string No_Groupe_Taxe)
        {
            // Convert.ToInt64 throws on a non-numeric or out-of-range string, and a null string
            // gives 0.
            MetierGroupeTaxe g = new MetierGroupeTaxe { No_Groupe_Taxe = Convert.ToInt64(No_Groupe_Taxe) };
            g.Libelle = Convert.ToString(ContexteMetier.SqlQueryValue("SELECT libelle FROM groupe_taxe WHERE no_groupe_taxe = @p0", g.No_Groupe_Taxe)) ?? "";
            return g;
        }
    }
}
