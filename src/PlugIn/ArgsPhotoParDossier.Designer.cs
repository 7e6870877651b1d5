namespace PlugIn
{
    partial class ArgsPhotoParDossier
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ftpConfigurator1 = new AvControl.FTPConfigurator();
            this.vPanel1 = new VegaControl.VPanel();
            this.vCheckNT = new VegaControl.VCheckBox();
            this.vLabel2 = new VegaControl.VLabel();
            this.vTextCode = new VegaControl.VTextBox();
            this.vCheckModif = new VegaControl.VCheckBox();
            this.vCheckSupp = new VegaControl.VCheckBox();
            this.vLabel3 = new VegaControl.VLabel();
            this.vTextNom = new VegaControl.VTextBox();
            this.vNameFiles = new VegaControl.VTextBox();
            this.vLabel1 = new VegaControl.VLabel();
            this.fileEntcde = new LienSGBDM.UIs.FileSchema(this.components);
            this.vTooltip1 = new VegaControl.VTooltip();
            this.vPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ftpConfigurator1
            // 
            this.ftpConfigurator1.BackColor = System.Drawing.SystemColors.Control;
            this.ftpConfigurator1.Location = new System.Drawing.Point(-1, 85);
            this.ftpConfigurator1.Name = "ftpConfigurator1";
            this.ftpConfigurator1.Size = new System.Drawing.Size(392, 144);
            this.ftpConfigurator1.TabIndex = 1;
            this.vTooltip1.SetToolTip(this.ftpConfigurator1, "");
            // 
            // vPanel1
            // 
            this.vPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.vPanel1.Controls.Add(this.vCheckNT);
            this.vPanel1.Controls.Add(this.vLabel2);
            this.vPanel1.Controls.Add(this.vTextCode);
            this.vPanel1.Controls.Add(this.vCheckModif);
            this.vPanel1.Controls.Add(this.vCheckSupp);
            this.vPanel1.Controls.Add(this.vLabel3);
            this.vPanel1.Controls.Add(this.vTextNom);
            this.vPanel1.Controls.Add(this.vNameFiles);
            this.vPanel1.Controls.Add(this.vLabel1);
            this.vPanel1.Controls.Add(this.ftpConfigurator1);
            this.vPanel1.Location = new System.Drawing.Point(10, 13);
            this.vPanel1.Name = "vPanel1";
            this.vPanel1.Size = new System.Drawing.Size(685, 441);
            this.vPanel1.TabIndex = 2;
            this.vTooltip1.SetToolTip(this.vPanel1, "");
            // 
            // vCheckNT
            // 
            this.vCheckNT.AutoSize = true;
            this.vCheckNT.BackColor = System.Drawing.SystemColors.Control;
            this.vCheckNT.ImageFromIconPack = null;
            this.vCheckNT.Location = new System.Drawing.Point(410, 131);
            this.vCheckNT.Name = "vCheckNT";
            this.vCheckNT.Size = new System.Drawing.Size(180, 17);
            this.vCheckNT.TabIndex = 27;
            this.vCheckNT.Text = "Ne pas re-télécharger les fichiers";
            this.vTooltip1.SetToolTip(this.vCheckNT, "");
            this.vCheckNT.UseVisualStyleBackColor = true;
            // 
            // vLabel2
            // 
            this.vLabel2.AutoSize = true;
            this.vLabel2.BackColor = System.Drawing.SystemColors.Control;
            this.vLabel2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.vLabel2.Location = new System.Drawing.Point(-4, 62);
            this.vLabel2.Name = "vLabel2";
            this.vLabel2.Size = new System.Drawing.Size(104, 13);
            this.vLabel2.TabIndex = 20;
            this.vLabel2.Text = "Structure code barre";
            this.vTooltip1.SetToolTip(this.vLabel2, "");
            // 
            // vTextCode
            // 
            this.vTextCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextCode.ForceColor = false;
            this.vTextCode.Location = new System.Drawing.Point(161, 59);
            this.vTextCode.Name = "vTextCode";
            this.vTextCode.Size = new System.Drawing.Size(518, 20);
            this.vTextCode.SupportTransparency = false;
            this.vTextCode.TabIndex = 19;
            this.vTextCode.TextInterieur = "";
            this.vTooltip1.SetToolTip(this.vTextCode, "Exemple : ???<codebarre>?*");
            // 
            // vCheckModif
            // 
            this.vCheckModif.AutoSize = true;
            this.vCheckModif.BackColor = System.Drawing.SystemColors.Control;
            this.vCheckModif.ImageFromIconPack = null;
            this.vCheckModif.Location = new System.Drawing.Point(410, 108);
            this.vCheckModif.Name = "vCheckModif";
            this.vCheckModif.Size = new System.Drawing.Size(164, 17);
            this.vCheckModif.TabIndex = 18;
            this.vCheckModif.Text = "Modifier les photos existantes";
            this.vTooltip1.SetToolTip(this.vCheckModif, "");
            this.vCheckModif.UseVisualStyleBackColor = true;
            // 
            // vCheckSupp
            // 
            this.vCheckSupp.AutoSize = true;
            this.vCheckSupp.BackColor = System.Drawing.SystemColors.Control;
            this.vCheckSupp.ImageFromIconPack = null;
            this.vCheckSupp.Location = new System.Drawing.Point(410, 85);
            this.vCheckSupp.Name = "vCheckSupp";
            this.vCheckSupp.Size = new System.Drawing.Size(177, 17);
            this.vCheckSupp.TabIndex = 17;
            this.vCheckSupp.Text = "Supprimer les photos du serveur";
            this.vTooltip1.SetToolTip(this.vCheckSupp, "");
            this.vCheckSupp.UseVisualStyleBackColor = true;
            // 
            // vLabel3
            // 
            this.vLabel3.AutoSize = true;
            this.vLabel3.BackColor = System.Drawing.SystemColors.Control;
            this.vLabel3.ForeColor = System.Drawing.SystemColors.WindowText;
            this.vLabel3.Location = new System.Drawing.Point(-3, 36);
            this.vLabel3.Name = "vLabel3";
            this.vLabel3.Size = new System.Drawing.Size(143, 13);
            this.vLabel3.TabIndex = 16;
            this.vLabel3.Text = "Structure du nom des photos";
            this.vTooltip1.SetToolTip(this.vLabel3, "");
            // 
            // vTextNom
            // 
            this.vTextNom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextNom.ForceColor = false;
            this.vTextNom.Location = new System.Drawing.Point(161, 33);
            this.vTextNom.Name = "vTextNom";
            this.vTextNom.Size = new System.Drawing.Size(518, 20);
            this.vTextNom.SupportTransparency = false;
            this.vTextNom.TabIndex = 15;
            this.vTextNom.Text = "<Modele>-<Niveau1>-<Niveau2>-<Niveau3>-<Niveau4>*.jpg";
            this.vTextNom.TextInterieur = "";
            this.vTooltip1.SetToolTip(this.vTextNom, "Balise de formation de noms supportées : \"<Modele>\", \"<Niveau1>\",   \"<Niveau2>\", \"<Niveau3>\",  \"<Niveau4>\", \"<LibelleModele>\", \"<CodeBarre>\", \"<NoCritmod>\",  \"*\" et \"?\"");
            // 
            // vNameFiles
            // 
            this.vNameFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vNameFiles.ForceColor = false;
            this.vNameFiles.Location = new System.Drawing.Point(161, 7);
            this.vNameFiles.Name = "vNameFiles";
            this.vNameFiles.Size = new System.Drawing.Size(518, 20);
            this.vNameFiles.SupportTransparency = false;
            this.vNameFiles.TabIndex = 3;
            this.vNameFiles.TextInterieur = "";
            this.vTooltip1.SetToolTip(this.vNameFiles, "Noms des fichiers à importer séparés par un point virgule (Exp FT001*.CSV;FT002*.CSV)");
            // 
            // vLabel1
            // 
            this.vLabel1.AutoSize = true;
            this.vLabel1.BackColor = System.Drawing.SystemColors.Control;
            this.vLabel1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.vLabel1.Location = new System.Drawing.Point(-3, 10);
            this.vLabel1.Name = "vLabel1";
            this.vLabel1.Size = new System.Drawing.Size(139, 13);
            this.vLabel1.TabIndex = 2;
            this.vLabel1.Text = "Noms des fichiers à importer";
            this.vTooltip1.SetToolTip(this.vLabel1, "");
            // 
            // fileEntcde
            // 
            this.fileEntcde.Table = "entcde";
            // 
            // vTooltip1
            // 
            this.vTooltip1.AutoPopDelay = 5000;
            this.vTooltip1.ToolTipTitle = "";
            this.vTooltip1.UseAnimation = true;
            // 
            // ArgsPhotoParDossier
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.vPanel1);
            this.Name = "ArgsPhotoParDossier";
            this.Size = new System.Drawing.Size(707, 470);
            this.vTooltip1.SetToolTip(this, "");
            this.vPanel1.ResumeLayout(false);
            this.vPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private AvControl.FTPConfigurator ftpConfigurator1;
        private VegaControl.VPanel vPanel1;
        private VegaControl.VTextBox vNameFiles;
        private VegaControl.VLabel vLabel1;
        private VegaControl.VTooltip vTooltip1;
        private LienSGBDM.UIs.FileSchema fileEntcde;
        private VegaControl.VLabel vLabel3;
        private VegaControl.VTextBox vTextNom;
        private VegaControl.VCheckBox vCheckModif;
        private VegaControl.VCheckBox vCheckSupp;
        private VegaControl.VLabel vLabel2;
        private VegaControl.VTextBox vTextCode;
        private VegaControl.VCheckBox vCheckNT;
    }
}
