/*
 * Specializes the objective-entry form for stores. The constructor gives both the
 * _CurrentObjectifs and _AN1Objectifs managers the store objective type. The overrides then supply
 * what the base form asks for: translated tab title and labels, false for IsVendeur, the store
 * found from _NoEntite, and the list caption. That caption combines the picked store with the
 * month taken from the date picker.
 */
namespace Objectif {
    /// <summary>
    /// Représentation d'une fiche de saisie d'objectif pour un magasin
    /// </summary>
    public class SaisieObjectifsMagasin : SaisieObjectifs {

        /// <summary>
        /// Constructeur avec initialisation du type d'objectifs manipulés
        /// </summary>
        public SaisieObjectifsMagasin() {
            // Both managers get the same store type, so objectives loaded through either one are
            // store objectives.
            this._CurrentObjectifs = new ManageObjectifs(ManageObjectifs.TypesObjectif.Magasin);
            this._AN1Objectifs = new ManageObjectifs(ManageObjectifs.TypesObjectif.Magasin);
        }

        /// <summary>
        /// Le titre de l'onglet
        /// </summary>
        /// <returns>Le titre de l'onglet des magasins</returns>
        protected override string Titre() {
            return LoadResources.LoadPack.Translate("Saisie des objectifs magasins");
        }

        protected override string TagLabel() {
            return LoadResources.LoadPack.Translate("Magasin :");
        }

        protected override string TagLabelObjCopie() {
            return LoadResources.LoadPack.Translate("&Magasin");
        }

        protected override bool IsVendeur() {
            return false;
        }

        protected override InfosReaders.InfosMagasin GetCurrentMagasin() {
            // Resolves the store from the stored entity number rather than from the avMagasin
            // picker selection.
            return LienSGBDM.SGBDM.Magasins.GetByNo(this._NoEntite);
        }

        protected override void UpdateBrowseName() {
            InfosReaders.InfosMagasin m = this.avMagasin.SelectedMagasin;
            if (m != null) {
                // The "y" format gives the year-month pattern of the current culture, so the
                // caption names a month rather than a full date.
                this.listeObjectif1.Text = LoadResources.LoadPack.StringFormat("Objectifs du magasin {0} pour {1}",
                    m.ToString(Parametre.CurrentUser.Params),
                    this.avDate.Date.ToString("y", LoadResources.LoadPack.CurrentCulture));
            } else {
                // With no store selected, a generic caption is shown, passed through StringFormat
                // with no arguments.
                this.listeObjectif1.Text = LoadResources.LoadPack.StringFormat("Objectifs magasins");
            }
        }

        protected override string Choix() {
            return this.avMagasin.Choix;
        }
    }
}
