using System;
using System.Linq;
using RepGestionBase;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Un critère (critmod) lu par ses valeurs ; No_critmod reste nul quand il n'existe pas.
    /// </summary>
    public class Critmod
    {
        public long? No_critmod { get; set; }

        /// <summary>
        /// Le contexte où il a été lu.
        /// </summary>
        public ContexteMetier ContexteMetier { get; private set; }

        public void Fetch(ContexteMetier ContexteMetier, DynamicParameters Parametres)
        {
            this.ContexteMetier = ContexteMetier;
            object no = ContexteMetier.SqlQueryValue("SELECT no_critmod FROM critmod WHERE "
                + string.Join(" AND ", Parametres.Valeurs.Select((v, i) => v.Key + " = @p" + i)), Parametres.Valeurs.Select(v => v.Value).ToArray());
            No_critmod = no == null ? (long?)null : Convert.ToInt64(no);
        }
    }
}
