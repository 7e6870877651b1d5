// Stand-in for the card label printer: each label is written to a text file in the devices' folder
// (setting "DossierPeripheriques").
using LienSGBDM;

namespace Port
{
    /// <summary>
    /// Imprimante d'étiquettes des cartes
    /// </summary>
    public class PortEltronCarte : Peripherique
    {
        public void PrintEtiquetteCarteInterne(ContexteFrontEnd ContexteFrontEnd, string No_CPCarte)
        {
            Ecrire("carte-" + No_CPCarte, "CARTE PREPAYEE " + No_CPCarte);
        }
    }
}
