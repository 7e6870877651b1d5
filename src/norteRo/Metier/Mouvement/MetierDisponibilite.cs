using System.Collections.Generic;
using RepGestionBase;
using RepMetier;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Les disponibilités d'un critère chez ses fournisseurs (disponibilite).
    /// </summary>
    public class MetierDisponibilite : CMetier
    {
        protected override TClassTable[] NewClass(TClassTable Parent, ContexteCMetier ContexteCMetier)
        {
            return new TClassTable[] { new TClassTables(Parent, new TRefTable("disponibilite"), ContexteCMetier) };
        }

        public override List<int> ListCheckData(ContexteMetier ContexteMetier)
        {
            return new List<int>();
        }

        /// <summary>
        /// Charge les disponibilités du critère (Tous : aussi celles des autres critères de son modèle).
        /// </summary>
        public static MetierDisponibilite LoadFromCritmod(ContexteMetier ContexteMetier, long No_CritMod, bool Tous)
        {
            MetierDisponibilite d = new MetierDisponibilite();
            d.Load(ContexteMetier, new ChampWhere("disponibilite", Tous
                ? "no_critmod IN(SELECT no_critmod FROM critmod WHERE no_modele = (SELECT no_modele FROM critmod WHERE no_critmod = " + No_CritMod + "))"
                : "no_critmod = " + No_CritMod));
            return d;
        }
    }
}
