using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using AvControl;
using AvForm;
using AvTextBox;
using GraphStat;
using LienSGBDM.UIs;
using Listes;
using LoadResources;
using Objectif.Object;
using RepCommon;
using VegaControl;
using VegaControl.Templates;
using System.Linq;
using System.Text;
using Font = System.Drawing.Font;
using Color = System.Drawing.Color;
using Timer = System.Windows.Forms.Timer;
using Point = System.Drawing.Point;
using Control = System.Windows.Forms.Control;


namespace Objectif
{
    /// <summary>
    /// Description résumée de SaisieObjectifs.
    /// </summary>
    public partial class SaisieObjectifs : VForm
    {
        #region Code généré par le Concepteur Windows Form

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaisieObjectifs));
            vFermer = new VButtonTemplate();
            vOk = new VButtonTemplate();
            vSeparator1 = new VSeparator();
            vSeparator2 = new VSeparator();
            avMagasin = new AvMagasin();
            vLabel1 = new VLabel();
            avDate = new AvDate();
            bColumnHeader1 = new BColumnHeader();
            vPlusMois = new VButton();
            vMoinsMois = new VButton();
            vPanel1 = new VPanel();
            bSamedi = new BStyle();
            bSeparateur = new BStyle();
            vAideSaisie = new VRetractGroup2();
            vTabControl1 = new VTabControl();
            vTabReport = new VTabPage();
            vApRepoter = new VButtonTemplate();
            vGroupBoxNmoins1 = new VGroupBox();
            vLabel3 = new VLabel();
            vRObjectif = new VRadioButton();
            vRCa = new VRadioButton();
            vNmoins1 = new VNumericUpDown();
            vGroupBox1 = new VGroupBox();
            avDateObjCopieMag = new AvDate();
            vLabelObjCopie = new VLabel();
            vLabel4 = new VLabel();
            avRechFileObjCopie = new AvRechFile();
            vRSelection = new VRadioButton();
            vRAnnee_1 = new VRadioButton();
            vTabSJour = new VTabPage();
            vApSJour = new VButtonTemplate();
            vGroupBox2 = new VGroupBox();
            vSaisieJObjectif = new SchemaNumericUpDown();
            fileobjectif = new FileSchema(components);
            vLabel6 = new VLabel();
            avSelectDays1 = new AvSelectDays();
            vTabMagasin = new VTabPage();
            vDupliquation = new VButtonTemplate();
            avMultiMag1 = new AvMultiMag();
            vTabVendeur = new VTabPage();
            vButtonDVendeur = new VButtonTemplate();
            avMultiVd1 = new AvMultiVendeurs();
            vTabDispatchMags = new VTabPage();
            vVentilObjPerc = new VNumericUpDown();
            vLabel14 = new VLabel();
            vLabel15 = new VLabel();
            vButtonVentilObj = new VButtonTemplate();
            avMultiVendeurs1 = new AvMultiVendeurs();
            vLabel16 = new VLabel();
            vEnJour = new VTabPage();
            vTotalp100 = new VLabel();
            vAppJour = new VButtonTemplate();
            label8 = new VLabel();
            label7 = new VLabel();
            label6 = new VLabel();
            label5 = new VLabel();
            label4 = new VLabel();
            label3 = new VLabel();
            label2 = new VLabel();
            vDimanche = new VNumericUpDown();
            vSamedi = new VNumericUpDown();
            vVendredi = new VNumericUpDown();
            vJeudi = new VNumericUpDown();
            vMercredi = new VNumericUpDown();
            label1 = new VLabel();
            vMardi = new VNumericUpDown();
            vLundi = new VNumericUpDown();
            vGroupBox3 = new VGroupBox();
            vEnFJMontant = new VRadioButton();
            vEnFJAnn = new VRadioButton();
            vMontantEnJour = new SchemaNumericUpDown();
            vSplitContainer1 = new VSplitContainer();
            vTabControlObjectif = new VTabControl();
            vTabObjectif = new VTabPage();
            vTSemaine = new VCheckBox();
            vCheckMJ = new VCheckBox();
            vCheckRelatif = new VCheckBox();
            vCheckCn = new VCheckBox();
            vCheckC = new VCheckBox();
            vCheckOn = new VCheckBox();
            vTrie = new AvComboBoxEnum();
            vCheckO = new VCheckBox();
            listeObjectif1 = new NewListeObjectif();
            bJour = new BColumnHeader();
            bObjectif = new BColumnHeader();
            bRealiser = new BColumnHeader();
            bVariation = new BColumnHeader();
            bJour2 = new BColumnHeader();
            bOjectifAnn_1 = new BColumnHeader();
            bRaliserAnn_1 = new BColumnHeader();
            bVariationAnn_1 = new BColumnHeader();
            bVariationAAnn_1 = new BColumnHeader();
            bJourC = new BColumnHeader();
            bObjectifC = new BColumnHeader();
            bRealiserC = new BColumnHeader();
            bVariationC = new BColumnHeader();
            bJour2C = new BColumnHeader();
            bOjectifAnn_1C = new BColumnHeader();
            bRaliserAnn_1C = new BColumnHeader();
            bVariationAnn_1C = new BColumnHeader();
            bVariationAAnn_1C = new BColumnHeader();
            bStyle1 = new BStyle();
            bStyle2 = new BStyle();
            vTabGrapheMois = new VTabPage();
            statistiqueMois = new Statistique();
            vTabGrapheAnnee = new VTabPage();
            statistiqueAnnee = new Statistique();
            vTagLabel = new VLabel();
            avVendeur = new AvVendeur();
            vCheckTout = new VCheckBox();
            vPanel1.SuspendLayout();
            vAideSaisie.vPanelContainer.SuspendLayout();
            vAideSaisie.SuspendLayout();
            vTabControl1.SuspendLayout();
            vTabReport.SuspendLayout();
            vGroupBoxNmoins1.SuspendLayout();
            vGroupBox1.SuspendLayout();
            vTabSJour.SuspendLayout();
            vGroupBox2.SuspendLayout();
            vTabMagasin.SuspendLayout();
            vTabVendeur.SuspendLayout();
            vTabDispatchMags.SuspendLayout();
            vEnJour.SuspendLayout();
            vGroupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(vSplitContainer1)).BeginInit();
            vSplitContainer1.Panel1.SuspendLayout();
            vSplitContainer1.Panel2.SuspendLayout();
            vSplitContainer1.SuspendLayout();
            vTabControlObjectif.SuspendLayout();
            vTabObjectif.SuspendLayout();
            vTabGrapheMois.SuspendLayout();
            vTabGrapheAnnee.SuspendLayout();
            SuspendLayout();
            // 
            // vFermer
            // 
            vFermer.ButtonTemplate = VButtonTemplateType.Fermer;
            vFermer.Location = new System.Drawing.Point(732, 418);
            vFermer.Name = "vFermer";
            vFermer.TabIndex = 8;
            vToolTip.SetToolTip(vFermer, "Ferme la fenêtre");
            vFermer.UseVisualStyleBackColor = true;
            vFermer.Click += new System.EventHandler(vFermer_Click);
            // 
            // vOk
            // 
            vOk.ButtonTemplate = VButtonTemplateType.Ok;
            vOk.Location = new System.Drawing.Point(651, 418);
            vOk.Name = "vOk";
            vOk.TabIndex = 7;
            vToolTip.SetToolTip(vOk, "Valide les modifications et ferme la fenêtre");
            vOk.UseVisualStyleBackColor = true;
            vOk.Click += new System.EventHandler(vOk_Click);
            // 
            // vSeparator1
            // 
            vSeparator1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vSeparator1.BackColor = System.Drawing.SystemColors.Control;
            vSeparator1.ColorEnd = System.Drawing.SystemColors.Control;
            vSeparator1.ColorStart = System.Drawing.SystemColors.Control;
            vSeparator1.InverseColor = true;
            vSeparator1.Location = new System.Drawing.Point(12, 0);
            vSeparator1.Name = "vSeparator1";
            vSeparator1.Size = new System.Drawing.Size(795, 10);
            vSeparator1.TabIndex = 1;
            vSeparator1.TabStop = false;
            vToolTip.SetToolTip(vSeparator1, "");
            // 
            // vSeparator2
            // 
            vSeparator2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vSeparator2.BackColor = System.Drawing.SystemColors.Control;
            vSeparator2.ColorEnd = System.Drawing.SystemColors.Control;
            vSeparator2.ColorStart = System.Drawing.SystemColors.Control;
            vSeparator2.InverseColor = true;
            vSeparator2.Location = new System.Drawing.Point(12, 410);
            vSeparator2.Name = "vSeparator2";
            vSeparator2.Size = new System.Drawing.Size(795, 2);
            vSeparator2.TabIndex = 3;
            vSeparator2.TabStop = false;
            vToolTip.SetToolTip(vSeparator2, "");
            // 
            // avMagasin
            // 
            avMagasin.BackColor = System.Drawing.SystemColors.Control;
            avMagasin.HideCheckBox = true;
            avMagasin.Intitule = "&Magasin";
            avMagasin.Location = new System.Drawing.Point(70, 12);
            avMagasin.LongueurIntitule = 0;
            avMagasin.MinimumSize = new System.Drawing.Size(174, 0);
            avMagasin.Name = "avMagasin";
            avMagasin.Size = new System.Drawing.Size(240, 21);
            avMagasin.TabIndex = 0;
            avMagasin.TMagasin = AvMagasin.TypeAvMagasin.Magasin;
            vToolTip.SetToolTip(avMagasin, "Sélectionner le magasin ou cocher la case pour prndre en compte l'intégralité des magasins");
            avMagasin.DataChanged += new System.EventHandler(avMagasin_DataChanged);
            // 
            // vLabel1
            // 
            vLabel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            vLabel1.BackColor = System.Drawing.SystemColors.Control;
            vLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            vLabel1.ForeColor = System.Drawing.SystemColors.WindowText;
            vLabel1.Location = new System.Drawing.Point(14, -1);
            vLabel1.Name = "vLabel1";
            vLabel1.Size = new System.Drawing.Size(83, 21);
            vLabel1.TabIndex = 0;
            vLabel1.Text = "Pério&de";
            vLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(vLabel1, "");
            // 
            // avDate
            // 
            avDate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            avDate.BackColor = System.Drawing.SystemColors.Control;
            avDate.DateMin = null;
            avDate.FormatDate = "MMMM yyyy";
            avDate.Location = new System.Drawing.Point(103, 0);
            avDate.MoisAnnee = true;
            avDate.Name = "avDate";
            avDate.Size = new System.Drawing.Size(145, 21);
            avDate.TabIndex = 1;
            vToolTip.SetToolTip(avDate, "Période à prendre en compte");
            avDate.DataChanged += new System.EventHandler(avDate_DataChanged);
            // 
            // bColumnHeader1
            // 
            bColumnHeader1.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bColumnHeader1.ColForeColor = System.Drawing.Color.Black;
            bColumnHeader1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bColumnHeader1.ForeColor = System.Drawing.SystemColors.ControlText;
            bColumnHeader1.IconPackImg = null;
            bColumnHeader1.ImageIndex = 1;
            bColumnHeader1.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bColumnHeader1.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bColumnHeader1.Width = 65;
            // 
            // vPlusMois
            // 
            vPlusMois.IconSize = 32;
            vPlusMois.ImageFromIconPack = "sqlpc_slow";
            vPlusMois.Location = new System.Drawing.Point(252, 0);
            vPlusMois.MultiLineLabel = true;
            vPlusMois.Name = "vPlusMois";
            vPlusMois.Size = new System.Drawing.Size(21, 21);
            vPlusMois.TabIndex = 2;
            vPlusMois.TabStop = false;
            vToolTip.SetToolTip(vPlusMois, "");
            vPlusMois.UseVisualStyleBackColor = true;
            vPlusMois.Click += new System.EventHandler(vPlusMois_Click);
            // 
            // vMoinsMois
            // 
            vMoinsMois.IconSize = 32;
            vMoinsMois.ImageFromIconPack = "sqlpc_fast";
            vMoinsMois.Location = new System.Drawing.Point(274, 0);
            vMoinsMois.MultiLineLabel = true;
            vMoinsMois.Name = "vMoinsMois";
            vMoinsMois.Size = new System.Drawing.Size(21, 21);
            vMoinsMois.TabIndex = 3;
            vMoinsMois.TabStop = false;
            vToolTip.SetToolTip(vMoinsMois, "");
            vMoinsMois.UseVisualStyleBackColor = true;
            vMoinsMois.Click += new System.EventHandler(vMoinsMois_Click);
            // 
            // vPanel1
            // 
            vPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            vPanel1.BackColor = System.Drawing.SystemColors.Control;
            vPanel1.Controls.Add(vLabel1);
            vPanel1.Controls.Add(vPlusMois);
            vPanel1.Controls.Add(vMoinsMois);
            vPanel1.Controls.Add(avDate);
            vPanel1.Location = new System.Drawing.Point(513, 12);
            vPanel1.Name = "vPanel1";
            vPanel1.Size = new System.Drawing.Size(294, 20);
            vPanel1.TabIndex = 1;
            vToolTip.SetToolTip(vPanel1, "");
            // 
            // bSamedi
            // 
            bSamedi.BackColor = System.Drawing.Color.White;
            bSamedi.Bordure = System.Windows.Forms.AnchorStyles.Right;
            bSamedi.CadreColor = System.Drawing.Color.DimGray;
            bSamedi.EcritureStyleDefaut = false;
            bSamedi.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bSamedi.ForeColor = System.Drawing.Color.Red;
            bSamedi.IconPackImg = null;
            bSamedi.IconSize = 32;
            bSamedi.SelectBackColor = System.Drawing.SystemColors.Highlight;
            bSamedi.SelectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bSamedi.SelectForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // bSeparateur
            // 
            bSeparateur.BackColor = System.Drawing.Color.White;
            bSeparateur.Bordure = System.Windows.Forms.AnchorStyles.Right;
            bSeparateur.CadreColor = System.Drawing.Color.DimGray;
            bSeparateur.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bSeparateur.ForeColor = System.Drawing.SystemColors.ControlText;
            bSeparateur.IconPackImg = null;
            bSeparateur.IconSize = 32;
            bSeparateur.SelectBackColor = System.Drawing.SystemColors.Highlight;
            bSeparateur.SelectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bSeparateur.SelectForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // vAideSaisie
            // 
            vAideSaisie.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vAideSaisie.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            vAideSaisie.BackColor = System.Drawing.SystemColors.Control;
            vAideSaisie.Location = new System.Drawing.Point(12, 0);
            vAideSaisie.MinimumSize = new System.Drawing.Size(1, 1);
            vAideSaisie.Name = "vAideSaisie";
            vAideSaisie.Size = new System.Drawing.Size(797, 173);
            vAideSaisie.TabIndex = 0;
            vAideSaisie.Title = "Aide à la saisie";
            vToolTip.SetToolTip(vAideSaisie, "");
            vAideSaisie.UseLeftMargin = false;
            // 
            // vAideSaisie.vPanelContainer
            // 
            vAideSaisie.vPanelContainer.BackColor = System.Drawing.SystemColors.Control;
            vAideSaisie.vPanelContainer.Controls.Add(vTabControl1);
            vAideSaisie.vPanelContainer.Location = new System.Drawing.Point(0, 21);
            vAideSaisie.vPanelContainer.Name = "_vPanelContainer";
            vAideSaisie.vPanelContainer.Size = new System.Drawing.Size(778, 152);
            vAideSaisie.vPanelContainer.TabIndex = 2;
            vToolTip.SetToolTip(vAideSaisie.vPanelContainer, "");
            vAideSaisie.Collapsed += new System.EventHandler(vAideSaisie_Collapsed);
            vAideSaisie.Expanded += new System.EventHandler(vAideSaisie_Expanded);
            // 
            // vTabControl1
            // 
            vTabControl1.Controls.Add(vTabReport);
            vTabControl1.Controls.Add(vTabSJour);
            vTabControl1.Controls.Add(vTabMagasin);
            vTabControl1.Controls.Add(vTabVendeur);
            vTabControl1.Controls.Add(vTabDispatchMags);
            vTabControl1.Controls.Add(vEnJour);
            vTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            vTabControl1.Location = new System.Drawing.Point(0, 0);
            vTabControl1.Name = "vTabControl1";
            vTabControl1.SelectedIndex = 0;
            vTabControl1.Size = new System.Drawing.Size(778, 152);
            vTabControl1.TabIndex = 0;
            vToolTip.SetToolTip(vTabControl1, "");
            // 
            // vTabReport
            // 
            vTabReport.Controls.Add(vApRepoter);
            vTabReport.Controls.Add(vGroupBoxNmoins1);
            vTabReport.Controls.Add(vGroupBox1);
            vTabReport.Location = new System.Drawing.Point(4, 22);
            vTabReport.Name = "vTabReport";
            vTabReport.Size = new System.Drawing.Size(770, 126);
            vTabReport.TabIndex = 0;
            vTabReport.Text = "Reporter";
            vToolTip.SetToolTip(vTabReport, "");
            // 
            // vApRepoter
            // 
            vApRepoter.ButtonTemplate = VButtonTemplateType.Appliquer;
            vApRepoter.Location = new System.Drawing.Point(692, 0);
            vApRepoter.Name = "vApRepoter";
            vApRepoter.TabIndex = 2;
            vToolTip.SetToolTip(vApRepoter, "Applique toutes les modifications sans fermer la fenêtre");
            vApRepoter.UseVisualStyleBackColor = true;
            vApRepoter.Click += new System.EventHandler(vApRepoter_Click);
            // 
            // vGroupBoxNmoins1
            // 
            vGroupBoxNmoins1.BackColor = System.Drawing.SystemColors.Control;
            vGroupBoxNmoins1.Controls.Add(vLabel3);
            vGroupBoxNmoins1.Controls.Add(vRObjectif);
            vGroupBoxNmoins1.Controls.Add(vRCa);
            vGroupBoxNmoins1.Controls.Add(vNmoins1);
            vGroupBoxNmoins1.Location = new System.Drawing.Point(3, 3);
            vGroupBoxNmoins1.Name = "vGroupBoxNmoins1";
            vGroupBoxNmoins1.Size = new System.Drawing.Size(219, 95);
            vGroupBoxNmoins1.TabIndex = 0;
            vGroupBoxNmoins1.TabStop = false;
            vGroupBoxNmoins1.Text = "Reporter X %";
            vToolTip.SetToolTip(vGroupBoxNmoins1, "");
            // 
            // vLabel3
            // 
            vLabel3.BackColor = System.Drawing.SystemColors.Control;
            vLabel3.ForeColor = System.Drawing.SystemColors.WindowText;
            vLabel3.Location = new System.Drawing.Point(10, 69);
            vLabel3.Name = "vLabel3";
            vLabel3.Size = new System.Drawing.Size(96, 21);
            vLabel3.TabIndex = 2;
            vLabel3.Text = "X %";
            vLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(vLabel3, "");
            // 
            // vRObjectif
            // 
            vRObjectif.AutoSize = true;
            vRObjectif.BackColor = System.Drawing.SystemColors.Control;
            vRObjectif.Checked = true;
            vRObjectif.Location = new System.Drawing.Point(10, 19);
            vRObjectif.Name = "vRObjectif";
            vRObjectif.Size = new System.Drawing.Size(125, 17);
            vRObjectif.TabIndex = 0;
            vRObjectif.TabStop = true;
            vRObjectif.Text = "de l'objectif thé&orique";
            vToolTip.SetToolTip(vRObjectif, "Choisit le report d'après l'objectif théorique de N-1");
            vRObjectif.UseVisualStyleBackColor = false;
            // 
            // vRCa
            // 
            vRCa.AutoSize = true;
            vRCa.BackColor = System.Drawing.SystemColors.Control;
            vRCa.Location = new System.Drawing.Point(10, 42);
            vRCa.Name = "vRCa";
            vRCa.Size = new System.Drawing.Size(87, 17);
            vRCa.TabIndex = 1;
            vRCa.Text = "du CA &réalisé";
            vToolTip.SetToolTip(vRCa, "Choisit le report d'après le CA réalisé de N-1");
            vRCa.UseVisualStyleBackColor = false;
            // 
            // vNmoins1
            // 
            vNmoins1.BackColor = System.Drawing.SystemColors.Window;
            vNmoins1.DecimalPlaces = 2;
            vNmoins1.ForeColor = System.Drawing.SystemColors.WindowText;
            vNmoins1.Location = new System.Drawing.Point(117, 69);
            vNmoins1.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            vNmoins1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            vNmoins1.Name = "vNmoins1";
            vNmoins1.Size = new System.Drawing.Size(96, 20);
            vNmoins1.TabIndex = 3;
            vToolTip.SetToolTip(vNmoins1, "Pourcentage à appliquer sur l'objectif ou CA de N-1");
            vNmoins1.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // vGroupBox1
            // 
            vGroupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vGroupBox1.BackColor = System.Drawing.SystemColors.Control;
            vGroupBox1.Controls.Add(avDateObjCopieMag);
            vGroupBox1.Controls.Add(vLabelObjCopie);
            vGroupBox1.Controls.Add(vLabel4);
            vGroupBox1.Controls.Add(avRechFileObjCopie);
            vGroupBox1.Controls.Add(vRSelection);
            vGroupBox1.Controls.Add(vRAnnee_1);
            vGroupBox1.Location = new System.Drawing.Point(228, 3);
            vGroupBox1.Name = "vGroupBox1";
            vGroupBox1.Size = new System.Drawing.Size(409, 95);
            vGroupBox1.TabIndex = 1;
            vGroupBox1.TabStop = false;
            vGroupBox1.Text = "De ";
            vToolTip.SetToolTip(vGroupBox1, "");
            // 
            // avDateObjCopieMag
            // 
            avDateObjCopieMag.BackColor = System.Drawing.SystemColors.Control;
            avDateObjCopieMag.DateMin = null;
            avDateObjCopieMag.Enabled = false;
            avDateObjCopieMag.FormatDate = "MMMM yyyy";
            avDateObjCopieMag.Location = new System.Drawing.Point(211, 68);
            avDateObjCopieMag.MoisAnnee = true;
            avDateObjCopieMag.Name = "avDateObjCopieMag";
            avDateObjCopieMag.Size = new System.Drawing.Size(181, 21);
            avDateObjCopieMag.TabIndex = 5;
            vToolTip.SetToolTip(avDateObjCopieMag, "Choisit la période à prendre en compte pour la recopie");
            // 
            // vLabelObjCopie
            // 
            vLabelObjCopie.BackColor = System.Drawing.SystemColors.Control;
            vLabelObjCopie.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            vLabelObjCopie.ForeColor = System.Drawing.SystemColors.WindowText;
            vLabelObjCopie.Location = new System.Drawing.Point(122, 42);
            vLabelObjCopie.Name = "vLabelObjCopie";
            vLabelObjCopie.Size = new System.Drawing.Size(79, 21);
            vLabelObjCopie.TabIndex = 2;
            vLabelObjCopie.Text = "&Magasin";
            vLabelObjCopie.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(vLabelObjCopie, "");
            // 
            // vLabel4
            // 
            vLabel4.BackColor = System.Drawing.SystemColors.Control;
            vLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            vLabel4.ForeColor = System.Drawing.SystemColors.WindowText;
            vLabel4.Location = new System.Drawing.Point(122, 68);
            vLabel4.Name = "vLabel4";
            vLabel4.Size = new System.Drawing.Size(82, 21);
            vLabel4.TabIndex = 4;
            vLabel4.Text = "Pour la périod&e";
            vLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(vLabel4, "");
            // 
            // avRechFileObjCopie
            // 
            avRechFileObjCopie.BackColor = System.Drawing.SystemColors.Control;
            avRechFileObjCopie.Enabled = false;
            avRechFileObjCopie.FormSize = new System.Drawing.Size(0, 0);
            avRechFileObjCopie.IgnoreRef = "";
            avRechFileObjCopie.Location = new System.Drawing.Point(211, 42);
            avRechFileObjCopie.Name = "avRechFileObjCopie";
            avRechFileObjCopie.Size = new System.Drawing.Size(181, 21);
            avRechFileObjCopie.TabIndex = 3;
            avRechFileObjCopie.TableToUse = AvRechFile.table.magasin;
            vToolTip.SetToolTip(avRechFileObjCopie, "Choisit le magasin");
            // 
            // vRSelection
            // 
            vRSelection.AutoSize = true;
            vRSelection.BackColor = System.Drawing.SystemColors.Control;
            vRSelection.Location = new System.Drawing.Point(15, 42);
            vRSelection.Name = "vRSelection";
            vRSelection.Size = new System.Drawing.Size(82, 17);
            vRSelection.TabIndex = 1;
            vRSelection.Text = "&La sélection";
            vToolTip.SetToolTip(vRSelection, "");
            vRSelection.UseVisualStyleBackColor = true;
            vRSelection.CheckedChanged += new System.EventHandler(vRSelection_CheckedChanged);
            // 
            // vRAnnee_1
            // 
            vRAnnee_1.AutoSize = true;
            vRAnnee_1.BackColor = System.Drawing.SystemColors.Control;
            vRAnnee_1.Checked = true;
            vRAnnee_1.Location = new System.Drawing.Point(15, 19);
            vRAnnee_1.Name = "vRAnnee_1";
            vRAnnee_1.Size = new System.Drawing.Size(75, 17);
            vRAnnee_1.TabIndex = 0;
            vRAnnee_1.TabStop = true;
            vRAnnee_1.Text = "L'&année -1";
            vToolTip.SetToolTip(vRAnnee_1, "");
            vRAnnee_1.UseVisualStyleBackColor = true;
            // 
            // vTabSJour
            // 
            vTabSJour.Controls.Add(vApSJour);
            vTabSJour.Controls.Add(vGroupBox2);
            vTabSJour.Controls.Add(avSelectDays1);
            vTabSJour.Location = new System.Drawing.Point(4, 22);
            vTabSJour.Name = "vTabSJour";
            vTabSJour.Size = new System.Drawing.Size(770, 126);
            vTabSJour.TabIndex = 1;
            vTabSJour.Text = "Saisie journées";
            vToolTip.SetToolTip(vTabSJour, "");
            // 
            // vApSJour
            // 
            vApSJour.ButtonTemplate = VButtonTemplateType.Appliquer;
            vApSJour.Location = new System.Drawing.Point(695, 0);
            vApSJour.Name = "vApSJour";
            vApSJour.TabIndex = 2;
            vToolTip.SetToolTip(vApSJour, "Applique toutes les modifications sans fermer la fenêtre");
            vApSJour.UseVisualStyleBackColor = true;
            vApSJour.Click += new System.EventHandler(vApSJour_Click);
            // 
            // vGroupBox2
            // 
            vGroupBox2.BackColor = System.Drawing.SystemColors.Control;
            vGroupBox2.Controls.Add(vSaisieJObjectif);
            vGroupBox2.Controls.Add(vLabel6);
            vGroupBox2.Location = new System.Drawing.Point(3, 6);
            vGroupBox2.Name = "vGroupBox2";
            vGroupBox2.Size = new System.Drawing.Size(272, 91);
            vGroupBox2.TabIndex = 0;
            vGroupBox2.TabStop = false;
            vGroupBox2.Text = "Objectif pour  les journées";
            vToolTip.SetToolTip(vGroupBox2, "");
            // 
            // vSaisieJObjectif
            // 
            vSaisieJObjectif.BackColor = System.Drawing.SystemColors.Window;
            vSaisieJObjectif.Champs = "ca_prev";
            vSaisieJObjectif.FileSchema = fileobjectif;
            vSaisieJObjectif.ForeColor = System.Drawing.SystemColors.WindowText;
            vSaisieJObjectif.Location = new System.Drawing.Point(170, 34);
            vSaisieJObjectif.Name = "vSaisieJObjectif";
            vSaisieJObjectif.Size = new System.Drawing.Size(96, 20);
            vSaisieJObjectif.TabIndex = 9;
            vToolTip.SetToolTip(vSaisieJObjectif, "");
            // 
            // fileobjectif
            // 
            fileobjectif.Table = "objectif";
            // 
            // vLabel6
            // 
            vLabel6.BackColor = System.Drawing.SystemColors.Control;
            vLabel6.ForeColor = System.Drawing.SystemColors.WindowText;
            vLabel6.Location = new System.Drawing.Point(6, 34);
            vLabel6.Name = "vLabel6";
            vLabel6.Size = new System.Drawing.Size(96, 20);
            vLabel6.TabIndex = 0;
            vLabel6.Text = "L'&objectif de ";
            vLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(vLabel6, "");
            // 
            // avSelectDays1
            // 
            avSelectDays1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            avSelectDays1.BackColor = System.Drawing.SystemColors.Control;
            avSelectDays1.DaysList = ",0,1,2,3,4,5,6,";
            avSelectDays1.Libelle = "Reporter l'objectif sur les jours...";
            avSelectDays1.Location = new System.Drawing.Point(281, 6);
            avSelectDays1.Name = "avSelectDays1";
            avSelectDays1.Size = new System.Drawing.Size(403, 91);
            avSelectDays1.TabIndex = 1;
            avSelectDays1.TitreGroupBox = "Reporter l'objectif sur les jours...";
            vToolTip.SetToolTip(avSelectDays1, "");
            // 
            // vTabMagasin
            // 
            vTabMagasin.Controls.Add(vDupliquation);
            vTabMagasin.Controls.Add(avMultiMag1);
            vTabMagasin.Location = new System.Drawing.Point(4, 22);
            vTabMagasin.Name = "vTabMagasin";
            vTabMagasin.Size = new System.Drawing.Size(770, 126);
            vTabMagasin.TabIndex = 2;
            vTabMagasin.Text = "Dupliquer la saisie en cours";
            vToolTip.SetToolTip(vTabMagasin, "");
            // 
            // vDupliquation
            // 
            vDupliquation.ButtonTemplate = VButtonTemplateType.Appliquer;
            vDupliquation.Location = new System.Drawing.Point(695, 0);
            vDupliquation.Name = "vDupliquation";
            vDupliquation.TabIndex = 3;
            vToolTip.SetToolTip(vDupliquation, "Applique toutes les modifications sans fermer la fenêtre");
            vDupliquation.UseVisualStyleBackColor = true;
            vDupliquation.Click += new System.EventHandler(vDupliquation_Click);
            // 
            // avMultiMag1
            // 
            avMultiMag1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            avMultiMag1.BackColor = System.Drawing.SystemColors.Control;
            avMultiMag1.LiaisonFiltre = null;
            avMultiMag1.Location = new System.Drawing.Point(-2, 0);
            avMultiMag1.Name = "avMultiMag1";
            avMultiMag1.Size = new System.Drawing.Size(686, 126);
            avMultiMag1.TabIndex = 9;
            vToolTip.SetToolTip(avMultiMag1, "");
            // 
            // vTabVendeur
            // 
            vTabVendeur.Controls.Add(vButtonDVendeur);
            vTabVendeur.Controls.Add(avMultiVd1);
            vTabVendeur.Location = new System.Drawing.Point(4, 22);
            vTabVendeur.Name = "vTabVendeur";
            vTabVendeur.Size = new System.Drawing.Size(770, 126);
            vTabVendeur.TabIndex = 4;
            vTabVendeur.Text = "Dupliquer la saisie en cours";
            vToolTip.SetToolTip(vTabVendeur, "");
            // 
            // vButtonDVendeur
            // 
            vButtonDVendeur.ButtonTemplate = VButtonTemplateType.Appliquer;
            vButtonDVendeur.Location = new System.Drawing.Point(695, 0);
            vButtonDVendeur.Name = "vButtonDVendeur";
            vButtonDVendeur.TabIndex = 10;
            vToolTip.SetToolTip(vButtonDVendeur, "Applique toutes les modifications sans fermer la fenêtre");
            vButtonDVendeur.UseVisualStyleBackColor = true;
            vButtonDVendeur.Click += new System.EventHandler(vButtonDVendeur_Click);
            // 
            // avMultiVd1
            // 
            avMultiVd1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            avMultiVd1.BackColor = System.Drawing.SystemColors.Control;
            avMultiVd1.Location = new System.Drawing.Point(-4, 0);
            avMultiVd1.Name = "avMultiVd1";
            avMultiVd1.OnlyWithMagasin = false;
            avMultiVd1.Size = new System.Drawing.Size(690, 127);
            avMultiVd1.TabIndex = 11;
            vToolTip.SetToolTip(avMultiVd1, "");
            // 
            // vTabDispatchMags
            // 
            vTabDispatchMags.Controls.Add(vVentilObjPerc);
            vTabDispatchMags.Controls.Add(vLabel14);
            vTabDispatchMags.Controls.Add(vLabel15);
            vTabDispatchMags.Controls.Add(vButtonVentilObj);
            vTabDispatchMags.Controls.Add(avMultiVendeurs1);
            vTabDispatchMags.Controls.Add(vLabel16);
            vTabDispatchMags.Location = new System.Drawing.Point(4, 22);
            vTabDispatchMags.Name = "vTabDispatchMags";
            vTabDispatchMags.Size = new System.Drawing.Size(770, 126);
            vTabDispatchMags.TabIndex = 3;
            vTabDispatchMags.Text = "Ventilation de l'obj. magasin";
            vToolTip.SetToolTip(vTabDispatchMags, "");
            // 
            // vVentilObjPerc
            // 
            vVentilObjPerc.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            vVentilObjPerc.BackColor = System.Drawing.SystemColors.Window;
            vVentilObjPerc.DecimalPlaces = 2;
            vVentilObjPerc.ForeColor = System.Drawing.SystemColors.WindowText;
            vVentilObjPerc.Location = new System.Drawing.Point(692, 53);
            vVentilObjPerc.Name = "vVentilObjPerc";
            vVentilObjPerc.Size = new System.Drawing.Size(54, 21);
            vVentilObjPerc.TabIndex = 20;
            vToolTip.SetToolTip(vVentilObjPerc, "");
            vVentilObjPerc.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // vLabel14
            // 
            vLabel14.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            vLabel14.AutoSize = true;
            vLabel14.BackColor = System.Drawing.SystemColors.Control;
            vLabel14.ForeColor = System.Drawing.SystemColors.WindowText;
            vLabel14.Location = new System.Drawing.Point(692, 78);
            vLabel14.Name = "vLabel14";
            vLabel14.Size = new System.Drawing.Size(69, 13);
            vLabel14.TabIndex = 19;
            vLabel14.Text = "des objectifs.";
            vToolTip.SetToolTip(vLabel14, "");
            // 
            // vLabel15
            // 
            vLabel15.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            vLabel15.AutoSize = true;
            vLabel15.BackColor = System.Drawing.SystemColors.Control;
            vLabel15.ForeColor = System.Drawing.SystemColors.WindowText;
            vLabel15.Location = new System.Drawing.Point(692, 35);
            vLabel15.Name = "vLabel15";
            vLabel15.Size = new System.Drawing.Size(48, 13);
            vLabel15.TabIndex = 18;
            vLabel15.Text = "Ventiler :";
            vToolTip.SetToolTip(vLabel15, "");
            // 
            // vButtonVentilObj
            // 
            vButtonVentilObj.ButtonTemplate = VButtonTemplateType.Appliquer;
            vButtonVentilObj.Location = new System.Drawing.Point(695, 0);
            vButtonVentilObj.Name = "vButtonVentilObj";
            vButtonVentilObj.TabIndex = 17;
            vToolTip.SetToolTip(vButtonVentilObj, "Applique toutes les modifications sans fermer la fenêtre");
            vButtonVentilObj.UseVisualStyleBackColor = true;
            vButtonVentilObj.Click += new System.EventHandler(vButtonVentilObj_Click);
            // 
            // avMultiVendeurs1
            // 
            avMultiVendeurs1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            avMultiVendeurs1.BackColor = System.Drawing.SystemColors.Control;
            avMultiVendeurs1.Location = new System.Drawing.Point(2, 35);
            avMultiVendeurs1.Name = "avMultiVendeurs1";
            avMultiVendeurs1.OnlyWithMagasin = true;
            avMultiVendeurs1.Size = new System.Drawing.Size(684, 89);
            avMultiVendeurs1.TabIndex = 16;
            vToolTip.SetToolTip(avMultiVendeurs1, "");
            // 
            // vLabel16
            // 
            vLabel16.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vLabel16.BackColor = System.Drawing.SystemColors.Control;
            vLabel16.ForeColor = System.Drawing.SystemColors.WindowText;
            vLabel16.Location = new System.Drawing.Point(-1, 3);
            vLabel16.Name = "vLabel16";
            vLabel16.Size = new System.Drawing.Size(687, 29);
            vLabel16.TabIndex = 15;
            vLabel16.Text = resources.GetString("vLabel16.Text");
            vLabel16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(vLabel16, "");
            // 
            // vEnJour
            // 
            vEnJour.Controls.Add(vTotalp100);
            vEnJour.Controls.Add(vAppJour);
            vEnJour.Controls.Add(label8);
            vEnJour.Controls.Add(label7);
            vEnJour.Controls.Add(label6);
            vEnJour.Controls.Add(label5);
            vEnJour.Controls.Add(label4);
            vEnJour.Controls.Add(label3);
            vEnJour.Controls.Add(label2);
            vEnJour.Controls.Add(vDimanche);
            vEnJour.Controls.Add(vSamedi);
            vEnJour.Controls.Add(vVendredi);
            vEnJour.Controls.Add(vJeudi);
            vEnJour.Controls.Add(vMercredi);
            vEnJour.Controls.Add(label1);
            vEnJour.Controls.Add(vMardi);
            vEnJour.Controls.Add(vLundi);
            vEnJour.Controls.Add(vGroupBox3);
            vEnJour.Location = new System.Drawing.Point(4, 22);
            vEnJour.Name = "vEnJour";
            vEnJour.Size = new System.Drawing.Size(770, 126);
            vEnJour.TabIndex = 5;
            vEnJour.Text = "En Fonction des jours";
            vToolTip.SetToolTip(vEnJour, "");
            // 
            // vTotalp100
            // 
            vTotalp100.Location = new System.Drawing.Point(614, 88);
            vTotalp100.Name = "vTotalp100";
            vTotalp100.Size = new System.Drawing.Size(143, 30);
            vTotalp100.TabIndex = 16;
            vTotalp100.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(vTotalp100, "");
            // 
            // vAppJour
            // 
            vAppJour.ButtonTemplate = VButtonTemplateType.Appliquer;
            vAppJour.Location = new System.Drawing.Point(695, 0);
            vAppJour.Name = "vAppJour";
            vAppJour.TabIndex = 17;
            vToolTip.SetToolTip(vAppJour, "Applique toutes les modifications sans fermer la fenêtre");
            vAppJour.UseVisualStyleBackColor = true;
            vAppJour.Click += new System.EventHandler(vAppJour_Click);
            // 
            // label8
            // 
            label8.Location = new System.Drawing.Point(0, 3);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(271, 40);
            label8.TabIndex = 0;
            label8.Text = "Répartition d'un montant en fonction d'un pourcentage défini à la journée sur la période demandée  ";
            label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(label8, "");
            // 
            // label7
            // 
            label7.Location = new System.Drawing.Point(611, 46);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(80, 20);
            label7.TabIndex = 14;
            label7.Text = "Dimanche (%)";
            label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(label7, "");
            // 
            // label6
            // 
            label6.Location = new System.Drawing.Point(453, 98);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(80, 20);
            label6.TabIndex = 12;
            label6.Text = "Samedi (%)";
            label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(label6, "");
            // 
            // label5
            // 
            label5.Location = new System.Drawing.Point(453, 72);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(80, 20);
            label5.TabIndex = 10;
            label5.Text = "Vendredi (%)";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(label5, "");
            // 
            // label4
            // 
            label4.Location = new System.Drawing.Point(453, 46);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(80, 20);
            label4.TabIndex = 8;
            label4.Text = "Jeudi (%)";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(label4, "");
            // 
            // label3
            // 
            label3.Location = new System.Drawing.Point(286, 98);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(80, 20);
            label3.TabIndex = 6;
            label3.Text = "Mercredi (%)";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(label3, "");
            // 
            // label2
            // 
            label2.Location = new System.Drawing.Point(286, 72);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(80, 20);
            label2.TabIndex = 4;
            label2.Text = "Mardi (%)";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(label2, "");
            // 
            // vDimanche
            // 
            vDimanche.BackColor = System.Drawing.SystemColors.Window;
            vDimanche.ForeColor = System.Drawing.SystemColors.WindowText;
            vDimanche.Location = new System.Drawing.Point(697, 46);
            vDimanche.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            vDimanche.Name = "vDimanche";
            vDimanche.Size = new System.Drawing.Size(60, 20);
            vDimanche.TabIndex = 15;
            vToolTip.SetToolTip(vDimanche, "");
            vDimanche.DataChanged += new System.EventHandler(vJour_DataChanged);
            // 
            // vSamedi
            // 
            vSamedi.BackColor = System.Drawing.SystemColors.Window;
            vSamedi.ForeColor = System.Drawing.SystemColors.WindowText;
            vSamedi.Location = new System.Drawing.Point(544, 98);
            vSamedi.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            vSamedi.Name = "vSamedi";
            vSamedi.Size = new System.Drawing.Size(60, 20);
            vSamedi.TabIndex = 13;
            vToolTip.SetToolTip(vSamedi, "");
            vSamedi.DataChanged += new System.EventHandler(vJour_DataChanged);
            // 
            // vVendredi
            // 
            vVendredi.BackColor = System.Drawing.SystemColors.Window;
            vVendredi.ForeColor = System.Drawing.SystemColors.WindowText;
            vVendredi.Location = new System.Drawing.Point(545, 72);
            vVendredi.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            vVendredi.Name = "vVendredi";
            vVendredi.Size = new System.Drawing.Size(60, 20);
            vVendredi.TabIndex = 11;
            vToolTip.SetToolTip(vVendredi, "");
            vVendredi.DataChanged += new System.EventHandler(vJour_DataChanged);
            // 
            // vJeudi
            // 
            vJeudi.BackColor = System.Drawing.SystemColors.Window;
            vJeudi.ForeColor = System.Drawing.SystemColors.WindowText;
            vJeudi.Location = new System.Drawing.Point(545, 46);
            vJeudi.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            vJeudi.Name = "vJeudi";
            vJeudi.Size = new System.Drawing.Size(60, 20);
            vJeudi.TabIndex = 9;
            vToolTip.SetToolTip(vJeudi, "");
            vJeudi.DataChanged += new System.EventHandler(vJour_DataChanged);
            // 
            // vMercredi
            // 
            vMercredi.BackColor = System.Drawing.SystemColors.Window;
            vMercredi.ForeColor = System.Drawing.SystemColors.WindowText;
            vMercredi.Location = new System.Drawing.Point(380, 98);
            vMercredi.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            vMercredi.Name = "vMercredi";
            vMercredi.Size = new System.Drawing.Size(60, 20);
            vMercredi.TabIndex = 7;
            vToolTip.SetToolTip(vMercredi, "");
            vMercredi.DataChanged += new System.EventHandler(vJour_DataChanged);
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(286, 46);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(80, 20);
            label1.TabIndex = 2;
            label1.Text = "Lundi (%)";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            vToolTip.SetToolTip(label1, "");
            // 
            // vMardi
            // 
            vMardi.BackColor = System.Drawing.SystemColors.Window;
            vMardi.ForeColor = System.Drawing.SystemColors.WindowText;
            vMardi.Location = new System.Drawing.Point(380, 72);
            vMardi.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            vMardi.Name = "vMardi";
            vMardi.Size = new System.Drawing.Size(60, 20);
            vMardi.TabIndex = 5;
            vToolTip.SetToolTip(vMardi, "");
            vMardi.DataChanged += new System.EventHandler(vJour_DataChanged);
            // 
            // vLundi
            // 
            vLundi.BackColor = System.Drawing.SystemColors.Window;
            vLundi.ForeColor = System.Drawing.SystemColors.WindowText;
            vLundi.Location = new System.Drawing.Point(380, 46);
            vLundi.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            vLundi.Name = "vLundi";
            vLundi.Size = new System.Drawing.Size(60, 20);
            vLundi.TabIndex = 3;
            vToolTip.SetToolTip(vLundi, "");
            vLundi.DataChanged += new System.EventHandler(vJour_DataChanged);
            // 
            // vGroupBox3
            // 
            vGroupBox3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vGroupBox3.BackColor = System.Drawing.SystemColors.Control;
            vGroupBox3.Controls.Add(vEnFJMontant);
            vGroupBox3.Controls.Add(vEnFJAnn);
            vGroupBox3.Controls.Add(vMontantEnJour);
            vGroupBox3.Location = new System.Drawing.Point(289, 3);
            vGroupBox3.Name = "vGroupBox3";
            vGroupBox3.Size = new System.Drawing.Size(331, 40);
            vGroupBox3.TabIndex = 1;
            vGroupBox3.TabStop = false;
            vGroupBox3.Text = "De ";
            vToolTip.SetToolTip(vGroupBox3, "");
            // 
            // vEnFJMontant
            // 
            vEnFJMontant.AutoSize = true;
            vEnFJMontant.BackColor = System.Drawing.SystemColors.Control;
            vEnFJMontant.Location = new System.Drawing.Point(126, 15);
            vEnFJMontant.Name = "vEnFJMontant";
            vEnFJMontant.Size = new System.Drawing.Size(80, 17);
            vEnFJMontant.TabIndex = 1;
            vEnFJMontant.Text = "Un &montant";
            vToolTip.SetToolTip(vEnFJMontant, "");
            vEnFJMontant.UseVisualStyleBackColor = true;
            vEnFJMontant.CheckedChanged += new System.EventHandler(vEnFJMontant_CheckedChanged);
            // 
            // vEnFJAnn
            // 
            vEnFJAnn.AutoSize = true;
            vEnFJAnn.BackColor = System.Drawing.SystemColors.Control;
            vEnFJAnn.Checked = true;
            vEnFJAnn.Location = new System.Drawing.Point(15, 15);
            vEnFJAnn.Name = "vEnFJAnn";
            vEnFJAnn.Size = new System.Drawing.Size(96, 17);
            vEnFJAnn.TabIndex = 0;
            vEnFJAnn.TabStop = true;
            vEnFJAnn.Text = "&CA réalisé an-1";
            vToolTip.SetToolTip(vEnFJAnn, "");
            vEnFJAnn.UseVisualStyleBackColor = true;
            // 
            // vMontantEnJour
            // 
            vMontantEnJour.BackColor = System.Drawing.SystemColors.Window;
            vMontantEnJour.Champs = "ca_prev";
            vMontantEnJour.Enabled = false;
            vMontantEnJour.FileSchema = fileobjectif;
            vMontantEnJour.ForeColor = System.Drawing.SystemColors.WindowText;
            vMontantEnJour.Location = new System.Drawing.Point(229, 12);
            vMontantEnJour.Name = "vMontantEnJour";
            vMontantEnJour.Size = new System.Drawing.Size(96, 20);
            vMontantEnJour.TabIndex = 2;
            vToolTip.SetToolTip(vMontantEnJour, "");
            // 
            // vSplitContainer1
            // 
            vSplitContainer1.Action = false;
            vSplitContainer1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vSplitContainer1.BackColor = System.Drawing.SystemColors.Control;
            vSplitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            vSplitContainer1.IsSplitterFixed = true;
            vSplitContainer1.Location = new System.Drawing.Point(0, 39);
            vSplitContainer1.Name = "vSplitContainer1";
            vSplitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // vSplitContainer1.Panel1
            // 
            vSplitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Control;
            vSplitContainer1.Panel1.Controls.Add(vAideSaisie);
            vToolTip.SetToolTip(vSplitContainer1.Panel1, "");
            // 
            // vSplitContainer1.Panel2
            // 
            vSplitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Control;
            vSplitContainer1.Panel2.Controls.Add(vTabControlObjectif);
            vSplitContainer1.Panel2.Controls.Add(vSeparator1);
            vToolTip.SetToolTip(vSplitContainer1.Panel2, "");
            vSplitContainer1.Size = new System.Drawing.Size(821, 365);
            vSplitContainer1.SplitterDistance = 175;
            vSplitContainer1.TabIndex = 2;
            vSplitContainer1.TabStop = false;
            vToolTip.SetToolTip(vSplitContainer1, "");
            // 
            // vTabControlObjectif
            // 
            vTabControlObjectif.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vTabControlObjectif.Controls.Add(vTabObjectif);
            vTabControlObjectif.Controls.Add(vTabGrapheMois);
            vTabControlObjectif.Controls.Add(vTabGrapheAnnee);
            vTabControlObjectif.Location = new System.Drawing.Point(12, 16);
            vTabControlObjectif.Name = "vTabControlObjectif";
            vTabControlObjectif.SelectedIndex = 0;
            vTabControlObjectif.Size = new System.Drawing.Size(797, 167);
            vTabControlObjectif.TabIndex = 2;
            vToolTip.SetToolTip(vTabControlObjectif, "");
            vTabControlObjectif.SelectedIndexChanged += new System.EventHandler(vTabControlObjectif_SelectedIndexChanged);
            // 
            // vTabObjectif
            // 
            vTabObjectif.Controls.Add(vTSemaine);
            vTabObjectif.Controls.Add(vCheckMJ);
            vTabObjectif.Controls.Add(vCheckRelatif);
            vTabObjectif.Controls.Add(vCheckCn);
            vTabObjectif.Controls.Add(vCheckC);
            vTabObjectif.Controls.Add(vCheckOn);
            vTabObjectif.Controls.Add(vTrie);
            vTabObjectif.Controls.Add(vCheckO);
            vTabObjectif.Controls.Add(listeObjectif1);
            vTabObjectif.Location = new System.Drawing.Point(4, 22);
            vTabObjectif.Name = "vTabObjectif";
            vTabObjectif.Size = new System.Drawing.Size(789, 141);
            vTabObjectif.TabIndex = 0;
            vTabObjectif.Text = "Objectifs";
            vToolTip.SetToolTip(vTabObjectif, "");
            // 
            // vTSemaine
            // 
            vTSemaine.BackColor = System.Drawing.SystemColors.Control;
            vTSemaine.ImageFromIconPack = null;
            vTSemaine.Location = new System.Drawing.Point(678, 3);
            vTSemaine.Name = "vTSemaine";
            vTSemaine.Size = new System.Drawing.Size(100, 17);
            vTSemaine.TabIndex = 8;
            vTSemaine.Text = "Total Semaine";
            vToolTip.SetToolTip(vTSemaine, "Affiche une ligne de sous totalisation");
            vTSemaine.UseVisualStyleBackColor = true;
            vTSemaine.CheckedChanged += new System.EventHandler(vTSemaine_CheckedChanged);
            // 
            // vCheckMJ
            // 
            vCheckMJ.BackColor = System.Drawing.SystemColors.Control;
            vCheckMJ.ImageFromIconPack = null;
            vCheckMJ.Location = new System.Drawing.Point(572, 3);
            vCheckMJ.Name = "vCheckMJ";
            vCheckMJ.Size = new System.Drawing.Size(100, 17);
            vCheckMJ.TabIndex = 7;
            vCheckMJ.Text = "Même jour";
            vToolTip.SetToolTip(vCheckMJ, "Compare sur le même jour de la semaine les objectifs en cours et les objectifs de l'année précédente");
            vCheckMJ.UseVisualStyleBackColor = true;
            vCheckMJ.CheckedChanged += new System.EventHandler(vCheckMJ_CheckedChanged);
            // 
            // vCheckRelatif
            // 
            vCheckRelatif.BackColor = System.Drawing.SystemColors.Control;
            vCheckRelatif.ImageFromIconPack = null;
            vCheckRelatif.Location = new System.Drawing.Point(466, 3);
            vCheckRelatif.Name = "vCheckRelatif";
            vCheckRelatif.Size = new System.Drawing.Size(100, 17);
            vCheckRelatif.TabIndex = 6;
            vCheckRelatif.Text = "Relatif";
            vToolTip.SetToolTip(vCheckRelatif, "La variation est relative au lieu d'être absolue");
            vCheckRelatif.UseVisualStyleBackColor = true;
            vCheckRelatif.CheckedChanged += new System.EventHandler(vCheckRelatif_CheckedChanged);
            // 
            // vCheckCn
            // 
            vCheckCn.BackColor = System.Drawing.SystemColors.Control;
            vCheckCn.ImageFromIconPack = null;
            vCheckCn.Location = new System.Drawing.Point(328, 3);
            vCheckCn.Name = "vCheckCn";
            vCheckCn.Size = new System.Drawing.Size(132, 17);
            vCheckCn.TabIndex = 4;
            vCheckCn.Text = "Objectifs cumulés N-1";
            vToolTip.SetToolTip(vCheckCn, "Affiche les données sur les objectifs cumulés de l'année précédente");
            vCheckCn.UseVisualStyleBackColor = true;
            vCheckCn.CheckedChanged += new System.EventHandler(vCheckCn_CheckedChanged);
            // 
            // vCheckC
            // 
            vCheckC.BackColor = System.Drawing.SystemColors.Control;
            vCheckC.ImageFromIconPack = null;
            vCheckC.Location = new System.Drawing.Point(212, 3);
            vCheckC.Name = "vCheckC";
            vCheckC.Size = new System.Drawing.Size(110, 17);
            vCheckC.TabIndex = 3;
            vCheckC.Text = "Objectifs cumulés";
            vToolTip.SetToolTip(vCheckC, "Affiche les données sur les objectifs cumulés en cours");
            vCheckC.UseVisualStyleBackColor = true;
            vCheckC.CheckedChanged += new System.EventHandler(vCheckC_CheckedChanged);
            // 
            // vCheckOn
            // 
            vCheckOn.BackColor = System.Drawing.SystemColors.Control;
            vCheckOn.ImageFromIconPack = null;
            vCheckOn.Location = new System.Drawing.Point(106, 3);
            vCheckOn.Name = "vCheckOn";
            vCheckOn.Size = new System.Drawing.Size(100, 17);
            vCheckOn.TabIndex = 2;
            vCheckOn.Text = "Objectifs N-1";
            vToolTip.SetToolTip(vCheckOn, "Affiche les données sur les objectifs de l'année précédente");
            vCheckOn.UseVisualStyleBackColor = true;
            vCheckOn.CheckedChanged += new System.EventHandler(vCheckOn_CheckedChanged);
            // 
            // vTrie
            // 
            vTrie.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            vTrie.BackColor_ligne1 = System.Drawing.Color.FromArgb(220, 232, 255);
            vTrie.BackColor_ligne2 = System.Drawing.SystemColors.Window;
            vTrie.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            vTrie.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            vTrie.DropDownWidth = 357;
            vTrie.Enumeration = "Objectif.TrieRapide";
            vTrie.ForeColor_ligne1 = System.Drawing.SystemColors.WindowText;
            vTrie.ForeColor_ligne2 = System.Drawing.SystemColors.WindowText;
            vTrie.FormattingEnabled = true;
            vTrie.Location = new System.Drawing.Point(0, 26);
            vTrie.Name = "vTrie";
            vTrie.Size = new System.Drawing.Size(786, 21);
            vTrie.TabIndex = 5;
            vToolTip.SetToolTip(vTrie, "Tri rapide des colonnes de la liste si dessous");
            vTrie.DataChanged += new System.EventHandler(vTrie_DataChanged);
            // 
            // vCheckO
            // 
            vCheckO.BackColor = System.Drawing.SystemColors.Control;
            vCheckO.ImageFromIconPack = null;
            vCheckO.Location = new System.Drawing.Point(0, 3);
            vCheckO.Name = "vCheckO";
            vCheckO.Size = new System.Drawing.Size(100, 17);
            vCheckO.TabIndex = 1;
            vCheckO.Text = "Objectifs";
            vToolTip.SetToolTip(vCheckO, "Affiche les données sur les objectifs en cours");
            vCheckO.UseVisualStyleBackColor = true;
            vCheckO.CheckedChanged += new System.EventHandler(vCheckO_CheckedChanged);
            // 
            // listeObjectif1
            // 
            listeObjectif1.ActiveLecture = false;
            listeObjectif1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            listeObjectif1.BackColor_ligne1 = System.Drawing.Color.FromArgb(220, 232, 255);
            listeObjectif1.BackColor_ligne2 = System.Drawing.SystemColors.Window;
            listeObjectif1.BClone = null;
            listeObjectif1.BCreer = null;
            listeObjectif1.BModifier = null;
            listeObjectif1.BSelect = null;
            listeObjectif1.BSupprimer = null;
            listeObjectif1.ColorDisable = System.Drawing.SystemColors.GrayText;
            listeObjectif1.ColorFondTotal = System.Drawing.SystemColors.Window;
            listeObjectif1.ColorGrille = System.Drawing.Color.LightGray;
            listeObjectif1.ColorPreSelectFond = System.Drawing.Color.FromArgb(233, 242, 250);
            listeObjectif1.ColorSelectContour = System.Drawing.SystemColors.Highlight;
            listeObjectif1.ColorSelectFond = System.Drawing.Color.FromArgb(189, 219, 248);
            listeObjectif1.ColorTotal = System.Drawing.SystemColors.WindowText;
            listeObjectif1.ColumnMove = false;
            listeObjectif1.Columns.AddRange(new BColumnHeader[] {
            bJour,
            bObjectif,
            bRealiser,
            bVariation,
            bJour2,
            bOjectifAnn_1,
            bRaliserAnn_1,
            bVariationAnn_1,
            bVariationAAnn_1,
            bJourC,
            bObjectifC,
            bRealiserC,
            bVariationC,
            bJour2C,
            bOjectifAnn_1C,
            bRaliserAnn_1C,
            bVariationAnn_1C,
            bVariationAAnn_1C});
            listeObjectif1.FenetrePop = false;
            listeObjectif1.ForeColor_ligne1 = System.Drawing.SystemColors.WindowText;
            listeObjectif1.ForeColor_ligne2 = System.Drawing.SystemColors.WindowText;
            listeObjectif1.LigneTotal = true;
            listeObjectif1.Location = new System.Drawing.Point(0, 53);
            listeObjectif1.Metro = false;
            listeObjectif1.Name = "listeObjectif1";
            listeObjectif1.SaisieBox = true;
            listeObjectif1.SelectNiveauTree = 0;
            listeObjectif1.Size = new System.Drawing.Size(789, 88);
            listeObjectif1.StyleCase.AddRange(new BStyle[] {
            bSamedi,
            bSeparateur,
            bStyle1,
            bStyle2});
            listeObjectif1.SupHeaderVisible = true;
            listeObjectif1.TabIndex = 0;
            listeObjectif1.TailleHeader = 20;
            listeObjectif1.Tailleligne = 18;
            listeObjectif1.TailleSupHeader = 20;
            listeObjectif1.Text = "listeObjectif1";
            vToolTip.SetToolTip(listeObjectif1, "");
            listeObjectif1.TreeColumn = null;
            listeObjectif1.TypeFormSaisie = "";
            listeObjectif1.EventAvantGesliste += new System.EventHandler(listeObjectif1_EventAvantGesliste);
            listeObjectif1.ApresConstructionListe += new EventBrowse(listeObjectif1_ApresConstructionListe);
            listeObjectif1.ApresDefautColonne += new System.EventHandler(listeObjectif1_ApresDefautColonne);
            listeObjectif1.ApresRestaureColonnes += new System.EventHandler(listeObjectif1_ApresRestaureColonnes);
            listeObjectif1.EventResizeColonne += new System.EventHandler(listeObjectif1_EventResizeColonne);
            listeObjectif1.ChangeColonneDePlace += new BListView.PChangeColonneDePlace(listeObjectif1_ChangeColonneDePlace);
            listeObjectif1.ValideChampSaisie += new BListView.PEdit(listeObjectif1_ValideChampSaisie);
            listeObjectif1.CanEditLine += new BListView.PEdit(listeObjectif1_CanEditLine);
            // 
            // bJour
            // 
            bJour.AutoTrie = false;
            bJour.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJour.ColForeColor = System.Drawing.Color.Black;
            bJour.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJour.ForeColor = System.Drawing.SystemColors.ControlText;
            bJour.FormatChamp = ColumnCasing.Date;
            bJour.IconPackImg = null;
            bJour.ListView = listeObjectif1;
            bJour.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bJour.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bJour.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJour.Text = "Jour ";
            bJour.TitreSuperieur = "Standard";
            bJour.Width = 60;
            // 
            // bObjectif
            // 
            bObjectif.AutoTrie = false;
            bObjectif.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bObjectif.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bObjectif.ColForeColor = System.Drawing.Color.Black;
            bObjectif.ColonneEdit = true;
            bObjectif.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bObjectif.ForeColor = System.Drawing.SystemColors.ControlText;
            bObjectif.FormatChamp = ColumnCasing.Monetaire;
            bObjectif.IconPackImg = null;
            bObjectif.ListView = listeObjectif1;
            bObjectif.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bObjectif.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bObjectif.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bObjectif.Text = "Objectif";
            bObjectif.TitreSuperieur = "Standard";
            bObjectif.TypeSaisie = 1;
            bObjectif.Width = 60;
            // 
            // bRealiser
            // 
            bRealiser.AutoTrie = false;
            bRealiser.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bRealiser.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRealiser.ColForeColor = System.Drawing.Color.Black;
            bRealiser.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRealiser.ForeColor = System.Drawing.SystemColors.ControlText;
            bRealiser.FormatChamp = ColumnCasing.Monetaire;
            bRealiser.IconPackImg = null;
            bRealiser.ListView = listeObjectif1;
            bRealiser.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bRealiser.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bRealiser.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRealiser.Text = "Réalisé";
            bRealiser.TitreSuperieur = "Standard";
            bRealiser.Width = 60;
            // 
            // bVariation
            // 
            bVariation.AutoTrie = false;
            bVariation.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bVariation.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariation.ColForeColor = System.Drawing.Color.Black;
            bVariation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariation.ForeColor = System.Drawing.SystemColors.ControlText;
            bVariation.FormatChamp = ColumnCasing.Pourcentage;
            bVariation.IconPackImg = null;
            bVariation.ListView = listeObjectif1;
            bVariation.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bVariation.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bVariation.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariation.Text = "Variation";
            bVariation.TitreSuperieur = "Standard";
            bVariation.Width = 60;
            // 
            // bJour2
            // 
            bJour2.AutoTrie = false;
            bJour2.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJour2.ColForeColor = System.Drawing.Color.Black;
            bJour2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJour2.ForeColor = System.Drawing.SystemColors.ControlText;
            bJour2.FormatChamp = ColumnCasing.Date;
            bJour2.IconPackImg = null;
            bJour2.ListView = listeObjectif1;
            bJour2.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bJour2.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bJour2.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJour2.Text = "Jour N-1";
            bJour2.TitreSuperieur = "Standard";
            bJour2.Width = 60;
            // 
            // bOjectifAnn_1
            // 
            bOjectifAnn_1.AutoTrie = false;
            bOjectifAnn_1.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bOjectifAnn_1.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bOjectifAnn_1.ColForeColor = System.Drawing.Color.Black;
            bOjectifAnn_1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bOjectifAnn_1.ForeColor = System.Drawing.SystemColors.ControlText;
            bOjectifAnn_1.FormatChamp = ColumnCasing.Monetaire;
            bOjectifAnn_1.IconPackImg = null;
            bOjectifAnn_1.InfoToolTip = "La totalisation se fait sur le mois entier et non sur la sélection ci-dessus";
            bOjectifAnn_1.ListView = listeObjectif1;
            bOjectifAnn_1.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bOjectifAnn_1.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bOjectifAnn_1.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bOjectifAnn_1.Text = "Objectif N-1";
            bOjectifAnn_1.TitreSuperieur = "Standard";
            bOjectifAnn_1.Width = 80;
            // 
            // bRaliserAnn_1
            // 
            bRaliserAnn_1.AutoTrie = false;
            bRaliserAnn_1.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bRaliserAnn_1.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRaliserAnn_1.ColForeColor = System.Drawing.Color.Black;
            bRaliserAnn_1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRaliserAnn_1.ForeColor = System.Drawing.SystemColors.ControlText;
            bRaliserAnn_1.FormatChamp = ColumnCasing.Monetaire;
            bRaliserAnn_1.IconPackImg = null;
            bRaliserAnn_1.InfoToolTip = "La totalisation des réalisations se fait sur le mois entier et non sur la sélection ci-dessus";
            bRaliserAnn_1.ListView = listeObjectif1;
            bRaliserAnn_1.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bRaliserAnn_1.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bRaliserAnn_1.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRaliserAnn_1.Text = "Réalisé N-1";
            bRaliserAnn_1.TitreSuperieur = "Standard";
            bRaliserAnn_1.Width = 80;
            // 
            // bVariationAnn_1
            // 
            bVariationAnn_1.AutoTrie = false;
            bVariationAnn_1.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bVariationAnn_1.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAnn_1.ColForeColor = System.Drawing.Color.Black;
            bVariationAnn_1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAnn_1.ForeColor = System.Drawing.SystemColors.ControlText;
            bVariationAnn_1.FormatChamp = ColumnCasing.Pourcentage;
            bVariationAnn_1.IconPackImg = null;
            bVariationAnn_1.ListView = listeObjectif1;
            bVariationAnn_1.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bVariationAnn_1.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bVariationAnn_1.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAnn_1.Text = "Variation N-1";
            bVariationAnn_1.TitreSuperieur = "Standard";
            bVariationAnn_1.Width = 80;
            // 
            // bVariationAAnn_1
            // 
            bVariationAAnn_1.AutoTrie = false;
            bVariationAAnn_1.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bVariationAAnn_1.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAAnn_1.ColForeColor = System.Drawing.Color.Black;
            bVariationAAnn_1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAAnn_1.ForeColor = System.Drawing.SystemColors.ControlText;
            bVariationAAnn_1.FormatChamp = ColumnCasing.Pourcentage;
            bVariationAAnn_1.IconPackImg = null;
            bVariationAAnn_1.ListView = listeObjectif1;
            bVariationAAnn_1.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bVariationAAnn_1.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bVariationAAnn_1.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAAnn_1.Text = "Variation N/N-1";
            bVariationAAnn_1.TitreSuperieur = "Standard";
            bVariationAAnn_1.Width = 90;
            // 
            // bJourC
            // 
            bJourC.AutoTrie = false;
            bJourC.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJourC.ColForeColor = System.Drawing.Color.Black;
            bJourC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJourC.ForeColor = System.Drawing.SystemColors.ControlText;
            bJourC.FormatChamp = ColumnCasing.Date;
            bJourC.IconPackImg = null;
            bJourC.Lieur = 1;
            bJourC.ListView = listeObjectif1;
            bJourC.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bJourC.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bJourC.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJourC.Text = "Jour ";
            bJourC.TitreSuperieur = "Cumulé";
            bJourC.Width = 60;
            // 
            // bObjectifC
            // 
            bObjectifC.AutoTrie = false;
            bObjectifC.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bObjectifC.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bObjectifC.ColForeColor = System.Drawing.Color.Black;
            bObjectifC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bObjectifC.ForeColor = System.Drawing.SystemColors.ControlText;
            bObjectifC.FormatChamp = ColumnCasing.Monetaire;
            bObjectifC.IconPackImg = null;
            bObjectifC.Lieur = 1;
            bObjectifC.ListView = listeObjectif1;
            bObjectifC.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bObjectifC.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bObjectifC.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bObjectifC.Text = "Objectif";
            bObjectifC.TitreSuperieur = "Cumulé";
            bObjectifC.Width = 60;
            // 
            // bRealiserC
            // 
            bRealiserC.AutoTrie = false;
            bRealiserC.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bRealiserC.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRealiserC.ColForeColor = System.Drawing.Color.Black;
            bRealiserC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRealiserC.ForeColor = System.Drawing.SystemColors.ControlText;
            bRealiserC.FormatChamp = ColumnCasing.Monetaire;
            bRealiserC.IconPackImg = null;
            bRealiserC.Lieur = 1;
            bRealiserC.ListView = listeObjectif1;
            bRealiserC.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bRealiserC.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bRealiserC.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRealiserC.Text = "Réalisé";
            bRealiserC.TitreSuperieur = "Cumulé";
            bRealiserC.Width = 60;
            // 
            // bVariationC
            // 
            bVariationC.AutoTrie = false;
            bVariationC.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bVariationC.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationC.ColForeColor = System.Drawing.Color.Black;
            bVariationC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationC.ForeColor = System.Drawing.SystemColors.ControlText;
            bVariationC.FormatChamp = ColumnCasing.Pourcentage;
            bVariationC.IconPackImg = null;
            bVariationC.Lieur = 1;
            bVariationC.ListView = listeObjectif1;
            bVariationC.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bVariationC.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bVariationC.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationC.Text = "Variation";
            bVariationC.TitreSuperieur = "Cumulé";
            bVariationC.Width = 60;
            // 
            // bJour2C
            // 
            bJour2C.AutoTrie = false;
            bJour2C.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJour2C.ColForeColor = System.Drawing.Color.Black;
            bJour2C.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJour2C.ForeColor = System.Drawing.SystemColors.ControlText;
            bJour2C.FormatChamp = ColumnCasing.Date;
            bJour2C.IconPackImg = null;
            bJour2C.Lieur = 1;
            bJour2C.ListView = listeObjectif1;
            bJour2C.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bJour2C.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bJour2C.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bJour2C.Text = "Jour N-1";
            bJour2C.TitreSuperieur = "Cumulé";
            bJour2C.Width = 60;
            // 
            // bOjectifAnn_1C
            // 
            bOjectifAnn_1C.AutoTrie = false;
            bOjectifAnn_1C.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bOjectifAnn_1C.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bOjectifAnn_1C.ColForeColor = System.Drawing.Color.Black;
            bOjectifAnn_1C.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bOjectifAnn_1C.ForeColor = System.Drawing.SystemColors.ControlText;
            bOjectifAnn_1C.FormatChamp = ColumnCasing.Monetaire;
            bOjectifAnn_1C.IconPackImg = null;
            bOjectifAnn_1C.InfoToolTip = "La totalisation se fait sur le mois entier et non sur la sélection ci-dessus";
            bOjectifAnn_1C.Lieur = 1;
            bOjectifAnn_1C.ListView = listeObjectif1;
            bOjectifAnn_1C.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bOjectifAnn_1C.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bOjectifAnn_1C.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bOjectifAnn_1C.Text = "Objectif N-1";
            bOjectifAnn_1C.TitreSuperieur = "Cumulé";
            bOjectifAnn_1C.Width = 80;
            // 
            // bRaliserAnn_1C
            // 
            bRaliserAnn_1C.AutoTrie = false;
            bRaliserAnn_1C.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bRaliserAnn_1C.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRaliserAnn_1C.ColForeColor = System.Drawing.Color.Black;
            bRaliserAnn_1C.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRaliserAnn_1C.ForeColor = System.Drawing.SystemColors.ControlText;
            bRaliserAnn_1C.FormatChamp = ColumnCasing.Monetaire;
            bRaliserAnn_1C.IconPackImg = null;
            bRaliserAnn_1C.InfoToolTip = "La totalisation des réalisations se fait sur le mois entier et non sur la sélection ci-dessus";
            bRaliserAnn_1C.Lieur = 1;
            bRaliserAnn_1C.ListView = listeObjectif1;
            bRaliserAnn_1C.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bRaliserAnn_1C.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bRaliserAnn_1C.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bRaliserAnn_1C.Text = "Réalisé N-1";
            bRaliserAnn_1C.TitreSuperieur = "Cumulé";
            bRaliserAnn_1C.Width = 80;
            // 
            // bVariationAnn_1C
            // 
            bVariationAnn_1C.AutoTrie = false;
            bVariationAnn_1C.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bVariationAnn_1C.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAnn_1C.ColForeColor = System.Drawing.Color.Black;
            bVariationAnn_1C.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAnn_1C.ForeColor = System.Drawing.SystemColors.ControlText;
            bVariationAnn_1C.FormatChamp = ColumnCasing.Pourcentage;
            bVariationAnn_1C.IconPackImg = null;
            bVariationAnn_1C.Lieur = 1;
            bVariationAnn_1C.ListView = listeObjectif1;
            bVariationAnn_1C.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bVariationAnn_1C.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bVariationAnn_1C.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAnn_1C.Text = "Variation N-1";
            bVariationAnn_1C.TitreSuperieur = "Cumulé";
            bVariationAnn_1C.Width = 80;
            // 
            // bVariationAAnn_1C
            // 
            bVariationAAnn_1C.AutoTrie = false;
            bVariationAAnn_1C.ColAlign = System.Drawing.ContentAlignment.MiddleRight;
            bVariationAAnn_1C.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAAnn_1C.ColForeColor = System.Drawing.Color.Black;
            bVariationAAnn_1C.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAAnn_1C.ForeColor = System.Drawing.SystemColors.ControlText;
            bVariationAAnn_1C.FormatChamp = ColumnCasing.Pourcentage;
            bVariationAAnn_1C.IconPackImg = null;
            bVariationAAnn_1C.Lieur = 1;
            bVariationAAnn_1C.ListView = listeObjectif1;
            bVariationAAnn_1C.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            bVariationAAnn_1C.SAlign = System.Drawing.ContentAlignment.MiddleCenter;
            bVariationAAnn_1C.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bVariationAAnn_1C.Text = "Variation N/N-1";
            bVariationAAnn_1C.TitreSuperieur = "Cumulé";
            bVariationAAnn_1C.Width = 90;
            // 
            // bStyle1
            // 
            bStyle1.BackColor = System.Drawing.Color.White;
            bStyle1.Bordure = System.Windows.Forms.AnchorStyles.Right;
            bStyle1.CadreColor = System.Drawing.Color.DimGray;
            bStyle1.EcritureStyleDefaut = false;
            bStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bStyle1.ForeColor = System.Drawing.Color.RoyalBlue;
            bStyle1.IconPackImg = null;
            bStyle1.IconSize = 32;
            bStyle1.SelectBackColor = System.Drawing.SystemColors.Highlight;
            bStyle1.SelectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bStyle1.SelectForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // bStyle2
            // 
            bStyle2.BackColor = System.Drawing.Color.White;
            bStyle2.CadreColor = System.Drawing.Color.Black;
            bStyle2.EcritureStyleDefaut = false;
            bStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bStyle2.ForeColor = System.Drawing.Color.RoyalBlue;
            bStyle2.IconPackImg = null;
            bStyle2.IconSize = 32;
            bStyle2.SelectBackColor = System.Drawing.SystemColors.Highlight;
            bStyle2.SelectFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            bStyle2.SelectForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // vTabGrapheMois
            // 
            vTabGrapheMois.Controls.Add(statistiqueMois);
            vTabGrapheMois.Location = new System.Drawing.Point(4, 22);
            vTabGrapheMois.Name = "vTabGrapheMois";
            vTabGrapheMois.Size = new System.Drawing.Size(789, 141);
            vTabGrapheMois.TabIndex = 1;
            vTabGrapheMois.Text = "Graphique des objectifs";
            vToolTip.SetToolTip(vTabGrapheMois, "");
            // 
            // statistiqueMois
            // 
            statistiqueMois.Animate = false;
            statistiqueMois.BackColor = System.Drawing.SystemColors.Control;
            statistiqueMois.BrowseText = "browseStat1";
            statistiqueMois.Dock = System.Windows.Forms.DockStyle.Fill;
            statistiqueMois.Location = new System.Drawing.Point(0, 0);
            statistiqueMois.Name = "statistiqueMois";
            statistiqueMois.Size = new System.Drawing.Size(789, 141);
            statistiqueMois.TabIndex = 0;
            vToolTip.SetToolTip(statistiqueMois, "");
            // 
            // vTabGrapheAnnee
            // 
            vTabGrapheAnnee.Controls.Add(statistiqueAnnee);
            vTabGrapheAnnee.Location = new System.Drawing.Point(4, 22);
            vTabGrapheAnnee.Name = "vTabGrapheAnnee";
            vTabGrapheAnnee.Size = new System.Drawing.Size(789, 141);
            vTabGrapheAnnee.TabIndex = 2;
            vTabGrapheAnnee.Text = "Graphique des objectifs sur l'année";
            vToolTip.SetToolTip(vTabGrapheAnnee, "");
            // 
            // statistiqueAnnee
            // 
            statistiqueAnnee.Animate = false;
            statistiqueAnnee.BackColor = System.Drawing.SystemColors.Control;
            statistiqueAnnee.BrowseText = "browseStat1";
            statistiqueAnnee.Dock = System.Windows.Forms.DockStyle.Fill;
            statistiqueAnnee.Location = new System.Drawing.Point(0, 0);
            statistiqueAnnee.Name = "statistiqueAnnee";
            statistiqueAnnee.Size = new System.Drawing.Size(789, 141);
            statistiqueAnnee.TabIndex = 1;
            vToolTip.SetToolTip(statistiqueAnnee, "");
            // 
            // vTagLabel
            // 
            vTagLabel.AutoSize = true;
            vTagLabel.BackColor = System.Drawing.SystemColors.Control;
            vTagLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            vTagLabel.Location = new System.Drawing.Point(11, 15);
            vTagLabel.Name = "vTagLabel";
            vTagLabel.Size = new System.Drawing.Size(53, 13);
            vTagLabel.TabIndex = 9;
            vTagLabel.Text = "Magasin :";
            vToolTip.SetToolTip(vTagLabel, "");
            // 
            // avVendeur
            // 
            avVendeur.BackColor = System.Drawing.SystemColors.Control;
            avVendeur.HideCheckBox = true;
            avVendeur.Intitule = "&Vendeur";
            avVendeur.Location = new System.Drawing.Point(70, 11);
            avVendeur.LongueurIntitule = 0;
            avVendeur.MinimumSize = new System.Drawing.Size(174, 0);
            avVendeur.Name = "avVendeur";
            avVendeur.Size = new System.Drawing.Size(240, 21);
            avVendeur.TabIndex = 10;
            vToolTip.SetToolTip(avVendeur, "Sélectionner le vendeur");
            avVendeur.DataChanged += new System.EventHandler(avMagasin_DataChanged);
            // 
            // vCheckTout
            // 
            vCheckTout.BackColor = System.Drawing.SystemColors.Control;
            vCheckTout.ImageFromIconPack = null;
            vCheckTout.Location = new System.Drawing.Point(316, 14);
            vCheckTout.Name = "vCheckTout";
            vCheckTout.Size = new System.Drawing.Size(100, 17);
            vCheckTout.TabIndex = 11;
            vCheckTout.Text = "Tous";
            vToolTip.SetToolTip(vCheckTout, "La somme de tous les éléments");
            vCheckTout.UseVisualStyleBackColor = true;
            vCheckTout.CheckedChanged += new System.EventHandler(vCheckTout_CheckedChanged);
            // 
            // SaisieObjectifs
            // 
            AcceptButton = vOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = vFermer;
            ClientSize = new System.Drawing.Size(819, 453);
            Controls.Add(vCheckTout);
            Controls.Add(avVendeur);
            Controls.Add(avMagasin);
            Controls.Add(vTagLabel);
            Controls.Add(vPanel1);
            Controls.Add(vSeparator2);
            Controls.Add(vOk);
            Controls.Add(vFermer);
            Controls.Add(vSplitContainer1);
            MinimumSize = new System.Drawing.Size(835, 383);
            Name = "SaisieObjectifs";
            Text = "Saisie des objectifs magasins";
            vToolTip.SetToolTip(this, "");
            ApresLectureXml += new System.EventHandler(SaisieObjectifs_ApresLectureXml);
            AvantSauvegardXml += new System.EventHandler(SaisieObjectifs_AvantSauvegardXml);
            Load += new System.EventHandler(SaisieObjectifs_Load);
            vPanel1.ResumeLayout(false);
            vAideSaisie.vPanelContainer.ResumeLayout(false);
            vAideSaisie.ResumeLayout(false);
            vAideSaisie.PerformLayout();
            vTabControl1.ResumeLayout(false);
            vTabReport.ResumeLayout(false);
            vGroupBoxNmoins1.ResumeLayout(false);
            vGroupBoxNmoins1.PerformLayout();
            vGroupBox1.ResumeLayout(false);
            vGroupBox1.PerformLayout();
            vTabSJour.ResumeLayout(false);
            vGroupBox2.ResumeLayout(false);
            vTabMagasin.ResumeLayout(false);
            vTabVendeur.ResumeLayout(false);
            vTabDispatchMags.ResumeLayout(false);
            vTabDispatchMags.PerformLayout();
            vEnJour.ResumeLayout(false);
            vGroupBox3.ResumeLayout(false);
            vGroupBox3.PerformLayout();
            vSplitContainer1.Panel1.ResumeLayout(false);
            vSplitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(vSplitContainer1)).EndInit();
            vSplitContainer1.ResumeLayout(false);
            vTabControlObjectif.ResumeLayout(false);
            vTabObjectif.ResumeLayout(false);
            vTabGrapheMois.ResumeLayout(false);
            vTabGrapheAnnee.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
