using System;
using System.Collections.Generic;

namespace evroBex
{
    /// <summary>
    /// Paramètres de la mise à jour des ventes : magasins, caisses, période et corrections automatiques du stock.
    /// </summary>
    public class ParameCaisse
    {
        public enum TOptionAuto
        {
            Non,
            OuiTransfert,
            OuiAjustement,
            OuiPartout
        }

        /// <summary>Magasins à mettre à jour (no_magasin).</summary>
        public List<string> ListMagasin = new List<string>();
        /// <summary>Magasins sources des transferts automatiques (code_magasin), par ordre de priorité.</summary>
        public List<int> ListMagasinTra = new List<int>();
        public bool AllCaisse = true;
        public int CaisseDeb = 0;
        public int CaisseFin = 0;
        public DateTime DateDeb = DateTime.Today;
        public DateTime DateFin = DateTime.Today;
        public TOptionAuto OptionAuto = TOptionAuto.Non;
        /// <summary>Sous-famille des articles créés par la correction automatique.</summary>
        public long No_SousFamille = 0;
        /// <summary>Clôture des journées de ventes mises à jour.</summary>
        public bool Cloture = false;

        public ParameCaisse()
        {
        }
    }
}
