using System.Collections.Generic;
using LienSGBDM;

namespace HistoLigneVente
{
    /// <summary>
    /// L'historique d'une ligne vendue venant d'un mouvement de stock (ici d'une commande client) : son code article
    /// </summary>
    public class MetierHistoLigneVente
    {
        private string _ArtCode;

        /// <summary>
        /// La première ligne de la commande client roo_noentcdecli (mouvement de type MvtCode), null si elle n'en a pas
        /// </summary>
        public static MetierHistoLigneVente LoadFromMvtStk(string MvtCode, long roo_noentcdecli)
        {
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT c.code FROM detcdecli AS d JOIN critcode AS cc ON (cc.no_critmod = d.no_critmod " +
                "AND cc.no_libtaille = d.no_libtaille) JOIN code AS c ON (c.no_code = cc.no_code) WHERE d.no_entcdecli = @p0 ORDER BY d.no_detcdecli LIMIT 1", roo_noentcdecli);
            return l.Count == 0 ? null : new MetierHistoLigneVente { _ArtCode = (string)l[0]["code"] };
        }

        public string GetArtCode()
        {
            return _ArtCode;
        }
    }
}
