// Stand-in for the ticket printer of the till: each ticket is written to a text file in the devices' folder
// (setting "DossierPeripheriques").
using System.Text;
using evroBex;
using LienSGBDM;

namespace Port
{
    /// <summary>
    /// Imprimante ticket
    /// </summary>
    public class PortTicket : Peripherique
    {
        /// <summary>
        /// Imprimante virtuelle (envoi du ticket par e-mail)
        /// </summary>
        public bool IsVirtuel { get { return false; } }

        public void PrintTicket(ContexteFrontEnd ContexteFrontEnd, MetierDebit MetierDebit, bool SansPrix, bool Force)
        {
            StringBuilder t = new StringBuilder();
            t.AppendLine("TICKET" + (SansPrix ? " SANS PRIX" : ""));
            t.AppendLine("Débit " + MetierDebit.GetLigVteNDebit() + " (vente " + MetierDebit.GetLigVteNoLigVte() + ")");
            decimal total = 0;
            foreach (MetierDebit.DetVte dv in MetierDebit.GetDetVtes())
            {
                if (SansPrix)
                    t.AppendLine(string.Format("{0}\t{1}", dv.Code, dv.QT_Vte));
                else
                    t.AppendLine(string.Format("{0}\t{1}\t{2:0.00}", dv.Code, dv.QT_Vte, dv.PVTTTC_Reel));
                total += dv.PVTTTC_Reel;
            }
            if (!SansPrix)
                t.AppendLine(string.Format("TOTAL\t{0:0.00}", total));
            Ecrire("ticket-" + MetierDebit.GetLigVteNoLigVte(), t.ToString());
        }
    }
}
