// Stand-in for the cash drawer: each opening is written to a text file in the devices' folder
// (setting "DossierPeripheriques").
using System;
using LienSGBDM;

namespace Port
{
    /// <summary>
    /// Tiroir caisse
    /// </summary>
    public class PortTiroir : Peripherique
    {
        public void OpenTiroir(ContexteFrontEnd ContexteFrontEnd)
        {
            Ecrire("ouverture", string.Format("OUVERTURE TIROIR {0:G}", DateTime.Now));
        }
    }
}
