/*
 * Loads one member row and exposes its company columns as strings, empty when null.
 */
using System.Collections.Generic;
using LienSGBDM;
using RepGestionBase;

namespace Clients
{
    /// <summary>
    /// Un client (membre) : son identité et ses informations de société
    /// </summary>
    public class MetierClient
    {
        private Dictionary<string, object> _Membre;

        /// <summary>
        /// The whole row is kept, so every getter reads from the same snapshot of the member.
        /// </summary>
        public static MetierClient LoadFromClient(ContexteMetier ContexteMetier, long No_Membre)
        {
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT * FROM membre WHERE no_membre = @p0", No_Membre);
            // An unknown number yields null, so callers check before calling the getters.
            return l.Count == 0 ? null : new MetierClient { _Membre = l[0] };
        }

        private string Get(string Colonne)
        {
            return (string)_Membre[Colonne] ?? "";
        }

        public string GetMembreNAF() { return Get("naf"); }
        public string GetMembreSIRET() { return Get("siret"); }
        public string GetMembreTVAIntra() { return Get("tvaintra"); }
        public string GetMembreRaisonSocial() { return Get("raison_sociale"); }
    }
}
