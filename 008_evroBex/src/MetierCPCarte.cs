using System.Collections.Generic;
using LienSGBDM;

namespace evroBex
{
    /// <summary>
    /// Une carte prépayée (carte interne)
    /// </summary>
    public class MetierCPCarte
    {
        private long? _No_CPCarte;

        public static MetierCPCarte LoadFromCPCarte(ContexteFrontEnd ContexteFrontEnd, long No_CPCarte)
        {
            object no = RequeteSQL.Valeur("SELECT no_carteinterne FROM carteinterne WHERE no_carteinterne = @p0", No_CPCarte);
            return no == null ? null : new MetierCPCarte { _No_CPCarte = (long)no };
        }

        public long? GetCPCarteNoCPCarte()
        {
            return _No_CPCarte;
        }
    }
}
