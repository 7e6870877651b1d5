/*
 * Loads a prepaid card (carte interne) row by number and exposes its number and code.
 */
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

        /// <summary>
        /// Le code de la carte
        /// </summary>
        public string Code;

        public static MetierCPCarte LoadFromCPCarte(ContexteFrontEnd ContexteFrontEnd, long No_CPCarte)
        {
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT no_carteinterne, code FROM carteinterne WHERE no_carteinterne = @p0", No_CPCarte);
            // Null when no row matches; otherwise the number and code come from the first row.
            return l.Count == 0 ? null : new MetierCPCarte { _No_CPCarte = (long)l[0]["no_carteinterne"], Code = (string)l[0]["code"] };
        }

        public long? GetCPCarteNoCPCarte()
        {
            return _No_CPCarte;
        }
    }
}
