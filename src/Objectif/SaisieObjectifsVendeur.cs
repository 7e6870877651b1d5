/*
 * Specializes the objective-entry form for vendors. Both the _CurrentObjectifs and _AN1Objectifs
 * managers are built with the vendor objective type. The overrides return the vendor tab title and
 * labels, and true for IsVendeur. GetCurrentMagasin takes the store from the vendor currently
 * selected in avVendeur. The list caption is built from that vendor's formatted name and the month
 * from the date picker.
 */
using System;

namespace Objectif {
    /// <summary>
    /// Représentation d'une fiche de saisie d'objectif pour un vendeur
    /// </summary>
    public class SaisieObjectifsVendeur: SaisieObjectifs {

        /// <summary>
        /// Constructeur avec initialisation du type d'objectifs manipulés
        /// </summary>
        public SaisieObjectifsVendeur() {
            this._CurrentObjectifs = new ManageObjectifs(ManageObjectifs.TypesObjectif.Vendeur);
            this._AN1Objectifs = new ManageObjectifs(ManageObjectifs.TypesObjectif.Vendeur);
        }

        /// <summary>
        /// Le titre de l'onglet
        /// </summary>
        /// <returns>Le titre de l'onglet des vendeurs</returns>
        protected override string Titre() {
            return LoadResources.LoadPack.Translate("Saisie des objectifs vendeurs");
        }

        protected override string TagLabel() {
            return LoadResources.LoadPack.Translate("Vendeur :");
        }

        protected override string TagLabelObjCopie() {
            return LoadResources.LoadPack.Translate("&Vendeur");
        }

        protected override bool IsVendeur() {
            return true;
        }

        protected override InfosReaders.InfosMagasin GetCurrentMagasin() {
            InfosReaders.InfosVendeur v = this.avVendeur.SelectedVendeur;
            // A null is returned when no vendor is selected, so the base form receives no store in
            // that case.
            if (v == null) return null;
            return v.Magasin;
        }

        protected override void UpdateBrowseName() {
            InfosReaders.InfosVendeur v = this.avVendeur.SelectedVendeur;
            if (v != null) {
                // The styled first name is joined to the upper-cased last name and trimmed, so an
                // empty first name leaves no leading space: "" and "dupont" give "DUPONT".
                this.listeObjectif1.Text = LoadResources.LoadPack.StringFormat("Objectifs de {0} pour {1}",
                    (TemplateObjet.API.FormatString.StylePrenom(v.Prenom) + " " + v.Nom.ToUpper()).Trim(),
                    this.avDate.Date.ToString("y", LoadResources.LoadPack.CurrentCulture));
            } else {
                // The fallback caption goes through Translate here, whereas the store form passes
                // its fallback through StringFormat.
                this.listeObjectif1.Text = LoadResources.LoadPack.Translate("Objectifs vendeurs");
            }
        }

        protected override string Choix() {
            // The choice value is read from the vendor picker, not the store picker.
            return this.avVendeur.Choix;
        }
    }
}
