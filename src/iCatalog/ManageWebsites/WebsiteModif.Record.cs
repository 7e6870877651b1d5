/*
 * Loads one si_site row into the form and writes it back. The row arrives as an array in the
 * column order of the designer's SqlSelect: key, type, name, payments XML, extended XML. The two
 * XML columns are parsed into configuration objects held in fields. An update rewrites the name
 * and both XML documents from those objects. CheckData refuses a name that is empty after
 * trimming.
 */
using AvForm;
using GestionBase;
using LoadResources;
using piu_iCatalog.Parametrage.PaymentsConfig;
using piu_iCatalog.Parametres;
using RepGestionBase.Replication;

namespace iCatalog.ManageWebsites
{
	/// <summary>
	/// The record of a website (si_site): its name, its payment settings and its extended settings, saved with the row.
	/// </summary>
	public partial class WebsiteModif
	{
		/// <summary>
		/// Stays a default instance when the row's payments_config is empty, so ToXml on save still
		/// has a document to write.
		/// </summary>
		private PaymentsConfiguration _PayConfig = new PaymentsConfiguration();
		private SiteExtendedConfig _SiteExtendedConfig = new SiteExtendedConfig();

		public WebsiteModif()
		{
			InitializeComponent();
		}

		protected override string GetSQLTableName()
		{
			return "si_site";
		}

		protected override string GetTitleOnUpdate()
		{
			return LoadPack.Translate("Mise à jour d'un site Internet");
		}

		protected override void ReceiptSQLData(string[] SqlDatas)
		{
			base.ReceiptSQLData(SqlDatas);

			vTextBoxNomSite.Text = SqlDatas[2];
			// Index 3 is payments_config and index 4 is extended_config. An empty column leaves
			// the object the field already holds.
			if (SqlDatas[3] != "")
				_PayConfig = PaymentsConfiguration.LoadFromXML(SqlDatas[3]);
			if (SqlDatas[4] != "")
				_SiteExtendedConfig = SiteExtendedConfig.LoadFromXML(SqlDatas[4]);
			vTextBoxPAYBOX_HMAC.Text = _PayConfig.PAYBOX.HMAC ?? "";
			avRechFilePrestaShopId.Choix = _SiteExtendedConfig.ConvertToPrestaShopId;
			// Conversion is only possible once a target site is stored in the extended settings.
			buttonConvertToPrestaShop.Enabled = !string.IsNullOrEmpty(_SiteExtendedConfig.ConvertToPrestaShopId);
		}

		protected override bool CheckData()
		{
			if (vTextBoxNomSite.Text.Trim().Length < 1)
			{
				new VCtrlHotSpot(vTextBoxNomSite, 150994945);
				return false;
			}
			return true;
		}

		protected override Instruction InstructionUpdate(string reference)
		{
			return new InstructionUpdate("si_site", new Field[] {
				new Field("libelle", vTextBoxNomSite.Text),
				new Field("payments_config", _PayConfig.ToXml()),
				new Field("extended_config", _SiteExtendedConfig.ToXml()) },
				reference);
		}

		protected override Instruction InstructionDelete(string reference, string Quarantaine)
		{
			return Delete.SiteInternet(reference, Quarantaine);
		}
	}
}
