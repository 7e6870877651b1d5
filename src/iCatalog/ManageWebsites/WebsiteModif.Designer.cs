using System.Windows.Forms;

namespace iCatalog.ManageWebsites
{
	partial class WebsiteModif
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.vGroupBoxWebsite = new VegaControl.VGroupBox();
			this.vLabelNomSite = new VegaControl.VLabel();
			this.vTextBoxNomSite = new LienSGBDM.UIs.SchemaTextBox();
			this.vLabelPAYBOX_HMAC = new VegaControl.VLabel();
			this.vTextBoxPAYBOX_HMAC = new VegaControl.VTextBox();
			this.vLabelPrestaShop = new VegaControl.VLabel();
			this.avRechFilePrestaShopId = new AvTextBox.AvRechFile();
			this.buttonConvertToPrestaShop = new VegaControl.VButton();
			this.vButtonControl = new VegaControl.VButton();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.vGroupBoxWebsite.SuspendLayout();
			this.SuspendLayout();
			// 
			// TableSchema
			// 
			this.TableSchema.Table = "si_site";
			// 
			// vGroupBoxWebsite
			// 
			this.vGroupBoxWebsite.Controls.Add(this.vLabelNomSite);
			this.vGroupBoxWebsite.Controls.Add(this.vTextBoxNomSite);
			this.vGroupBoxWebsite.Controls.Add(this.vLabelPAYBOX_HMAC);
			this.vGroupBoxWebsite.Controls.Add(this.vTextBoxPAYBOX_HMAC);
			this.vGroupBoxWebsite.Controls.Add(this.vLabelPrestaShop);
			this.vGroupBoxWebsite.Controls.Add(this.avRechFilePrestaShopId);
			this.vGroupBoxWebsite.Controls.Add(this.buttonConvertToPrestaShop);
			this.vGroupBoxWebsite.Controls.Add(this.vButtonControl);
			this.vGroupBoxWebsite.Dock = System.Windows.Forms.DockStyle.Fill;
			this.vGroupBoxWebsite.Name = "vGroupBoxWebsite";
			this.vGroupBoxWebsite.Text = "Informations du site";
			// 
			// vLabelNomSite
			// 
			this.vLabelNomSite.Name = "vLabelNomSite";
			this.vLabelNomSite.AutoSize = true;
			this.vLabelNomSite.Location = new System.Drawing.Point(6, 20);
			this.vLabelNomSite.Text = "Nom interne du &site";
			// 
			// vTextBoxNomSite
			// 
			this.vTextBoxNomSite.Name = "vTextBoxNomSite";
			this.vTextBoxNomSite.Champs = "libelle";
			this.vTextBoxNomSite.FileSchema = this.TableSchema;
			this.vTextBoxNomSite.Location = new System.Drawing.Point(6, 36);
			this.vTextBoxNomSite.Size = new System.Drawing.Size(419, 20);
			this.vTextBoxNomSite.TabIndex = 1;
			// 
			// vLabelPAYBOX_HMAC
			// 
			this.vLabelPAYBOX_HMAC.Name = "vLabelPAYBOX_HMAC";
			this.vLabelPAYBOX_HMAC.AutoSize = true;
			this.vLabelPAYBOX_HMAC.Location = new System.Drawing.Point(6, 66);
			this.vLabelPAYBOX_HMAC.Text = "Clé HMAC PAYBOX";
			// 
			// vTextBoxPAYBOX_HMAC
			// 
			this.vTextBoxPAYBOX_HMAC.Name = "vTextBoxPAYBOX_HMAC";
			this.vTextBoxPAYBOX_HMAC.Location = new System.Drawing.Point(6, 82);
			this.vTextBoxPAYBOX_HMAC.Size = new System.Drawing.Size(419, 20);
			this.vTextBoxPAYBOX_HMAC.TabIndex = 2;
			this.vTextBoxPAYBOX_HMAC.TextChanged += new System.EventHandler(this.vTextBoxPAYBOX_HMAC_TextChanged);
			// 
			// vLabelPrestaShop
			// 
			this.vLabelPrestaShop.Name = "vLabelPrestaShop";
			this.vLabelPrestaShop.AutoSize = true;
			this.vLabelPrestaShop.Location = new System.Drawing.Point(6, 112);
			this.vLabelPrestaShop.Text = "Site PrestaShop de destination";
			// 
			// avRechFilePrestaShopId
			// 
			this.avRechFilePrestaShopId.Name = "avRechFilePrestaShopId";
			this.avRechFilePrestaShopId.TableToUse = AvTextBox.AvRechFile.table.website;
			this.avRechFilePrestaShopId.Location = new System.Drawing.Point(6, 128);
			this.avRechFilePrestaShopId.Size = new System.Drawing.Size(300, 21);
			this.avRechFilePrestaShopId.TabIndex = 3;
			this.avRechFilePrestaShopId.DataValidated += new System.EventHandler(this.avRechFilePrestaShopId_AvValidated);
			this.avRechFilePrestaShopId.DataChanged += new System.EventHandler(this.avRechFilePrestaShopId_AvValidated);
			// 
			// buttonConvertToPrestaShop
			// 
			this.buttonConvertToPrestaShop.Name = "buttonConvertToPrestaShop";
			this.buttonConvertToPrestaShop.Enabled = false;
			this.buttonConvertToPrestaShop.Location = new System.Drawing.Point(312, 127);
			this.buttonConvertToPrestaShop.Size = new System.Drawing.Size(113, 23);
			this.buttonConvertToPrestaShop.TabIndex = 4;
			this.buttonConvertToPrestaShop.Text = "Convertir";
			this.buttonConvertToPrestaShop.Click += new System.EventHandler(this.buttonConvertToPrestaShop_Click);
			// 
			// vButtonControl
			// 
			this.vButtonControl.Name = "vButtonControl";
			this.vButtonControl.Location = new System.Drawing.Point(6, 160);
			this.vButtonControl.Size = new System.Drawing.Size(200, 23);
			this.vButtonControl.TabIndex = 5;
			this.vButtonControl.Text = "Contrôler un rapport de conversion";
			this.vButtonControl.Click += new System.EventHandler(this.vButtonControl_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Rapports de conversion (*.txt)|*.txt";
			// 
			// WebsiteModif
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.vGroupBoxWebsite);
			this.IdTable = "no_si_site";
			this.Name = "WebsiteModif";
			this.Size = new System.Drawing.Size(432, 200);
			this.SqlSelect = "SELECT no_si_site, site_type, libelle, payments_config, extended_config FROM si_site";
			this.vGroupBoxWebsite.ResumeLayout(false);
			this.vGroupBoxWebsite.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private VegaControl.VGroupBox vGroupBoxWebsite;
		private VegaControl.VLabel vLabelNomSite;
		private LienSGBDM.UIs.SchemaTextBox vTextBoxNomSite;
		private VegaControl.VLabel vLabelPAYBOX_HMAC;
		private VegaControl.VTextBox vTextBoxPAYBOX_HMAC;
		private VegaControl.VLabel vLabelPrestaShop;
		private AvTextBox.AvRechFile avRechFilePrestaShopId;
		private VegaControl.VButton buttonConvertToPrestaShop;
		private VegaControl.VButton vButtonControl;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
	}
}
