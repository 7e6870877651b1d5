// Stand-in for the cheque printer: each cheque is written to a text file in the devices' folder
// (setting "DossierPeripheriques").
using LienSGBDM;

namespace Port
{
    /// <summary>
    /// Imprimante de chèques
    /// </summary>
    public class PortCheque : Peripherique
    {
        public void PrintCheque(ContexteFrontEnd ContexteFrontEnd, OptionCheque OptionCheque)
        {
            Ecrire("cheque", string.Format("CHEQUE {0:0.00}\nà l'ordre de {1}\nà {2} le {3:d}", OptionCheque.Montant, OptionCheque.OrdreCheque,
                OptionCheque.Ville, OptionCheque.Date));
        }
    }
}
