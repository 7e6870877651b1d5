/*
 * Lets a user type or scan a code into ControlCode and resolves it to a single search result.
 * Return is turned into Tab, and the PressTabKey handler builds a query prefixed by the search
 * type and passes it to QueVeuxTuTA.Rechercher, with _Traitment_TraitmentComplete_Add as the
 * callback. One result raises EvRechercheTerminee at once. Several results open Ambiguite, whose
 * BrowseInfo list formats one row per RetourRecherche according to its TypeInformation, and whose
 * EventSelect leads to the same event. No result shows an error and sets _Erreur, so Validating
 * keeps the focus in the field.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DesignProgress;
using logger;
using Listes;
using LienSGBDM.API;
using LienSGBDM.UIs;
using LoadResources;
using RepCommon;
using TemplateObjet.API;
using TemplateObjet.ParamsControl;
using VegaControl;
using norteRo;

#endregion

namespace LectureCodeBarres
{
    /// <summary>
    /// Modal choice window listing the candidate results of an ambiguous search; it reports at most
    /// one chosen item through EventSelect and then closes.
    /// </summary>
    public class Ambiguite : AvForm.VForm
    {
        /// <summary>
        /// The same list the constructor hands to bList for display.
        /// </summary>
        List<RetourRecherche> _Informations;

        private System.ComponentModel.IContainer components;
        private BrowseInfo bList;
        private Listes.BColumnHeader bType;
        private Listes.BColumnHeader bInfo;
        private VegaControl.Templates.VButtonTemplate vAnnuler;
        private VegaControl.Templates.VButtonTemplate vSelect;
        private VegaControl.VLabel label1;

        /// <summary>
        /// Raised only when the list has a valid selection, carrying the chosen RetourRecherche;
        /// ControlCode subscribes to it before showing the window.
        /// </summary>
        public event EventHandler<EventArgsSelect> EventSelect;

        public Ambiguite(List<RetourRecherche> Informations)
           
        {
            // Must run first, because bType and bList are created here and the next lines
            // configure them.
            InitializeComponent();
            _Informations = Informations;

            // Column 0 receives an object array holding the TypeInformation value, so it is
            // rendered through the enum formatting procedure.
            bType.procStyle = ProcedureFormatage.PEnum;
            // Assigning the list makes BrowseInfo build its rows, calling
            // BrowseInfo_AppelLigneParLigne once per item.
            bList.Liste = Informations;
        }

        private void vAnnuler_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shared by the Select button and the list's double-click, so both paths go through the
        /// SelectValide check.
        /// </summary>
        private void vSelect_Click(object sender, EventArgs e)
        {
            if (bList.SelectValide())
            {
                // The selected row's reference object is the RetourRecherche that BrowseInfo
                // stored alongside the visible cells.
                var retour = (RetourRecherche)bList.ChampDeReference;
                if (EventSelect != null)
                {
                    EventSelect(this, new EventArgsSelect(retour));
                }
            }
            // Closes whether or not an item was chosen, so a click with no valid selection behaves
            // like Cancel.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: Enter triggers vSelect through AcceptButton, Escape triggers vAnnuler
        /// through CancelButton, and the list and label are anchored on all sides so they grow with
        /// the window.
        /// </summary>
        private void InitializeComponent()
        {
            this.vAnnuler = new VegaControl.Templates.VButtonTemplate();
            this.vSelect = new VegaControl.Templates.VButtonTemplate();
            this.bList = new BrowseInfo();
            this.bType = new Listes.BColumnHeader();
            this.bInfo = new Listes.BColumnHeader();
            this.label1 = new VegaControl.VLabel();
            this.SuspendLayout();
            // 
            // vAnnuler
            // 
            this.vAnnuler.ButtonTemplate = VegaControl.Templates.VButtonTemplateType.Annuler;
            this.vAnnuler.Location = new System.Drawing.Point(597, 328);
            this.vAnnuler.Name = "vAnnuler";
            this.vAnnuler.TabIndex = 2;
            this.vToolTip.SetToolTip(this.vAnnuler, "Annule la modification des données et revient aux valeurs précédentes");
            this.vAnnuler.UseVisualStyleBackColor = true;
            this.vAnnuler.Click += new System.EventHandler(this.vAnnuler_Click);
            // 
            // vSelect
            // 
            this.vSelect.ButtonTemplate = VegaControl.Templates.VButtonTemplateType.Selectionner;
            this.vSelect.Location = new System.Drawing.Point(500, 328);
            this.vSelect.Name = "vSelect";
            this.vSelect.TabIndex = 1;
            this.vToolTip.SetToolTip(this.vSelect, "Sélectionne l'élément");
            this.vSelect.UseVisualStyleBackColor = true;
            this.vSelect.Click += new System.EventHandler(this.vSelect_Click);
            // 
            // bList
            // 
            this.bList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bList.BackColor_ligne1 = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(232)))), ((int)(((byte)(255)))));
            this.bList.BackColor_ligne2 = System.Drawing.SystemColors.Window;
            this.bList.BClone = null;
            this.bList.BCreer = null;
            this.bList.BModifier = null;
            this.bList.BSelect = null;
            this.bList.BSupprimer = null;
            this.bList.ColorDisable = System.Drawing.SystemColors.GrayText;
            this.bList.ColorFondTotal = System.Drawing.SystemColors.Window;
            this.bList.ColorGrille = System.Drawing.Color.LightGray;
            this.bList.ColorPreSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(242)))), ((int)(((byte)(250)))));
            this.bList.ColorSelectContour = System.Drawing.SystemColors.Highlight;
            this.bList.ColorSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(219)))), ((int)(((byte)(248)))));
            this.bList.ColorTotal = System.Drawing.SystemColors.WindowText;
            this.bList.Columns.AddRange(new Listes.BColumnHeader[] {
            this.bType,
            this.bInfo});
            this.bList.FenetrePop = false;
            this.bList.ForeColor_ligne1 = System.Drawing.SystemColors.WindowText;
            this.bList.ForeColor_ligne2 = System.Drawing.SystemColors.WindowText;
            this.bList.Location = new System.Drawing.Point(12, 12);
            this.bList.Metro = false;
            this.bList.Name = "bList";
            this.bList.SelectNiveauTree = 0;
            this.bList.Size = new System.Drawing.Size(660, 310);
            this.bList.TabIndex = 0;
            this.bList.TailleHeader = 20;
            this.bList.Tailleligne = 18;
            this.bList.TailleSupHeader = 20;
            this.bList.Text = "bListView1";
            this.vToolTip.SetToolTip(this.bList, "");
            this.bList.TreeColumn = null;
            this.bList.TypeFormSaisie = "";
            this.bList.DoubleClick += new System.EventHandler(this.vSelect_Click);
            // 
            // bType
            // 
            this.bType.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bType.ColForeColor = System.Drawing.Color.Black;
            this.bType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bType.FormatChamp = RepCommon.ColumnCasing.Procedure;
            this.bType.IconPackImg = null;
            this.bType.InfoToolTip = "Type des éléments";
            this.bType.ListView = this.bList;
            this.bType.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bType.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bType.Text = "Type";
            this.bType.Width = 64;
            // 
            // bInfo
            // 
            this.bInfo.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bInfo.ColForeColor = System.Drawing.Color.Black;
            this.bInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bInfo.FormatChamp = RepCommon.ColumnCasing.Normal;
            this.bInfo.IconPackImg = null;
            this.bInfo.ImageIndex = 0;
            this.bInfo.InfoToolTip = "Informations sur les éléments";
            this.bInfo.ListView = this.bList;
            this.bInfo.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.bInfo.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bInfo.Text = "Informations";
            this.bInfo.Width = 570;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoEllipsis = true;
            this.label1.Location = new System.Drawing.Point(12, 329);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(482, 22);
            this.label1.TabIndex = 5;
            this.label1.Text = "*Les lignes en rouge correspondent aux cartes non gérées sur le magasin de vente";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.vToolTip.SetToolTip(this.label1, "");
            // 
            // Ambiguite
            // 
            this.AcceptButton = this.vSelect;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.vAnnuler;
            this.ClientSize = new System.Drawing.Size(684, 361);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.vSelect);
            this.Controls.Add(this.vAnnuler);
            this.Controls.Add(this.bList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(700, 400);
            this.Name = "Ambiguite";
            this.Text = "Le résultat de la recherche est ambigu. Que cherchez-vous?";
            this.vToolTip.SetToolTip(this, "");
            this.ResumeLayout(false);

        }
    }

    /// <summary>
    /// List control specialised for RetourRecherche; it fills two visible cells per row (type and a
    /// text summary) and keeps the source object in an extra slot.
    /// </summary>
    public class BrowseInfo : BrowseMem<RetourRecherche>
    {
       public BrowseInfo()
        {
            // Every row passes through this handler when the list is populated.
            AppelLigneParLigne += BrowseInfo_AppelLigneParLigne;

            // Extra red style added to StyleCase without default writing; the explanatory label
            // under the list says red lines are cards not managed by the sales store.
            BStyle VAStyle = new BStyle
            {
                EcritureStyleDefaut = false,
                ForeColor = System.Drawing.Color.Red,
            };

            StyleCase.Add(VAStyle);
        }

        void BrowseInfo_AppelLigneParLigne(List<RetourRecherche> Liste, RetourRecherche DonneeDansListe, BListViewItem Ligne)
        {
            var _Type = DonneeDansListe.TypeInformation;

            // The slot just past the last visible column holds the whole record, so the selected
            // row can be turned back into its RetourRecherche.
            Ligne.data[Columns.Count].donnee = DonneeDansListe;
            Ligne.data[0].donnee = new object[] { _Type };

            // Each case casts the item to the concrete result class matching its TypeInformation
            // and writes only cell 1; a type with no case leaves cell 1 unset.
            switch (_Type)
            {
                case TypeInformation.Vente :
                    var retourVente = (RetourVente)DonneeDansListe;

                    string ligneVente = "";

                    // Produces "[ticket] date store caisse N", where {1:d} is the short date and
                    // the store text combines code, name, city and company.
                    ligneVente += string.Format("[{0}] {1:d} {2} caisse {3}",
                        ProcedureFormatage.PFormatNF525DocumentTicket(null, null, new object[] { retourVente.No_LigVte }),
                        retourVente.DateVte,
                        ProcedureFormatage.PMagasin(Parametre.CurrentUser.Params, null, new object[] { retourVente.Code_Magasin, retourVente.NomMagasin, retourVente.Ville, retourVente.NomSociete }),
                        retourVente.Caisse);

                    Ligne.data[1].donnee = ligneVente;

                    break;

                case TypeInformation.Client :
                    var retourClient = (RetourClient)DonneeDansListe;
                    // Three layouts. With No_Carte 0, the client is shown without a card. With a
                    // card but no member (null or 0), only the formatted barcode is shown.
                    // Otherwise, both the client and the card are shown.
                    if (retourClient.No_Carte == 0)
                    {
                        // Argument order differs from display order: {0} name, {1} city, {2}
                        // postal code, {3} address, {4} email. For example, name N, postal 75001,
                        // address A, city C and no email give "N-75001- (A 75001 C) ".
                        Ligne.data[1].donnee = string.Format("{0}-{2}-{4} ({3} {2} {1}) ",
                            FormatString.SansChaineVide(retourClient.RaisonSociale != "" ? string.Format("{0} ", retourClient.RaisonSociale) : "", ProcedureFormatage.PMembre(Parametre.CurrentUser.Params, null, new string[] { retourClient.Nom, retourClient.Premon })),
                            retourClient.Ville,
                            retourClient.Code_Postal,
                            FormatString.SansChaineVide(retourClient.Adresse1, retourClient.Adresse2, retourClient.Adresse3),
                            retourClient.Email != "" ? string.Format("[{0}]", retourClient.Email) : "");
                    }
                    else if ((retourClient.No_Membre == null || retourClient.No_Membre == 0))
                    {
                        Ligne.data[1].donnee = string.Format("Carte : {0}",
                        FormatString.FormatageCodeBarre(retourClient.Code));
                    }
                    else
                    {
                        // Here {2} is the card barcode and the later indexes shift by one, so the
                        // result reads "name-postal-email (address postal city) Carte :
                        // [barcode]".
                        Ligne.data[1].donnee = string.Format("{0}-{3}-{5} ({4} {3} {1}) Carte : [{2}]",
                            FormatString.SansChaineVide(retourClient.RaisonSociale != "" ? string.Format("{0} ", retourClient.RaisonSociale) : "", ProcedureFormatage.PMembre(Parametre.CurrentUser.Params, null, new string[] { retourClient.Nom, retourClient.Premon })),
                            retourClient.Ville,
                            FormatString.FormatageCodeBarre(retourClient.Code),
                            retourClient.Code_Postal,
                            FormatString.SansChaineVide(retourClient.Adresse1, retourClient.Adresse2, retourClient.Adresse3),
                            retourClient.Email != "" ? string.Format("[{0}]", retourClient.Email) : "");
                    }

                    // Clients that do not belong to the store get appearance 2 instead of 0 on the
                    // info cell.
                    Ligne.data[1].Apparence = retourClient.IsMagasin ? 0 : 2;

                    break;

                case TypeInformation.Article :
                    var retourArticle = (RetourArticle)DonneeDansListe;

                    string ligneValeur = "";

                    // The summary starts with the model code, and each optional part is appended
                    // only when its text is non-empty. For example, model M1, reference R and
                    // label L give "M1 [R] (L)", subject to what FormatString.Style does.
                    ligneValeur = FormatString.Style(retourArticle.Code_Modele);

                    if (retourArticle.CodeRef != "")
                        ligneValeur += string.Format(" [{0}]", FormatString.Style(retourArticle.CodeRef));

                    if (retourArticle.LibelleModele != "")
                        ligneValeur += string.Format(" ({0})", FormatString.Style(retourArticle.LibelleModele));

                    // A level is shown only if the user's settings enable it (UNiveauN not -1).
                    // With UNiveau1 at -1, Niveau1 is left out even when it is filled.
                    if (Parametre.CurrentUser.Params.LocalComportement.UNiveau1 != -1 && retourArticle.Niveau1 != "")
                        ligneValeur += string.Format(" {0}", FormatString.Style(retourArticle.Niveau1));

                    if (Parametre.CurrentUser.Params.LocalComportement.UNiveau2 != -1 && retourArticle.Niveau2 != "")
                        ligneValeur += string.Format(" {0}", FormatString.Style(retourArticle.Niveau2));

                    if (Parametre.CurrentUser.Params.LocalComportement.UNiveau3 != -1 && retourArticle.Niveau3 != "")
                        ligneValeur += string.Format(" {0}", FormatString.Style(retourArticle.Niveau3));

                    if (Parametre.CurrentUser.Params.LocalComportement.UNiveau4 != -1 && retourArticle.Niveau4 != "")
                    ligneValeur += string.Format(" {0}", FormatString.Style(retourArticle.Niveau4));

                    if (retourArticle.LibelleCrit != "")
                        ligneValeur += string.Format(" ({0})", FormatString.Style(retourArticle.LibelleCrit));

                    // The size is upper-cased directly instead of going through
                    // FormatString.Style.
                    if (retourArticle.LibelleTaille != "")
                        ligneValeur += string.Format(" [{0}]", retourArticle.LibelleTaille.ToUpper());

                    if (retourArticle.Marque != "")
                        ligneValeur += string.Format(" {0}", FormatString.Style(retourArticle.Marque));

                    Ligne.data[1].donnee = ligneValeur;

                    break;

                case TypeInformation.Reglement :
                    var retourReglement = (RetourReglement)DonneeDansListe;

                    Ligne.data[1].donnee = FormatString.Style(retourReglement.Libelle);

                    break;

                case TypeInformation.SousFamille :
                    var retourSousFamille = (RetourSousFamille)DonneeDansListe;

                    Ligne.data[1].donnee = ProcedureFormatage.PSousFamille(Parametre.CurrentUser.Params, null, new object[] { retourSousFamille.Code_RFS, retourSousFamille.Libelle });
                    break;

                case TypeInformation.Vendeur :
                    var retourVendeur = (RetourVendeur)DonneeDansListe;

                    Ligne.data[1].donnee = ProcedureFormatage.NomVendeur(Parametre.CurrentUser.Params, null, new string[] { Convert.ToString(retourVendeur.Code_Vendeur), retourVendeur.Nom, retourVendeur.Premon });

                    break;

                case TypeInformation.Bon :
                    var retourBon = (RetourBon)DonneeDansListe;

                    // Works on a clone of the current culture's format, so changing the symbol,
                    // separator and decimals does not touch the shared CurrentInfo object.
                    var format = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
                    format.CurrencySymbol = retourBon.Symbole.Trim();
                    // No thousands separator, and TailleDecimal digits. For example, with 2
                    // digits, 1234.5 prints as 1234,50 in a comma-decimal culture, followed or
                    // preceded by the bon's symbol.
                    format.CurrencyGroupSeparator = "";
                    format.CurrencyDecimalDigits = Parametre.CurrentUser.Params.LocalComportement.TailleDecimal;
                    // {0} is the description of the bon type, {1:c} the amount in the custom
                    // currency format, and {2:D} the long date of validity.
                    Ligne.data[1].donnee = string.Format(format, "{0} d'un montant de {1:c} valable jusqu'au {2:D}", TemplateObjet.EnumDescription.ReturnDescription(retourBon.Type_Bon), retourBon.Montant, retourBon.Date_Validite);

                    break;

                case TypeInformation.CarteInterne :
                    var retourCarteInterne = (RetourCarteInterne)DonneeDansListe;

                    // Same currency set-up as the Bon case, reusing the format variable declared
                    // there, with the card's own currency symbol.
                    format = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
                    format.CurrencySymbol = retourCarteInterne.SymboleMonataire.Trim();
                    format.CurrencyGroupSeparator = "";
                    format.CurrencyDecimalDigits = Parametre.CurrentUser.Params.LocalComportement.TailleDecimal;
                    Ligne.data[1].donnee = string.Format(format, "Carte pré-payée d'une valeur de {0:c} valable jusqu'au {1:D}", retourCarteInterne.Valeur, retourCarteInterne.Date_Validite);

                    break;
            }
        }
    }
}

namespace LectureCodeBarres
{
    /// <summary>
    /// Control de lecture de code barres permettant aussi la recherche par nom
    /// </summary>
    public class ControlCode : SchemaTextBox
    {
        #region Evénements

        /// <summary>
        /// Evénement de fin de recherche
        /// </summary>
        [Description("Se produit à la fin de la recherche"),
        Category("Polaris Event"),Browsable(true)]
        public event EventHandler<EventArgsSelect> EvRechercheTerminee;

        #endregion

        #region Private Variable

        /// <summary>
        /// Type de recherche
        /// </summary>
        private TypeRecherche _TypeRecherche;

        /// <summary>
        /// Si la recherche dans la base est éronnée
        /// </summary>
        bool _Erreur;

        /// <summary>
        /// Mettre à false lorsque l'on souhaite l'initialisation du champs à blanc à la sortie du contrôle. Par défaut le code est conservé.
        /// </summary>
        private bool _KeepDisplay = true;
        #endregion

        #region Public Variable

        /// <summary>
        /// Mettre à false lorsque l'on souhaite l'initialisation du champs à blanc à la sortie du contrôle. Par défaut le code est conservé.
        /// </summary>
        [Description("Conserve le code barres à l'affichage dans le contrôle après validation"),
        Category("Comportement"),Browsable(true)]
        public bool KeepDisplay
        {
            // Read by ControlCode_Validating: when false, a successful exit clears the text.
            get { return _KeepDisplay; }
            set { _KeepDisplay = value; }
        }

        /// <summary>
        /// Comment l'écran qui porte le champ montre les résultats multiples d'une recherche : une fenêtre (Ambiguite) pour FENETRE
        /// </summary>
        [Browsable(false)]
        public Func<DrawingBrush.RechercheStyle> StyleRecherche = () => RepGestionBase.Style.FENETRE;

        #endregion

        #region Private Variable

        /// <summary>
        /// Created in InitializeComponent, which the constructor runs, so the TypeRecherche setter
        /// can rely on it.
        /// </summary>
        VTooltip vTooltip1;

        #endregion
        #region Public Variable

        /// <summary>
        /// Type de recherche
        /// </summary>
        [Description("Type de recherche"), 
        Category("Type de recherche"), Browsable(true), DefaultValue(TypeRecherche.Toute)]
        public TypeRecherche TypeRecherche
        {
            get { return _TypeRecherche; }
            set
            {
                // Besides storing the value used by RechercheParCode, the setter replaces the
                // control's tooltip with a translated hint for that search type; any unlisted type
                // gets the generic hint.
                _TypeRecherche = value;
                switch(_TypeRecherche)
                {
                    case TypeRecherche.Article :
                        vTooltip1.SetToolTip(this,"Taper dans ce champ le code barres ou le code modèle recherché".Translate());
                        break;
                    case TypeRecherche.Client :
                        vTooltip1.SetToolTip(this,"Taper dans ce champ le code barres ou le nom du client recherché".Translate());
                        break;
                    case TypeRecherche.Bon :
                        vTooltip1.SetToolTip(this,"Taper dans ce champ le code barres du bon recherché".Translate());
                        break;
                    default:
                        vTooltip1.SetToolTip(this,"Taper dans ce champ le code barres ou ce que vous recherchez".Translate());
                        break;
                }
            }
        }

        #endregion

        #region Constructeur Destructeur

        /// <summary>
        /// Constructeur
        /// </summary>
        public ControlCode()
        {
            InitializeComponent();
        }

        #endregion

        void InitializeComponent()
        {
            this.vTooltip1 = new VegaControl.VTooltip();
            this.SuspendLayout();
            // 
            // vTooltip1
            // 
            this.vTooltip1.AutoPopDelay = 5000;
            this.vTooltip1.ToolTipTitle = "";
            this.Champs = "code";
            this.TextInterieur = "Rechercher par codes...";
            this.vTooltip1.SetToolTip(this, "");
            this.Validating += new System.ComponentModel.CancelEventHandler(this.ControlCode_Validating);
            this.PressTabKey += new System.EventHandler<VegaControl.VTextBox.EventArgTab>(this.ControlCode_PressTabKey);
            this.ResumeLayout(false);

        }
        private void _Traitment_TraitmentComplete_Add(Traitment Source, Exception Error, ref bool ExceptionHandled)
        {
            if (Error == null)
            {
                // The result list and the original search text come back on the processing
                // context.
                var temp = (QueVeuxTuTA)Source.ContextReturnData;
                if (temp.Informations.Count > 1)
                {
                    // Several matches: the choice window's EventSelect ends up raising
                    // EvRechercheTerminee, the same as a single match.
                    Ambiguite wAmbiguite = new Ambiguite(temp.Informations);
                    wAmbiguite.EventSelect += new EventHandler<EventArgsSelect>(ambiguite_EventSelect);
                    // The progress window is closed and focus returned to the field before the
                    // choice window is shown.
                    Source.CloseProgressWindow();
                    temp._Control.Focus();
                    // With any style other than FENETRE, the window is built and subscribed but
                    // not shown here.
                    if (StyleRecherche() != RepGestionBase.Style.FENETRE)
                        return;
                    wAmbiguite.ShowOwned(FindForm());
                }
                else if (temp.Informations.Count == 1)
                {
                    ((AvForm.VForm)FindForm()).ProcessTabKey();
                    if (EvRechercheTerminee != null) EvRechercheTerminee(this, new EventArgsSelect(temp.Informations[0]));
                }
                else
                {
                    // Keeps only the text after the last '*', so a query like "A*123" puts back
                    // "123", and a query without '*' is restored whole.
                    string[] res = (temp.CEstMoiQueTuRecherche).Split(new[] { '*' });
                    Text = res[res.Length - 1];
                    // The EAN check applies only when the setting is on and the text is numeric.
                    // Otherwise the generic not-found message is shown.
                    if (Parametre.CurrentUser.Params.LocalComportement.ParamCodeBarres.VerifeCle && FormatString.IsNumeric(Text))
                    {
                        if (!Ean13.VerificationKey(Text))
                        {
                            // The expected key is computed from every character but the last,
                            // which is the check digit. For a 13-digit code, the first 12 digits
                            // give the key quoted in the message.
                            new AvForm.VCtrlHotSpot(this, new logger.UEG_Error(150994960, new object[] { Ean13.CalCulKey(Text.Substring(0, Text.Length - 1)).ToString() }));
                        }
                        else
                        {
                            new AvForm.VCtrlHotSpot(this, 150994959);
                        }
                    }
                    else
                    {
                        new AvForm.VCtrlHotSpot(this, 150994959);
                    }
                       
                   
                    // Marks the failure so the next Validating cancels leaving the field, while
                    // the text stays for correction.
                    _Erreur = true;
                    temp._Control.Focus();
                }
            }

        }


        /// <summary>
        /// Moves focus forward first, as the single-match path does, then forwards the item chosen
        /// in Ambiguite.
        /// </summary>
        void ambiguite_EventSelect(object sender, EventArgsSelect e)
        {
            ((AvForm.VForm)FindForm()).ProcessTabKey();
            if (EvRechercheTerminee != null) EvRechercheTerminee(this, new EventArgsSelect(e.Parametre));
        }

        void ControlCode_PressTabKey(object sender, VTextBox.EventArgTab e)
        {
            // Non-blank text cancels the normal tab move. Focus moves only later, from the search
            // callback, once a result is found.
            if (Text.Trim()!="")
            {
                e.Cancel = true;
                // Cleared before each search so an earlier failure cannot block the field once the
                // new search starts.
                _Erreur = false;
                RechercheParCode(Text.Trim());
            }
            else
            {
                _Erreur = false;
            }
        }

        /// <summary>
        /// Effectue une recherche par code
        /// </summary>
        /// <param name="Code"></param>
        public void RechercheParCode(string Code)
        {
            // Blank or whitespace-only codes start no search.
            string temp = Code.Trim();

            if (temp != "")
            {
                // Each typed search prefixes the code with the type's marker and the separator so
                // the search is limited to that kind. The default case sends the bare code to
                // search every kind.
                var queVeuxTu = new QueVeuxTuTA();

                switch (_TypeRecherche)
                {
                    case TypeRecherche.Article :
                        // On veut uniquement un modèle d'article
                        queVeuxTu.Rechercher(this, _Traitment_TraitmentComplete_Add,
                            queVeuxTu.ArticleModele + queVeuxTu.Separateur.ToString() + temp);
                        break;
                    case TypeRecherche.Client :
                        // On veut uniquement un client
                        queVeuxTu.Rechercher(this, _Traitment_TraitmentComplete_Add,
                            queVeuxTu.Client + queVeuxTu.Separateur.ToString() + temp);
                        break;
                    case TypeRecherche.Bon :
                        // On veut uniquement un bon
                        queVeuxTu.Rechercher(this, _Traitment_TraitmentComplete_Add,
                            queVeuxTu.Bon + queVeuxTu.Separateur.ToString() + temp);
                        break;
                    case TypeRecherche.MajMouvement :
                        // On veut uniquement un mouvement
                        queVeuxTu.Rechercher(this, _Traitment_TraitmentComplete_Add,
                            queVeuxTu.Mvt + queVeuxTu.Separateur.ToString() + temp);
                        break;
                    default :
                        // on veut toutes les données
                        queVeuxTu.Rechercher(this, _Traitment_TraitmentComplete_Add, temp);
                        break;
                }
            }
        }

        void ControlCode_Validating(object sender, CancelEventArgs e)
        {
            // Blocks leaving only when there is text and the last search failed. The flag is then
            // cleared either way, so a second attempt to leave succeeds.
            if (Text.Trim()!="" && _Erreur)
            {
                e.Cancel = true;
            }
            else
            {
                // Clears the field on a normal exit only when KeepDisplay is false.
                if (!_KeepDisplay) Text="";
            }
            _Erreur = false;

        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Return is turned into Tab, so Enter goes through PressTabKey and starts the search.
            // Returning true consumes the original key.
            if (keyData == Keys.Return)
            {
                ProcessDialogKey(Keys.Tab);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

    }
}
