// Stand-in for the ticket printer of the till: each ticket is written to a text file in the devices' folder
// (setting "DossierPeripheriques").
using System;
using System.Collections.Generic;
using System.Text;
using CustomReports;
using GestionVteBis.TicketService;
using piu_iCatalog.GestionCdes;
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
            foreach (MetierDebit.DetVte dv in MetierDebit.GetDetVtes())
            {
                if (SansPrix)
                    t.AppendLine(string.Format("{0}\t{1}", dv.Code, dv.QT_Vte));
                else
                    t.AppendLine(string.Format("{0}\t{1}\t{2:0.00}", dv.Code, dv.QT_Vte, dv.PVTTTC_Reel));
            }
            if (!SansPrix)
                t.AppendLine(string.Format("TOTAL\t{0:0.00}", MetierDebit.GetTotalTTC()));
            Ecrire("ticket-" + MetierDebit.GetLigVteNoLigVte(), t.ToString());
        }

        public void TicketService(ContexteFrontEnd ContexteFrontEnd, MetierTicketService MetierTicketService, MetierDebit MetierDebit, string[] Message,
            DateTime? DatePrevisionnel, int Copie, long? No_TSSuivi)
        {
            Ecrire("service-" + MetierDebit.GetLigVteNoLigVte(), string.Format("TICKET SERVICE {0} copie {1}\n{2}\n{3:d}\n{4}",
                MetierTicketService.GetTicketServiceNoTSParams(), Copie, string.Join("\n", Message ?? new string[0]), DatePrevisionnel, No_TSSuivi));
        }

        public void PrintBonCD(ContexteFrontEnd ContexteFrontEnd, MetierDebit.ModReg ModReg)
        {
            Ecrire("boncd", string.Format("BON REGLEMENT DIFFERE {0:0.00}", ModReg.Rg));
        }

        public void MessageDefectueur(ContexteFrontEnd ContexteFrontEnd, string Message, string Code)
        {
            Ecrire("defectueux", "ARTICLE DEFECTUEUX " + Code + "\n" + Message);
        }

        public void TicketCartePrePayer(ContexteFrontEnd ContexteFrontEnd, MetierCPCarte MetierCPCarte, MetierDebit MetierDebit)
        {
            Ecrire("cartepp-" + MetierCPCarte.GetCPCarteNoCPCarte(), "CARTE PREPAYEE " + MetierCPCarte.GetCPCarteNoCPCarte() + "\nDébit " + MetierDebit.GetLigVteNDebit());
        }

        /// <summary>
        /// Les documents client des commandes (devis, commandes, réservations) : une page par commande avec ses lignes restantes
        /// </summary>
        public CustomReportFormater ImpressionReservation(ContexteFrontEnd ContexteFrontEnd, Dictionary<TypeCdeClient, List<string>> NosParType)
        {
            CustomReportFormater f = new CustomReportFormater(ContexteFrontEnd.IsolatedMode || ContexteFrontEnd.ModeEcoleCaisse);
            foreach (KeyValuePair<TypeCdeClient, List<string>> t in NosParType)
                foreach (CommandeClient cc in CommandeClient.CreateFromNoCdesClient(null, ContexteFrontEnd.Pool, ContexteFrontEnd.UserParams, t.Value.ToArray()))
                {
                    CustomReport r = new CustomReport(ContexteFrontEnd, "RESERVATION");
                    r.Titre = t.Key + " n° " + cc.NoCde;
                    foreach (LigneCommandeClient l in cc)
                        foreach (DetailLigneCommandeClient d in l)
                            r.Lignes.Add(string.Format("{0}\t{1}\t{2}\t{3:0.00}", l.Produit.NoCritmod, d.Taille.NoLibTaille, d.Qte_restante, d.Pvuttc));
                    r.RenderInto(ContexteFrontEnd, f);
                }
            return f.Pages.Count == 0 ? null : f;
        }

        public void PrintBon(ContexteFrontEnd ContexteFrontEnd, GestionVte.Bons.MetierBon MetierBon, string No_Magasin, MetierDebit MetierDebit)
        {
            Ecrire("bon-" + MetierBon.GetBonCode(), string.Format("BON {0} {1:0.00}\nmagasin {2} débit {3}", MetierBon.GetBonCode(), MetierBon.Montant, No_Magasin,
                MetierDebit.GetLigVteNDebit()));
        }
    }
}
