/*
 * A WinForms control that lets the user either take all criteria through a checkbox or step
 * through a model's list of criteria one at a time, showing the current entry as text. SetModele
 * stores the model and shows its first entry. The previous and next buttons, the Home, End, PageUp
 * and PageDown keys and a search dialog all go through _DisplayCritere, which updates _Index and
 * CritModSelected and raises DataChanged. The checkbox state, together with HideCheckBox, decides
 * whether the text box and buttons are enabled. Changes to the checkbox width drive the layout of
 * the other child controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VegaControl;
using TemplateObjet.API;
using LoadResources;

namespace AvTextBox
{
    /// <summary>
    /// Description résumée de AvCritere.
    /// </summary>
    [System.Obsolete]
    public class AvCritere : VegaControl.VUserControl
    {
        #region Public member

        /// <overloads>
        /// CritModSelected
        /// Le criteria sélectionné
        /// </overloads>
        /// <summary>
        /// Le criteria sélectionné
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public norteRo.Metier.Mouvement.MetierModele.CritMod CritModSelected
        {
            get { return _CritModSelected; }
            set { _CritModSelected = value; }
        }
        #endregion
        #region Private member

        /// <summary>
        /// Position in the model's criteria list of the entry shown; set by _DisplayCritere and
        /// wrapped at both ends by the previous and next handlers.
        /// </summary>
        private int _Index;
        private norteRo.Metier.Mouvement.MetierModele.CritMod _CritModSelected;
        private norteRo.Metier.Mouvement.MetierModele _Modele;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Text put in the text box while all criteria are checked, and the checkbox caption once
        /// Intitule is set; an empty Intitule restores this translated default.
        /// </summary>
        private string _DefaultValue = LoadPack.Translate("To&us les critères");
        private VegaControl.VButton vButtonRech;
        private VegaControl.VTextBox vTextBoxCrit;
        private VegaControl.VButton vSuivant;
        private VegaControl.VButton vPrecedent;
        private VegaControl.VCheckBox vCheckBoxTousCriteres;
        /// <summary>
        /// When true the checkbox is hidden, the text box starts at the left edge and the text box
        /// and buttons stay enabled whatever the checked state.
        /// </summary>
        private bool _bHideCheckBox;
        #endregion

        #region Evenements

        /// <summary>
        /// Evénement produit lors de la modification des données du controle
        /// </summary>
        [Description("Evénement produit lors du changement de la sélection"), Category("Polaris Event"), Browsable(true)]
        public new event System.EventHandler DataChanged;
        #endregion

        #region Constructeur

        /// <overloads>
        /// Constructeur de la classe
        /// Class constructor
        /// </overloads>
        /// <summary>
        /// constructeur de la classe
        /// </summary>
        public AvCritere()
        {
            InitializeComponent();
        }
        #endregion
        #region Redimensionnement

        /// <summary>
        /// Calculer la taille des controls du composant en fonction de la taille du vCheckBoxTousCriteres
        /// </summary>
        /// <param name="larg">largeur du vCheckBoxTousCriteres</param>
        private void _ResizeFromCheckBox(int larg)
        {
            int gauche;
            // The buttons are placed right to left from the control's right edge. With the
            // designer sizes (width 273, next 21, previous 21, search 20 plus a 2 px gap), next
            // lands at 252, previous at 231, search at 209, and gauche ends at 208, the text box
            // width in the hidden case.
            if (_bHideCheckBox)
            {
                gauche = this.Width;
                gauche -= vSuivant.Width;
                vSuivant.Location = new Point(gauche, vSuivant.Location.Y);
                gauche -= vPrecedent.Width;
                vPrecedent.Location = new Point(gauche, vSuivant.Location.Y);
                gauche -= 2 + vButtonRech.Width;
                vButtonRech.Location = new Point(gauche, vSuivant.Location.Y);
                gauche--;
                vTextBoxCrit.Location = new Point(0, vTextBoxCrit.Location.Y);
                vTextBoxCrit.Width = gauche;
            }
            else
            {
                // Minimum width is 10 + checkbox width + the three buttons + 3 px. With larg 124
                // that is 10+124+21+20+21+3 = 199, so textWidth is 273-199 = 74. The text box then
                // gets 84 and spans 124 to 208, touching the search button.
                int totaleLarg = 10 + larg + vPrecedent.Width + vButtonRech.Width + vSuivant.Width + 2 + 1;//les 2pixels == entre rech et suivant
                int textWidth = this.Width - totaleLarg;
                this.MinimumSize = new Size(totaleLarg, this.MinimumSize.Height);

                vCheckBoxTousCriteres.Width = larg;

                gauche = this.Width;
                gauche -= vSuivant.Width;
                vSuivant.Location = new Point(gauche, vSuivant.Location.Y);
                gauche -= vPrecedent.Width;
                vPrecedent.Location = new Point(gauche, vSuivant.Location.Y);
                gauche -= 2 + vButtonRech.Width;
                vButtonRech.Location = new Point(gauche, vSuivant.Location.Y);
                gauche--;
                vTextBoxCrit.Location = new Point(larg, vTextBoxCrit.Location.Y);
                vTextBoxCrit.Width = (textWidth + 10);// 10pour compenser les marges interne du composant
            }
        }
        private void _UpdateUI()
        {
            try
            {
                // Layout is resumed in finally so that it is not left suspended if a property
                // setter throws.
                this.SuspendLayout();
                // The text box and buttons are enabled when the checkbox is hidden or unchecked.
                bool mode = _bHideCheckBox || (!vCheckBoxTousCriteres.Checked);
                vTextBoxCrit.Enabled = mode;
                vPrecedent.Enabled = mode;
                vButtonRech.Enabled = mode;
                vSuivant.Enabled = mode;
            }
            finally
            {
                this.ResumeLayout();
            }
        }
        /// <summary>
        /// If the model is null or empty, _DisplayCritere does nothing, so the text box and
        /// CritModSelected keep their previous values.
        /// </summary>
        public void SetModele(norteRo.Metier.Mouvement.MetierModele tmod)
        {
            this._Modele = tmod;

            _DisplayCritere(0);
        }
        #endregion
        #region Evenements

        /// <summary>
        /// When checked, the text box shows the default label. When unchecked, the first criterion
        /// is shown again (outside design mode) and the text is selected for the user. DataChanged
        /// fires here in both cases; on unchecking with a model, _DisplayCritere fires it as well,
        /// so listeners get two notifications.
        /// </summary>
        private void vCheckBoxTousCriteres_CheckedChanged(object sender, System.EventArgs e)
        {
            _UpdateUI();
            if (vCheckBoxTousCriteres.Checked)
            {
                vTextBoxCrit.Text = FormatString.FiltreEtCommercial(this._DefaultValue);
            }
            else
            {
                if (!Parametre.Params.DesignMode)
                    _DisplayCritere(0);
                vTextBoxCrit.Focus();
                vTextBoxCrit.SelectAll();
            }
            if (DataChanged != null)
                this.DataChanged(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Going back from index 0 wraps to the last entry. With an empty list, _Index becomes -1
        /// and nothing is displayed.
        /// </summary>
        private void vBPrecedent_Click(object sender, System.EventArgs e)
        {
            if (this._Modele == null)
                return;
            if (this._Index == 0)
                this._Index = this._Modele.GetCritMods().Count - 1;
            else
                this._Index--;
            _DisplayCritere(this._Index);
        }

        /// <summary>
        /// Going forward from the last entry wraps to 0: with 3 criteria, index 2 goes to 0.
        /// </summary>
        private void vSuivant_Click(object sender, System.EventArgs e)
        {
            if (this._Modele == null)
                return;
            if (this._Index == this._Modele.GetCritMods().Count - 1)
                this._Index = 0;
            else
                this._Index++;
            _DisplayCritere(this._Index);
        }
        #endregion

        #region Fonction
        /// <summary>
        /// Affiche le critères à l'écran
        /// </summary>
        /// <param name="index"></param>
        private void _DisplayCritere(int index)
        {
            // A null model or an index outside 0..Count-1 leaves the display, _Index and
            // CritModSelected untouched and raises no event.
            if (this._Modele != null && index < this._Modele.GetCritMods().Count && index >= 0)
            {
                norteRo.Metier.Mouvement.MetierModele.CritMod crit = _Modele.GetCritMods()[index];
                this._Index = index;
                vTextBoxCrit.Text = _FormatCritere(new string[] { crit.Niveau1, crit.Niveau2, crit.Niveau3, crit.Niveau4 });
                this._CritModSelected = crit;
                if (DataChanged != null)
                    this.DataChanged(this, System.EventArgs.Empty);
            }
        }
        /// <summary>
        /// Format de l'affichage des critères
        /// </summary>
        /// <param name="crits"></param>
        /// <returns></returns>
        private string _FormatCritere(string[] crits)
        {
            // Joins the non-blank levels, each passed through FormatString.Style, with " | " and
            // then cuts the trailing 3-character separator. Levels "A", "", "B", " " give Style(A)
            // | Style(B). All-blank levels give an empty string.
            string aff = "";
            foreach (string crit in crits)
                if (crit.Trim() != "")
                    aff += FormatString.Style(crit) + " | ";
            if (aff.Length > 0)
                return aff.Remove(aff.Length - 3);
            return "";
        }

        #endregion
        #region Fonction interne

        private void vButtonRech_Click(object sender, System.EventArgs e)
        {

            if (this._Modele == null)
                return;
            // The dialog is shown non-modally with this control as owner. On close, selCrit_Closed
            // displays the entry at its NoIndex, and an out-of-range index is ignored by
            // _DisplayCritere.
            SelectCritere selCrit = new SelectCritere(this._Modele);
            selCrit.Closed += new EventHandler(selCrit_Closed);
            selCrit.Show(this);
        }

        private void selCrit_Closed(object sender, EventArgs e)
        {
            this._DisplayCritere((sender as SelectCritere).NoIndex);
        }

        /// <summary>
        /// Setting LongueurIntitule also ends up here through SizeChanged, so the layout follows
        /// every checkbox width change.
        /// </summary>
        private void vCheckBoxTousCriteres_SizeChanged(object sender, System.EventArgs e)
        {
            _ResizeFromCheckBox(vCheckBoxTousCriteres.Width);
        }
        #endregion

        #region Process Command Key
        /// <summary>
        /// Navigation keys are handled only while the checkbox is unchecked. The test uses the
        /// checkbox state alone, not HideCheckBox. Returning true marks the key as consumed, and
        /// other keys go to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            //les touches de func ne marchent pas que dans un usercontrol il faut 
            //copier le code suivant
            if (!vCheckBoxTousCriteres.Checked)
            {
                switch (keyData)
                {
                    case Keys.Home:
                        _DisplayCritere(0);
                        return true;
                    case Keys.End:
                        if (this._Modele != null)
                            _DisplayCritere(this._Modele.GetCritMods().Count - 1);
                        return true;
                    case Keys.PageUp:
                        // PageUp moves forward and PageDown moves back, by reusing the button
                        // click handlers.
                        vSuivant.PerformClick();
                        return true;
                    case Keys.PageDown:
                        vPrecedent.PerformClick();
                        return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion
        #region Propriétés

        /// <summary>
        /// Retourne ou définit si tous les critères sont sélectionnés
        /// </summary>
        [Description("Retourne ou définit si tous les critères sont sélectionnés"), Category("Base"), Browsable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public bool Checked
        {
            get
            {
                return this.vCheckBoxTousCriteres.Checked;
            }
            // Setting the current value again calls the handler directly, so the enabled state,
            // the text and DataChanged are refreshed even though CheckedChanged does not fire.
            set
            {
                if (this.vCheckBoxTousCriteres.Checked != value)
                    this.vCheckBoxTousCriteres.Checked = value;
                else
                    this.vCheckBoxTousCriteres_CheckedChanged(this.vCheckBoxTousCriteres, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Retourne ou définit l'intitulé du checkbox
        /// </summary>
        [Description("Retourne ou définit l'intitulé du checkbox"), Category("Base"), Browsable(true)]
        public string Intitule
        {
            get
            {
                return this.vCheckBoxTousCriteres.Text;
            }
            // Updates the caption and, while checked, the text box, so both show the same label.
            set
            {
                if (value == "")
                {
                    this._DefaultValue = LoadPack.Translate("To&us les critères");
                }
                else
                {
                    this._DefaultValue = value;
                }
                this.vCheckBoxTousCriteres.Text = this._DefaultValue;
                if (this.vCheckBoxTousCriteres.Checked)
                {
                    this.vTextBoxCrit.Text = FormatString.FiltreEtCommercial(this._DefaultValue);
                }
            }
        }
        /// <summary>
        /// Retourne ou définit la longueur de l'intitulé du checkbox (en px)
        /// </summary>
        [Description("Retourne ou définit la longueur de l'intitulé du checkbox (en px)"), Category("Base"), Browsable(true)]
        public int LongueurIntitule
        {
            get
            {
                return vCheckBoxTousCriteres.Width;
            }
            set
            {
                vCheckBoxTousCriteres.Width = value;
            }
        }
        /// <summary>
        /// Retourne ou définie si on doit cacher la checkbox du control
        /// </summary>
        [Description("Retourne ou définit si le checkbox doit être caché"), Category("Base"), Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public bool HideCheckBox
        {
            get
            {
                return _bHideCheckBox;
            }
            set
            {
                // The layout runs before the enabled state is refreshed, so the text box is moved
                // to x=0 or back beside the checkbox to match the new mode.
                _bHideCheckBox = value;
                if (_bHideCheckBox)
                    vCheckBoxTousCriteres.Hide();
                else
                    vCheckBoxTousCriteres.Show();
                this._ResizeFromCheckBox(vCheckBoxTousCriteres.Width);
                this._UpdateUI();
            }
        }

        /// <summary>
        /// Returns the text box contents: the default label while checked, or the formatted current
        /// criterion.
        /// </summary>
        public string Libelle
        {
            get
            {
                return vTextBoxCrit.Text;
            }
        }
        #endregion
        #region Fonctions générées par le Concepteur Windows Form
        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container, then lets the base class release the
            // child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The child controls start disabled and the checkbox starts checked, matching the
        /// all-criteria state; these sizes are the ones used in the layout trace above.
        /// </summary>
        private void InitializeComponent()
        {
            this.vButtonRech = new VegaControl.VButton();
            this.vTextBoxCrit = new VegaControl.VTextBox();
            this.vSuivant = new VegaControl.VButton();
            this.vPrecedent = new VegaControl.VButton();
            this.vCheckBoxTousCriteres = new VegaControl.VCheckBox();
            this.SuspendLayout();
            // 
            // vButtonRech
            // 
            this.vButtonRech.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.vButtonRech.BackColor = System.Drawing.SystemColors.Control;
            this.vButtonRech.Enabled = false;
            this.vButtonRech.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.vButtonRech.ForeColor = System.Drawing.SystemColors.ControlText;
            this.vButtonRech.IconSize = 32;
            this.vButtonRech.ImageFromIconPack = null;
            this.vButtonRech.Location = new System.Drawing.Point(209, 0);
            this.vButtonRech.MultiLineLabel = true;
            this.vButtonRech.Name = "vButtonRech";
            this.vButtonRech.Size = new System.Drawing.Size(20, 21);
            this.vButtonRech.TabIndex = 2;
            this.vButtonRech.TabStop = false;
            this.vButtonRech.Text = "?";
            this.vButtonRech.UseVisualStyleBackColor = false;
            this.vButtonRech.Click += new System.EventHandler(this.vButtonRech_Click);
            // 
            // vTextBoxCrit
            // 
            this.vTextBoxCrit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextBoxCrit.Enabled = false;
            this.vTextBoxCrit.ForceColor = false;
            this.vTextBoxCrit.Location = new System.Drawing.Point(124, 0);
            this.vTextBoxCrit.Name = "vTextBoxCrit";
            this.vTextBoxCrit.Size = new System.Drawing.Size(84, 20);
            this.vTextBoxCrit.TabIndex = 1;
            // 
            // vSuivant
            // 
            this.vSuivant.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.vSuivant.Enabled = false;
            this.vSuivant.IconSize = 32;
            this.vSuivant.ImageFromIconPack = "sqlpc_fast";
            this.vSuivant.Location = new System.Drawing.Point(252, 0);
            this.vSuivant.MultiLineLabel = true;
            this.vSuivant.Name = "vSuivant";
            this.vSuivant.Size = new System.Drawing.Size(21, 21);
            this.vSuivant.TabIndex = 4;
            this.vSuivant.TabStop = false;
            this.vSuivant.Click += new System.EventHandler(this.vSuivant_Click);
            // 
            // vPrecedent
            // 
            this.vPrecedent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.vPrecedent.Enabled = false;
            this.vPrecedent.IconSize = 32;
            this.vPrecedent.ImageFromIconPack = "sqlpc_slow";
            this.vPrecedent.Location = new System.Drawing.Point(231, 0);
            this.vPrecedent.MultiLineLabel = true;
            this.vPrecedent.Name = "vPrecedent";
            this.vPrecedent.Size = new System.Drawing.Size(21, 21);
            this.vPrecedent.TabIndex = 3;
            this.vPrecedent.TabStop = false;
            this.vPrecedent.Click += new System.EventHandler(this.vBPrecedent_Click);
            // 
            // vCheckBoxTousCriteres
            // 
            this.vCheckBoxTousCriteres.BackColor = System.Drawing.SystemColors.Control;
            this.vCheckBoxTousCriteres.Checked = true;
            this.vCheckBoxTousCriteres.CheckState = System.Windows.Forms.CheckState.Checked;
            this.vCheckBoxTousCriteres.ImageFromIconPack = null;
            this.vCheckBoxTousCriteres.Location = new System.Drawing.Point(0, 0);
            this.vCheckBoxTousCriteres.Name = "vCheckBoxTousCriteres";
            this.vCheckBoxTousCriteres.Size = new System.Drawing.Size(124, 21);
            this.vCheckBoxTousCriteres.TabIndex = 0;
            this.vCheckBoxTousCriteres.Text = "Tous les critères";
            this.vCheckBoxTousCriteres.UseVisualStyleBackColor = false;
            this.vCheckBoxTousCriteres.CheckedChanged += new System.EventHandler(this.vCheckBoxTousCriteres_CheckedChanged);
            this.vCheckBoxTousCriteres.SizeChanged += new System.EventHandler(this.vCheckBoxTousCriteres_SizeChanged);
            // 
            // AvCritere
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.vTextBoxCrit);
            this.Controls.Add(this.vButtonRech);
            this.Controls.Add(this.vSuivant);
            this.Controls.Add(this.vPrecedent);
            this.Controls.Add(this.vCheckBoxTousCriteres);
            this.Name = "AvCritere";
            this.Size = new System.Drawing.Size(273, 21);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
