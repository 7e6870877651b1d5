/*
 * Shows a list of brands in a browse grid and writes the user's changes straight back into each
 * brand's Marque settings. Cell 0 holds the name and an active check box, cell 1 the supplier
 * identifier, and cell 2 the RefMarques object itself. The edit and check-box handlers find that
 * object through cell 2. Check reports active brands without an identifier and places a warning
 * marker on the list. Each handler first closes any open marker, so a warning disappears on the
 * next user action.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AvForm;
using AvForm.VirtualForms;
using Listes;
using Browse;
using VegaControl;
using RepGestionBase.Param;


namespace Referencier.Utilitaires
{
    internal class BMarque : BrowseMem<RefMarques>
    {
        private VCtrlHotSpot _VCtrlHotSpot1;
        public BMarque()
        {
            base.AppelLigneParLigne += new BrowseMem<RefMarques>.TAppelLigneParLigne(this.BMarque_AppelLigneParLigne);
            base.EvCheckBoxChange += new EventHandler<EventArgsCheckBox>(this.BMarque_EvCheckBoxChange);
            base.ValideChampSaisie += new BListView.PEdit(this.BMarque_ValideChampSaisie);
        }

        void BMarque_ValideChampSaisie(object sender, EventArgsEdit e)
        {
            // Edits are applied to the object stored in cell 2, not to the displayed cell; only
            // the column whose Index is 1 changes data here.
            RefMarques l = (RefMarques)Items[e.Ligne].data[2].donnee;
            if (Columns[e.Colonne].Index == 1)
            {
                l.Marque.IdentificationDuFournisseur = (string)e.ControlSaisie.Donnee;
            }
            if (_VCtrlHotSpot1 != null)
            {
                _VCtrlHotSpot1.Close();
            }
            _VCtrlHotSpot1 = null;
        }

        void BMarque_EvCheckBoxChange(object sender, EventArgsCheckBox e)
        {
            if (_VCtrlHotSpot1 != null)
            {
                _VCtrlHotSpot1.Close();
            }
            _VCtrlHotSpot1 = null;
            // A single event may carry several rows, and each one gets Actif from its own check
            // box; Indeterminate counts as inactive.
            foreach (BListViewItem l in e.Items)
            {
                ((RefMarques)l.data[2].donnee).Marque.Actif = l.data[0].Check == CheckState.Checked;
            }
        }
        void BMarque_AppelLigneParLigne(List<RefMarques> Liste, RefMarques DonneeDansListe, BListViewItem Ligne)
        {
            if (_VCtrlHotSpot1 != null)
            {
                _VCtrlHotSpot1.Close();
            }
            _VCtrlHotSpot1 = null;
            Ligne.data[0].donnee = DonneeDansListe.Nom;	
            if (DonneeDansListe.Marque.Actif)
            {
                Ligne.data[0].Check = CheckState.Checked;
            }
            else
            {
                Ligne.data[0].Check = CheckState.Unchecked;
            }
            Ligne.data[1].donnee = DonneeDansListe.Marque.IdentificationDuFournisseur;
            // Storing the object itself is what lets the other handlers and Check reach it from
            // any row.
            Ligne.data[2].donnee = DonneeDansListe;	
        }

        /// <summary>
        /// Returns true when at least one active brand has an empty identifier; inactive brands may
        /// keep it empty. For rows (active, "") and (inactive, ""), only the first sets the result
        /// to true.
        /// </summary>
        public bool Check()
        {
            if (_VCtrlHotSpot1 != null)
            {
            	_VCtrlHotSpot1.Close();
            }
            _VCtrlHotSpot1 = null;
            bool l_ret = false;
            foreach (BListViewItem o in this.Items)
            {
                RefMarques m = (RefMarques)o.data[2].donnee;
                if (m.Marque.Actif == true && m.Marque.IdentificationDuFournisseur == "")
                {
                    l_ret = true;
                }
            }
            if (l_ret == true)
            {
                // The marker points at the whole list rather than at the faulty row.
                _VCtrlHotSpot1 = new VCtrlHotSpot(this, 150994945);
            }
            return l_ret;
        }
		
    }//class
    
    
    /// <summary>
    /// Row model for the brand list; Marque starts as a new object, so a fresh instance can be read
    /// without a null check.
    /// </summary>
    class RefMarques
    {
        public string Nom = "", No_Marque="";
        public piu_Referencier.TacheCron.CronArgsExportEDI.DonneParMarque Marque = new piu_Referencier.TacheCron.CronArgsExportEDI.DonneParMarque();
    }

    /// <summary>
    /// Same shape for shops: display fields plus a DonneParMagasin holding the per-shop settings.
    /// </summary>
    class RefMagasins
    {
        public int Code_Magasin;
		public string Nom = "", Ville="", Societe="", No_Magasin="";
        public piu_Referencier.TacheCron.CronArgsExportEDI.DonneParMagasin Magasin = new piu_Referencier.TacheCron.CronArgsExportEDI.DonneParMagasin();
    }
}
