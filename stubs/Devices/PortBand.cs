// Stand-in for the journal printer (the till's journal tape): each sale's journal lines are written to a text file
// in the devices' folder (setting "DossierPeripheriques").
using System.Text;
using evroBex;
using LienSGBDM;

namespace Port
{
    /// <summary>
    /// Imprimante de la bande de caisse
    /// </summary>
    public class PortBand : Peripherique
    {
        public void PrintBandeCaisse(ContexteFrontEnd ContexteFrontEnd, MetierDebit MetierDebit)
        {
            StringBuilder t = new StringBuilder("Débit " + MetierDebit.GetLigVteNDebit() + "\n");
            foreach (MetierDebit.DetVte dv in MetierDebit.GetDetVtes())
                t.AppendLine(string.Format("{0}\t{1}\t{2:0.00}", dv.Code, dv.QT_Vte, dv.PVTTTC_Reel));
            foreach (MetierDebit.ModReg r in MetierDebit.LesRegs)
                t.AppendLine(string.Format("{0}\t{1:0.00}", r.Code, r.Rg));
            Ecrire("bande-" + MetierDebit.GetLigVteNoLigVte(), t.ToString());
        }
    }
}
