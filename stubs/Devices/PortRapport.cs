// Stand-in for the report printer (A4 printer of the print environment): each document is written to a text file
// in the devices' folder (setting "DossierPeripheriques").
using CustomReports;

namespace Port
{
    /// <summary>
    /// Imprimante des états
    /// </summary>
    public class PortRapport : Peripherique
    {
        public static void Imprimer(CustomReportFormater Formater)
        {
            new PortRapport().Ecrire("etat", Formater.ToString());
        }
    }
}
