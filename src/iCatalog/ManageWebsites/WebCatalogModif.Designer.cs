using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using RepGestionBase.Replication;
using AvForm;
using TemplateRecord;

namespace iCatalog.ManageWebsites
{
	partial class WebCatalogModif
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebCatalogModif));
			this.vGroupBoxWebsite = new VegaControl.VGroupBox();
			this.vTextBoxNomSite = new LienSGBDM.UIs.SchemaTextBox();
			this.vLabelNomSite = new VegaControl.VLabel();
			this.vTabPage1 = new VegaControl.VTabPage();
			this.vPanelInfos = new VegaControl.VPanel();
			this.vLabelTitreSite = new VegaControl.VLabel();
			this.vTabControl1 = new VegaControl.VTabControl();
			this.vGroupBoxWebsite.SuspendLayout();
			this.vTabPage1.SuspendLayout();
			this.vPanelInfos.SuspendLayout();
			this.vTabControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// TableSchema
			// 
			this.TableSchema.Table = "si_site";
			// 
			// vGroupBoxWebsite
			// 
			this.vGroupBoxWebsite.BackColor = System.Drawing.SystemColors.Control;
			this.vGroupBoxWebsite.Controls.Add(this.vTabControl1);
			this.vGroupBoxWebsite.Controls.Add(this.vTextBoxNomSite);
			this.vGroupBoxWebsite.Controls.Add(this.vLabelNomSite);
			this.vGroupBoxWebsite.Dock = System.Windows.Forms.DockStyle.Fill;
			this.vGroupBoxWebsite.Location = new System.Drawing.Point(0, 0);
			this.vGroupBoxWebsite.Name = "vGroupBoxWebsite";
			this.vGroupBoxWebsite.Size = new System.Drawing.Size(432, 483);
			this.vGroupBoxWebsite.TabIndex = 0;
			this.vGroupBoxWebsite.TabStop = false;
			this.vGroupBoxWebsite.Text = "Informations du catalogue";
			// 
			// vTextBoxNomSite
			// 
			this.vTextBoxNomSite.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.vTextBoxNomSite.Champs = "libelle";
			this.vTextBoxNomSite.FileSchema = this.TableSchema;
			this.vTextBoxNomSite.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.vTextBoxNomSite.ForceColor = false;
			this.vTextBoxNomSite.Location = new System.Drawing.Point(6, 36);
			this.vTextBoxNomSite.Name = "vTextBoxNomSite";
			this.vTextBoxNomSite.Size = new System.Drawing.Size(419, 20);
			this.vTextBoxNomSite.SupportTransparency = false;
			this.vTextBoxNomSite.TabIndex = 1;
			this.vTextBoxNomSite.TextInterieur = "";
			// 
			// vLabelNomSite
			// 
			this.vLabelNomSite.AutoSize = true;
			this.vLabelNomSite.BackColor = System.Drawing.SystemColors.Control;
			this.vLabelNomSite.ForeColor = System.Drawing.SystemColors.WindowText;
			this.vLabelNomSite.Location = new System.Drawing.Point(3, 20);
			this.vLabelNomSite.Name = "vLabelNomSite";
			this.vLabelNomSite.Size = new System.Drawing.Size(129, 13);
			this.vLabelNomSite.TabIndex = 0;
			this.vLabelNomSite.Text = "Nom interne du &catalogue";
			// 
			// vTabPage1
			// 
			this.vTabPage1.Controls.Add(this.vPanelInfos);
			this.vTabPage1.Location = new System.Drawing.Point(4, 22);
			this.vTabPage1.Name = "vTabPage1";
			this.vTabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.vTabPage1.Size = new System.Drawing.Size(415, 381);
			this.vTabPage1.TabIndex = 0;
			this.vTabPage1.Text = "Paramétrage du site";
			this.vTabPage1.UseVisualStyleBackColor = true;
			// 
			// vPanelInfos
			// 
			this.vPanelInfos.AutoScroll = true;
			this.vPanelInfos.BackColor = System.Drawing.SystemColors.Control;
			this.vPanelInfos.Controls.Add(this.vLabelTitreSite);
			this.vPanelInfos.Dock = System.Windows.Forms.DockStyle.Fill;
			this.vPanelInfos.Location = new System.Drawing.Point(3, 3);
			this.vPanelInfos.Name = "vPanelInfos";
			this.vPanelInfos.Size = new System.Drawing.Size(409, 375);
			this.vPanelInfos.TabIndex = 0;
			// 
			// vLabelTitreSite
			// 
			this.vLabelTitreSite.Dock = System.Windows.Forms.DockStyle.Fill;
			this.vLabelTitreSite.Location = new System.Drawing.Point(0, 0);
			this.vLabelTitreSite.Name = "vLabelTitreSite";
			this.vLabelTitreSite.Size = new System.Drawing.Size(409, 375);
			this.vLabelTitreSite.TabIndex = 28;
			this.vLabelTitreSite.Text = "Paramétrez votre WebCatalogue dans la section \"Gestion des applications\"";
			this.vLabelTitreSite.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// vTabControl1
			// 
			this.vTabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.vTabControl1.Controls.Add(this.vTabPage1);
			this.vTabControl1.Location = new System.Drawing.Point(6, 70);
			this.vTabControl1.Name = "vTabControl1";
			this.vTabControl1.SelectedIndex = 0;
			this.vTabControl1.Size = new System.Drawing.Size(423, 407);
			this.vTabControl1.TabIndex = 2;
			// 
			// WebCatalogModif
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.vGroupBoxWebsite);
			this.IdTable = "no_si_site";
			this.Name = "WebCatalogModif";
			this.Size = new System.Drawing.Size(432, 483);
			this.SqlSelect = ((string)(resources.GetObject("$this.SqlSelect")));
			this.vGroupBoxWebsite.ResumeLayout(false);
			this.vGroupBoxWebsite.PerformLayout();
			this.vTabPage1.ResumeLayout(false);
			this.vPanelInfos.ResumeLayout(false);
			this.vTabControl1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private LienSGBDM.UIs.SchemaTextBox vTextBoxNomSite;
		private VegaControl.VLabel vLabelNomSite;
		private VegaControl.VGroupBox vGroupBoxWebsite;
		private VegaControl.VTabControl vTabControl1;
		private VegaControl.VTabPage vTabPage1;
		private VegaControl.VPanel vPanelInfos;
		private VegaControl.VLabel vLabelTitreSite;
	}
}
