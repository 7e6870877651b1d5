/*
 * Loads one address row, with its country name joined in, and exposes its text columns as strings.
 */
using System.Collections.Generic;
using LienSGBDM;
using RepGestionBase;

namespace Clients
{
    /// <summary>
    /// Une adresse (d'un membre ou de sa famille)
    /// </summary>
    public class MetierAdresses
    {
        private Dictionary<string, object> _Adresses;

        public static MetierAdresses LoadFromAdresses(ContexteMetier ContexteMetier, long No_Adresses)
        {
            // The LEFT JOIN keeps an address that has no country; its pays column then reads ""
            // through Get.
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT a.*, p.pays FROM adresses AS a LEFT JOIN pays AS p USING(no_pays) " +
                "WHERE a.no_adresses = @p0", No_Adresses);
            // No row for the number gives null rather than an empty object.
            return l.Count == 0 ? null : new MetierAdresses { _Adresses = l[0] };
        }

        private string Get(string Colonne)
        {
            // A null text column comes back as "".
            return (string)_Adresses[Colonne] ?? "";
        }

        public string GetAdressesAdresse1() { return Get("adresse1"); }
        public string GetAdressesAdresse2() { return Get("adresse2"); }
        public string GetAdressesAdresse3() { return Get("adresse3"); }
        public string GetAdressesCodePostal() { return Get("code_postal"); }
        public string GetAdressesVille() { return Get("ville"); }
        public string GetAdressesPays() { return Get("pays"); }

        public long? GetAdressesNoPays()
        {
            return (long?)_Adresses["no_pays"];
        }
    }
}
