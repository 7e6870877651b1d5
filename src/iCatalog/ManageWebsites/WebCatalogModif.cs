/*
 * Edits a web catalogue record in the si_site table on top of RecordSQLObject, giving the base
 * class its table name, titles, validation and insert, update and delete instructions. When a new
 * record is opened, a background task counts the type-4 sites not in quarantine and compares the
 * count with the licence's static web option. If the limit is reached, it closes the form and
 * raises an error; otherwise it keeps the smallest typecarte number for the insert. The name box
 * is the only edited field, and it fills both libelle and title.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using VegaControl;

using LienSGBDM.UIs;
using RepGestionBase.Replication;
using LienSGBDM;
using AvForm;
using GestionBase;
using TemplateRecord;
using LoadResources;

namespace iCatalog.ManageWebsites
{
	public partial class WebCatalogModif : RecordSQLObject
	{
		/// <summary>
		/// Set by the creation check in OnOpeningCreation and written to no_typecarte by
		/// InstructionAdd.
		/// </summary>
		private string no_typecarte_bidon;
		public WebCatalogModif()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		protected override string GetSQLTableName()
		{
			return "si_site";
		}

		protected override string GetTitleOnCreate()
		{
            return LoadPack.Translate("Création d'un site Internet");
		}

		protected override string GetTitleOnUpdate()
		{
			return LoadPack.Translate("Mise à jour d'un site Internet");
		}

		protected override void OnOpeningCreation()
		{
			base.OnOpeningCreation();

			Form countForm = this.FindForm();

			// The task runs through BeginExecute, so the form is closed with BeginInvoke. Example:
			// a licence allowing 2 with 2 sites already gives 2 >= 2, which closes the form and
			// throws.
			new DesignProgress.Traitment().OnDo((DesignProgress.Traitment tt, TemplateObjet.ProgressStats pg) =>
			{
				ContexteFrontEnd cntx = new ContexteFrontEnd(tt);
				int siteCount = Convert.ToInt32(cntx.SQLReader("SELECT COUNT(*) FROM si_site WHERE site_type = 4 AND quarantaine = 0"));
				int optionNb = cntx.IOLicence.GetOptionNb(IOLicence.IOLicenceOptions.staticWeb);

				if (siteCount >= optionNb)
				{
					countForm.BeginInvoke(new ThreadStart(() => { countForm.Close(); }));
					throw new Exception("Votre licence ne vous permet pas de créer davantage de catalogue Web. Contactez votre commercial pour plus d'informations.");
				}

				no_typecarte_bidon = Convert.ToString(cntx.SQLReader("SELECT MIN(no_typecarte) FROM typecarte"));
			}).BeginExecute(countForm);
		}

		protected override void ReceiptSQLData(string[] SqlDatas)
		{
			base.ReceiptSQLData(SqlDatas);

			// Takes the catalogue name from the fifth field of the received row.
			vTextBoxNomSite.Text = SqlDatas[4];
		}

		protected override bool CheckData()
		{
			bool Valid=true;
			// A name made only of spaces counts as empty.
			if (vTextBoxNomSite.Text.Trim().Length < 1)
			{
				new VCtrlHotSpot(vTextBoxNomSite, 150994945);
				Valid = false;
			}

			return Valid;
		}

		protected override Instruction InstructionAdd()
		{
			return new InstructionInsert("si_site",
				new Field("site_type", 4),
				new Field("no_magasin", SGBDM.Replicateur.CurrentService.NoMagasin),
				new Field("no_typecarte", no_typecarte_bidon),
				new Field("libelle", vTextBoxNomSite.Text),
				new Field("title", vTextBoxNomSite.Text),
				new Field("closed", 0),
				new Field("main_domain_name", "localhost"),
				new Field("description", ""),
				new Field("keywords", ""),
				new Field("params", ""));
		}

		protected override Instruction InstructionUpdate(string reference)
		{
			// Leaves the shop, card type, domain, description and keywords as stored.
			return new InstructionUpdate("si_site", new Field[] { new Field("site_type", 4),
				new Field("libelle", vTextBoxNomSite.Text),
				new Field("closed", 0),
				new Field("title", vTextBoxNomSite.Text),
				new Field("params", "") },
				reference);
		}

		protected override Instruction InstructionDelete(string reference, string Quarantaine)
		{
			return Delete.SiteInternet(reference, Quarantaine);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
