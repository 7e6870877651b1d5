/*
 * Holds one customer card row with its member's name fields and answers the member questions asked
 * about a sale.
 */
using System.Collections.Generic;
using LienSGBDM;
using RepGestionBase;

namespace evroBex
{
    /// <summary>
    /// La carte client d'un membre
    /// </summary>
    public class MetierCarteClient
    {
        /// <summary>
        /// The row comes from a left join, so the member columns are null for a card with no
        /// member.
        /// </summary>
        private Dictionary<string, object> _CarteClient;

        public long No_Carte;

        public static MetierCarteClient LoadFromCarteClient(ContexteMetier ContexteMetier, long No_Carte)
        {
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT c.no_membre, m.nom, m.prenom, m.raison_sociale FROM carte AS c " +
                "LEFT JOIN membre AS m USING(no_membre) WHERE c.no_carte = @p0", No_Carte);
            return l.Count == 0 ? null : new MetierCarteClient { _CarteClient = l[0], No_Carte = No_Carte };
        }

        public long? GetCarteClientNoMembre()
        {
            // Null for a card without a member, which makes MetierDebit.IsMembre false.
            return (long?)_CarteClient["no_membre"];
        }

        public string GetMembreNom()
        {
            // Each name getter turns a null column into an empty string.
            return (string)_CarteClient["nom"] ?? "";
        }

        public string GetMembrePrenom()
        {
            return (string)_CarteClient["prenom"] ?? "";
        }

        public string GetMembreRaisonSocial()
        {
            return (string)_CarteClient["raison_sociale"] ?? "";
        }
    }
}
