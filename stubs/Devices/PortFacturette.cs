// Stand-in for the facturette printer (the invoice printed on the till's slip printer): each facturette is written
// to a text file in the devices' folder (setting "DossierPeripheriques").
using System.Text;
using evroBex;
using LienSGBDM;

namespace Port
{
    /// <summary>
    /// Imprimante facturette
    /// </summary>
    public class PortFacturette : Peripherique
    {
        public void PrintFacturette(ContexteFrontEnd ContexteFrontEnd, MetierDebit MetierDebit, MetierFacture MetierFacture)
        {
            StringBuilder t = new StringBuilder();
            t.AppendLine("FACTURETTE n° " + MetierFacture.GetFactureNoFacture());
            t.AppendLine("Débit " + MetierDebit.GetLigVteNDebit() + " (vente " + MetierDebit.GetLigVteNoLigVte() + ")");
            foreach (string l in MetierFacture.GetLignesAdresse())
                t.AppendLine(l);
            foreach (MetierDebit.DetVte dv in MetierDebit.GetDetVtes())
                t.AppendLine(string.Format("{0}\t{1}\t{2:0.00}", dv.Code, dv.QT_Vte, dv.PVTTTC_Reel));
            t.AppendLine(string.Format("TOTAL\t{0:0.00}", MetierDebit.GetTotalTTC()));
            Ecrire("facturette-" + MetierFacture.GetFactureNoFacture(), t.ToString());
        }
    }
}
