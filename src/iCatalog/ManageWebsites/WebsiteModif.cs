/*
 * Handles part of the website editing form: it keeps a payment HMAC setting in step with its text
 * box, enables and runs the conversion of the current site into another site chosen by id, lets
 * the user open a conversion report file for checking, and disposes components. The conversion id
 * is shared state: the search control's validation handler writes it into the extended config, and
 * the convert button's click handler reads and parses it. The conversion asks for confirmation,
 * then runs inside a progress-tracked Traitment, prompting for customer credentials before it
 * converts and writes its report.
 */
using System;
using System.Windows.Forms;

using AvTextBox;

using DesignProgress;

using logger;

using piu_iCatalog.GestionCdes;
using piu_iCatalog.Parametrage.PaymentsConfig;
using piu_iCatalog.Parametres;

namespace iCatalog.ManageWebsites
{
    public partial class WebsiteModif : TemplateRecord.RecordSQLObject
    {
        private void vTextBoxPAYBOX_HMAC_TextChanged(object sender, EventArgs e)
        {
            // Runs on every text change, so the pay config always holds the box's current text.
            this._PayConfig.PAYBOX.HMAC = this.vTextBoxPAYBOX_HMAC.Text;
        }


        private void buttonConvertToPrestaShop_Click(object sender, EventArgs e)
        {

            try
            {
                long noPrestaShop = 0;

                // A null, empty or non-numeric id fails here, and the catch below only logs the
                // exception without showing a message.
                if (!long.TryParse(this._SiteExtendedConfig.ConvertToPrestaShopId, out noPrestaShop))
                {
                    throw new Exception("Aucun site PrestaShop valide sélectionné");
                }

                if (MessageBox.Show("La conversion d'un site IPS en site Prestashop va dupliquer les informations de publication vers le site Prestashop quand elles n'existent pas. Souhaitez-vous continuer ?",
                    "Attention", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                {
                    Traitment traitment = new Traitment("Conversion en cours");
                    traitment.TraitmentProc += delegate (Traitment sender1, TemplateObjet.ProgressStats e1)
                    {
                        e1.ChangeToStep(0, 100);
                        e1.Doing = "Test de la connexion.";

                        IWebSiteConvertor webSiteConvertor = null;
                        // An id of -1 selects the welcome convertor with no table lookup. Any
                        // other id must exist in the WEBSITE table, otherwise the convertor stays
                        // null and the check below throws.
                        if(noPrestaShop == -1)
                        {
                            webSiteConvertor = new welcome.WelcomeToIPSWebsiteConvertor();
                        }
                        else
                        {
                            if (BddIps.WEBSITE().ExisteLaLigne(noPrestaShop))
                            {
                                webSiteConvertor = new PrestaShopConvertor(noPrestaShop);
                            }
                        }
                        if(webSiteConvertor == null || !webSiteConvertor.TestDBConnection())
                        {
                            throw new Exception("Connexion à la base autre que IPS impossible : le nom du site n\'est pas valide");
                        }

                        FrmRapportConversion frmRapportConversion = null;

                        // The report form is created and shown through Invoke so it runs on the
                        // control's thread. The assignment inside the lambda keeps the form, so
                        // its credentials can be read after it closes. Cancel stops before any
                        // conversion work.
                        if ((DialogResult)this.Invoke(new Func<DialogResult>(() => (frmRapportConversion = new FrmRapportConversion()).ShowOwned(this.FindForm()))) == DialogResult.Cancel)
                        {
                            return;
                        }
                        webSiteConvertor.NickCustomer = frmRapportConversion.CustomerNick;
                        webSiteConvertor.PasswordCustomer = frmRapportConversion.CustomerPassword;

                        // Order matters: the credentials set above are used to test the
                        // connection, then the conversion runs, then the report file is written.
                        webSiteConvertor.TestConnection();
                        webSiteConvertor.Convert();
                        webSiteConvertor.WriteRapportFile();
                        
                        // Progress jumps from 0 to 90 only once the whole conversion has finished.
                        e1.ChangeToStep(90, 100);
                        e1.Doing = "Mise à jour du site.";
                    };
                    traitment.TraitmentComplete += delegate (Traitment sender1, Exception e1, ref bool handled)
                    {
                    };
                    traitment.BeginExecute(this.FindForm());
                }
            }
            catch (Exception ex)
            {
                ULog.AppLog.Error(ex);
            }

        }

        private void avRechFilePrestaShopId_AvValidated(object sender, EventArgs e)
        {
            this._SiteExtendedConfig.ConvertToPrestaShopId = this.avRechFilePrestaShopId.Choix;

            // The button is enabled for any non-empty choice; whether the choice is numeric is
            // only checked when it is clicked.
            this.buttonConvertToPrestaShop.Enabled = this._SiteExtendedConfig.ConvertToPrestaShopId != null && this._SiteExtendedConfig.ConvertToPrestaShopId != "";
        }

        private void vButtonControl_Click(object sender, EventArgs e)
        {
            // The dialog starts on the desktop each time it opens.
            this.openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                RapportConversion rapport = new RapportConversion();
                rapport.Test(this.openFileDialog1.FileName);
                rapport.ShowOwned(this.FindForm());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, not during finalization.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
