using System;
using evroBex;
using LienSGBDM;

namespace GestionVte.LigneVente
{
    /// <summary>
    /// Une ligne de la vente en saisie : sa ligne de détail (prix unitaire, quantité)
    /// </summary>
    public class LigneVente
    {
        public readonly MetierDebit.DetVte DetVte;

        public LigneVente(MetierDebit.DetVte DetVte)
        {
            this.DetVte = DetVte;
        }

        public void SetLignVtePrixUnitaire(ContexteFrontEnd ContexteFrontEnd, decimal Prix)
        {
            DetVte.Article.SetArtPrix(Prix);
            DetVte.PVTSaisie = Prix;
            DetVte.PVTTTC_Reel = Prix * DetVte.QT_Vte;
        }

        /// <summary>
        /// Saisit la quantité dans son unité (Saisie) puis la donne à Fin
        /// </summary>
        public void SetQuantiteVente(ContexteFrontEnd ContexteFrontEnd, int Qte, int Precision, Func<decimal, int, UnitValue.ValeurAvecUnit> Saisie,
            Action<UnitValue.ValeurAvecUnit> Fin)
        {
            Fin(Saisie(Qte, Precision));
        }
    }
}
