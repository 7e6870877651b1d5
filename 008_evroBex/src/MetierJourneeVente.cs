using System;
using System.Collections.Generic;
using LienSGBDM;
using RepGestionBase;

namespace evroBex
{
    /// <summary>
    /// La journée de vente d'une caisse (entvte)
    /// </summary>
    public class MetierJourneeVente
    {
        private Dictionary<string, object> _EntVte;

        public static MetierJourneeVente LoadEntVte(ContexteMetier ContexteMetier, long No_EntVte, bool AvecDebits, bool AvecReglements)
        {
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT * FROM entvte WHERE no_entvte = @p0", No_EntVte);
            return l.Count == 0 ? null : new MetierJourneeVente { _EntVte = l[0] };
        }

        public long GetEntVteNoEntVte()
        {
            return (long)_EntVte["no_entvte"];
        }

        public DateTime GetEntVteDateVte()
        {
            return (DateTime)_EntVte["date_vte"];
        }

        public int GetEntVteCaisse()
        {
            return (int)_EntVte["caisse"];
        }

        /// <summary>
        /// Le code du prochain débit de la journée sur ce poste ((numéro &lt;&lt; 14) | NUR)
        /// </summary>
        public long CalculMaxDebit(ContexteFrontEnd ContexteFrontEnd)
        {
            object max = RequeteSQL.Valeur("SELECT max(n_debit >> 14) FROM ligvte WHERE no_entvte = @p0 AND (n_debit & 16383) = @p1",
                GetEntVteNoEntVte(), (long)ContexteFrontEnd.NUR);
            return ((max == null ? 0L : Convert.ToInt64(max)) + 1) << 14 | (long)ContexteFrontEnd.NUR;
        }

        /// <summary>
        /// Charge le débit de ce code dans la journée (null s'il n'existe pas)
        /// </summary>
        public MetierDebit LoadNDebit(ContexteFrontEnd ContexteFrontEnd, long Code)
        {
            object no = RequeteSQL.Valeur("SELECT no_ligvte FROM ligvte WHERE no_entvte = @p0 AND n_debit = @p1", GetEntVteNoEntVte(), Code);
            return no == null ? null : LoadDebit(ContexteFrontEnd, (long)no);
        }

        public MetierDebit LoadDebit(ContexteFrontEnd ContexteFrontEnd, long No_LigVte)
        {
            return MetierDebit.LoadFromLigVte(ContexteFrontEnd, No_LigVte);
        }

        /// <summary>
        /// Le libellé de la journée pour le journal des autorisations
        /// </summary>
        public string GetUMsgLogEntVte()
        {
            return string.Format("Journée du {0:d} caisse {1}", GetEntVteDateVte(), GetEntVteCaisse());
        }
    }
}
