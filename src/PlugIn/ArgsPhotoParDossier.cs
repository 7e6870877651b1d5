/*
 * Moves the settings of a photo import (file name patterns, barcode pattern, FTP URL and three
 * flags) between an XML string and the controls of this panel. LoadFromString fills the controls
 * from the deserialized options, or from defaults. SaveToString checks the two required text
 * boxes, then copies every control back into the same options object and serializes it.
 * SaveToString therefore needs LoadFromString to have run first, because only that call creates
 * the object it writes into.
 */
using System.Windows.Forms;

using AvForm;
using VegaControl;
using TemplateObjet;
using LienSGBDM.UIs;
using RepGestionBase.Utilitaire.TacheCron;
using piu_Referencier.Utilitaire;
using piu_Referencier.TacheCron;
using logger;

namespace PlugIn
{
    public partial class ArgsPhotoParDossier : VUserControl, ICronConfControl
    {
        VCtrlHotSpot _VCtrlHotSpot1;
        /// <summary>
        /// Options object shared by both calls; it is created only in LoadFromString and reused by
        /// SaveToString.
        /// </summary>
        CronArgsPhotoParDossier _OptionImport;
        public ArgsPhotoParDossier()
        {
            InitializeComponent();
        }        
        #region ICronConfControl
        public void LoadFromString(string XML)
        {
            if (XML != "")
            {
                _OptionImport = SerializableXml<CronArgsPhotoParDossier>.LoadFromXML(XML);
            }
            // Creates defaults only when no options are held yet, for example on a first call with
            // an empty string or when loading yields null, so the controls are always filled from
            // an object.
            if (_OptionImport == null)
            {
                _OptionImport = new CronArgsPhotoParDossier();
            }
            vNameFiles.Text = _OptionImport.NameFiles;
            this.ftpConfigurator1.URL = _OptionImport.URL;
            this.vCheckModif.Checked = _OptionImport.Modifier;
            this.vCheckSupp.Checked = _OptionImport.DeleteServeur;
            this.vTextNom.Text=  _OptionImport.FormeNom;
            this.vTextCode.Text=  _OptionImport.FormeCode;
            this.vCheckNT.Checked=  _OptionImport.NonReTelechargement;
        }
        public void PostData(string NoProfil)
        {
        }
        public string SaveToString()
        {
       		// Closes the marker from an earlier attempt so an old warning does not stay on screen.
       		if (_VCtrlHotSpot1 != null)
        	{
        		_VCtrlHotSpot1.Close();
        	}
            _VCtrlHotSpot1 = null;
            bool l_ret = false;
				
			// Both fields are tested before returning; when both are empty the marker ends up on
			// vTextNom, since the later assignment replaces the earlier one.
			if (vNameFiles.Text == "")
    		{
    			_VCtrlHotSpot1 = new VCtrlHotSpot(vNameFiles, 150994945);
    			l_ret = true;
    		}
    		if (vTextNom.Text == "")
    		{
    			_VCtrlHotSpot1 = new VCtrlHotSpot(vTextNom, 150994945);
    			l_ret = true;
    		}
    		if (l_ret == true)
    		{
    			// An empty result tells the caller that validation failed; the options object is
    			// left as it was.
    			return "";
    		}
    		
            _OptionImport.NameFiles = vNameFiles.Text;
            _OptionImport.URL=ftpConfigurator1.URL;
            _OptionImport.Modifier= this.vCheckModif.Checked ;
            _OptionImport.DeleteServeur= this.vCheckSupp.Checked;
            _OptionImport.FormeNom = this.vTextNom.Text;
            // The barcode pattern is not required and may be saved empty.
            _OptionImport.FormeCode = this.vTextCode.Text;
            _OptionImport.NonReTelechargement = this.vCheckNT.Checked;
            return _OptionImport.ToXml();
        }
        #endregion
    }
}
