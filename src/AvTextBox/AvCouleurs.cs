/*
 * Shows a color picker made of a read-only swatch box, a label naming the color, a "?" button that
 * opens a chooser and a button that resets to a default color. Every change goes through the Color
 * property: it paints the swatch, syncs the standard dialog, updates the label, turns the reset
 * button on or off, and raises DataChanged. FenetreWindow decides which chooser "?" opens. The
 * standard ColorDialog is read back right away. The SelecteCouleur form is read back in its Closed
 * handler. CalculSize lays the four child controls out again at construction and on every resize.
 */
namespace AvTextBox
{
    /// <summary>
    /// Sélecteur des couleurs
    /// </summary>
    public class AvCouleurs : VegaControl.VUserControl, VegaControl.IHotModifiableCtrl
    {
        #region Evenement
        /// <summary>
        /// Evénement produit lors de la modification des données du controle
        /// </summary>
        [System.ComponentModel.Description("Evénement produit lors du changement de la sélection")]
        [System.ComponentModel.Category("Polaris Event")]
        [System.ComponentModel.Browsable(true)]
        public new event System.EventHandler DataChanged;
        #endregion
        #region Champs private
        /// <summary>
        /// When true, "?" opens the standard ColorDialog; when false (the default), it opens a
        /// SelecteCouleur form.
        /// </summary>
        private bool fenetreWindow;
        /// <summary>
        /// Color.Empty means no default is set, which keeps the reset button disabled.
        /// </summary>
        private System.Drawing.Color defaultColor = System.Drawing.Color.Empty;
        private System.Windows.Forms.ColorDialog colorDialog1;
        public VegaControl.VButton vSelect;
        public VegaControl.VButton vDefault;
        public VegaControl.VTextBox vPanel;
        private VegaControl.VLabel vLabel;
        private System.ComponentModel.Container components;
        #endregion
        #region Construction / Destruction

        /// <overloads>
        /// Destruction
        /// Dispose the avCouleurs
        /// </overloads>
        /// <summary>
        /// Destruction
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The designer components container is disposed only on an explicit Dispose, not from
            // a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Fonction interne Generated Automatic
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.vSelect = new VegaControl.VButton();
            this.vDefault = new VegaControl.VButton();
            this.vPanel = new VegaControl.VTextBox();
            this.vLabel = new VegaControl.VLabel();
            this.SuspendLayout();
            // 
            // colorDialog1
            // 
            this.colorDialog1.AnyColor = true;
            this.colorDialog1.Color = System.Drawing.SystemColors.WindowText;
            this.colorDialog1.FullOpen = true;
            this.colorDialog1.SolidColorOnly = true;
            // 
            // vSelect
            // 
            this.vSelect.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.vSelect.IconSize = 32;
            this.vSelect.ImageFromIconPack = null;
            this.vSelect.Location = new System.Drawing.Point(104, 3);
            this.vSelect.MultiLineLabel = true;
            this.vSelect.Name = "vSelect";
            this.vSelect.Size = new System.Drawing.Size(20, 20);
            this.vSelect.TabIndex = 0;
            this.vSelect.TabStop = false;
            this.vSelect.Text = "?";
            this.vSelect.Click += new System.EventHandler(this.vSelect_Click);
            this.vSelect.KeyUp += new System.Windows.Forms.KeyEventHandler(this.vSelect_KeyUp);
            // 
            // vDefault
            // 
            this.vDefault.Enabled = false;
            this.vDefault.IconSize = 32;
            this.vDefault.ImageFromIconPack = "defaulticon";
            this.vDefault.Location = new System.Drawing.Point(126, 3);
            this.vDefault.MultiLineLabel = true;
            this.vDefault.Name = "vDefault";
            this.vDefault.Size = new System.Drawing.Size(22, 20);
            this.vDefault.TabIndex = 2;
            this.vDefault.TabStop = false;
            this.vDefault.Click += new System.EventHandler(this.vDefault_Click);
            // 
            // vPanel
            // 
            this.vPanel.BackColor = System.Drawing.Color.White;
            this.vPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.vPanel.Cursor = System.Windows.Forms.Cursors.Default;
            this.vPanel.Location = new System.Drawing.Point(2, 3);
            this.vPanel.MaxLength = 0;
            this.vPanel.Name = "vPanel";
            this.vPanel.ReadOnly = true;
            this.vPanel.Size = new System.Drawing.Size(44, 20);
            this.vPanel.SupportTransparency = true;
            this.vPanel.TabIndex = 4;
            this.vPanel.WordWrap = false;
            // 
            // vLabel
            // 
            this.vLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.vLabel.Location = new System.Drawing.Point(52, 7);
            this.vLabel.Name = "vLabel";
            this.vLabel.Size = new System.Drawing.Size(35, 13);
            this.vLabel.TabIndex = 5;
            this.vLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AvCouleurs
            // 
            this.Controls.Add(this.vLabel);
            this.Controls.Add(this.vPanel);
            this.Controls.Add(this.vDefault);
            this.Controls.Add(this.vSelect);
            this.Name = "AvCouleurs";
            this.Size = new System.Drawing.Size(157, 25);
            this.SizeChanged += new System.EventHandler(this.AvCouleurs_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Propriété
        /// <summary>
        /// Retourne ou définit si l'ouverture de la fenêtre de sélection et celle par défaut lors du clic sur le ?
        /// </summary>
        [System.ComponentModel.Description("Retourne ou définit si l'ouverture de la fenêtre de sélection et celle par défaut lors du clic sur le ?")]
        [System.ComponentModel.Category("Comportement")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public bool FenetreWindow
        {
            get
            {
                return this.fenetreWindow;
            }
            set
            {
                fenetreWindow = value;
            }
        }
        /// <summary>
        /// Retourne ou définit la couleur par défaut sélectionné
        /// </summary>
        [System.ComponentModel.Description("Retourne ou définit la couleur par défaut sélectionné")]
        [System.ComponentModel.Category("Couleur")]
        [System.ComponentModel.Browsable(true)]
        public System.Drawing.Color DefaultColor
        {
            get
            {
                return defaultColor;
            }
            set
            {
                defaultColor = value;
                // The reset button is enabled only when a default exists and differs from the
                // shown color, so a click on it always changes the color. Setting DefaultColor
                // neither repaints nor raises DataChanged.
                if (defaultColor == System.Drawing.Color.Empty || this.vPanel.BackColor == defaultColor)
                {
                    vDefault.Enabled = false;
                    return;
                }
                else
                {
                    vDefault.Enabled = true;
                    return;
                }
            }
        }
        /// <summary>
        /// Retourne ou définit la couleur sélectionné
        /// </summary>
        [System.ComponentModel.Description("Retourne ou définit la couleur sélectionné")]
        [System.ComponentModel.Category("Couleur")]
        [System.ComponentModel.Browsable(true)]
        public System.Drawing.Color Color
        {
            get
            {
                // The current color lives in the swatch background; no separate field holds it.
                return this.vPanel.BackColor;
            }
            set
            {
                // Keeps the standard dialog opening on the current color.
                colorDialog1.Color = value;
                this.vPanel.BackColor = value;
                // Same enabling rule as DefaultColor, checked again because the shown color just
                // changed.
                if (defaultColor == System.Drawing.Color.Empty || this.vPanel.BackColor == defaultColor)
                {
                    vDefault.Enabled = false;
                }
                else
                {
                    vDefault.Enabled = true;
                }
                // ToKnownColor returns 0 for colors without a KnownColor name, including ARGB
                // colors whose values match a named color. Those get the numeric label instead.
                if (value.ToKnownColor() != 0)
                {
                    vLabel.Text = AvTextBox.SelecteCouleur.ConvertLangueCouleur(value.ToKnownColor().ToString());
                }
                else
                {
                    // Strips Color.ToString's wrapper and translates the channel prefixes. For
                    // example, "Color [A=255, R=10, G=20, B=30]" becomes "A=255, R=10, G=20, B=30"
                    // with each prefix translated. Green is looked up under the key "V=".
                    string intitule = value.ToString().Replace("Color [", "");
                    intitule = intitule.Replace("]", "");
                    intitule = intitule.Replace("A=", LoadResources.LoadPack.Translate("A="));
                    intitule = intitule.Replace("B=", LoadResources.LoadPack.Translate("B="));
                    intitule = intitule.Replace("R=", LoadResources.LoadPack.Translate("R="));
                    intitule = intitule.Replace("G=", LoadResources.LoadPack.Translate("V="));
                    vLabel.Text = intitule;
                }
                // Raised on every assignment, even when the value is unchanged, including
                // assignments from the reset button and both choosers.
                if (DataChanged != null)
                    DataChanged(this, System.EventArgs.Empty);
            }
        }
        #endregion
        #region Contructeur
        /// <overloads>
        /// Constructeur de la classe
        /// Class constructor
        /// </overloads>
        /// <summary>
        /// constructeur de la classe
        /// </summary>
        public AvCouleurs()
        {
            InitializeComponent();
            // Resize initial
            this.CalculSize();
        }
        #endregion
        #region Fonction Interne
        private void vSelect_Click(object sender, System.EventArgs e)
        {
            if (this.fenetreWindow)
            {
                // The dialog is owned by the button's form. Cancel leaves the color as it is, but
                // focus still returns to the swatch.
                if (this.colorDialog1.ShowDialog(((System.Windows.Forms.Control)sender).FindForm()) == System.Windows.Forms.DialogResult.OK)
                    this.Color = this.colorDialog1.Color;
                vPanel.Focus();
            }
            else
            {
                SelecteCouleur fcouleur = new SelecteCouleur();
                fcouleur.Owner = this.FindForm();
                // The result is read in Fcouleur_Closed, not here, so the handler must be attached
                // before the form is shown.
                fcouleur.Closed += new System.EventHandler(Fcouleur_Closed);
                // Seeds the form with the current color.
                fcouleur.ColorSelect = this.Color;
                fcouleur.ShowOwned(fcouleur.Owner);
            }

        }
        /// <summary>
        /// Calcul de la taille des composants et de l'alignement en fonction du resize
        /// </summary>
        private void CalculSize()
        {
            // Every size derives from the control's height. For example, at 157x25 the swatch is
            // 50x23 at (0,1) and the label starts at 51 and is 54 wide. "?" then sits at 106 and
            // reset at 132, both 25x25, ending exactly at 157. The 3 subtracted at 275 covers the
            // three 1-pixel gaps.
            this.SuspendLayout();
            this.vLabel.Top = 0;
            this.vPanel.Left = 0;
            this.vPanel.Top = 1;
            this.vSelect.Top = 0;
            this.vDefault.Top = 0;
            this.vDefault.Height = this.Height;
            this.vPanel.Height = this.Height - 2;
            this.vLabel.Height = this.Height;
            this.vDefault.Width = this.Height;
            this.vSelect.Width = this.Height;
            this.vSelect.Height = this.Height;
            this.vPanel.Width = this.Height * 2;
            this.vLabel.Left = this.vPanel.Width + 1;
            // The label takes whatever width the swatch and buttons leave. A control narrower than
            // three times its height leaves the label with zero or negative width.
            this.vLabel.Width = this.Width - this.vSelect.Width - 3 - vDefault.Width - vPanel.Width;
            this.vSelect.Left = this.vLabel.Left + this.vLabel.Width + 1;
            this.vDefault.Left = this.vSelect.Left + this.vSelect.Width + 1;
            this.ResumeLayout();
        }

        private void AvCouleurs_SizeChanged(object sender, System.EventArgs e)
        {
            this.CalculSize();
        }

        private void vDefault_Click(object sender, System.EventArgs e)
        {
            // Routed through Color so the label, the reset button's state and DataChanged all
            // update.
            Color = defaultColor;
        }

        private void vSelect_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // F3 behaves like a click, so it follows the same FenetreWindow branch.
            if (e.KeyCode == System.Windows.Forms.Keys.F3)
            {
                this.vSelect.PerformClick();
            }
        }
        private void Fcouleur_Closed(object sender, System.EventArgs e)
        {
            // Only an OK result applies the chosen color. Focus returns to the swatch either way.
            if (((SelecteCouleur)sender).DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                this.Color = ((SelecteCouleur)sender).ColorSelect;
            }
            this.vPanel.Focus();
        }
        #endregion

        #region IHotModifiableCtrl Membres

        public void SelectToCorrect()
        {

        }
        #endregion

        #region IModifiableCtrl Membres


        /// <summary>
        /// Lets outside code raise this control's DataChanged, the event declared with new here,
        /// not the base one, without changing the color.
        /// </summary>
        public void OnDataChanged()
        {
            if (this.DataChanged != null)
                this.DataChanged(this, System.EventArgs.Empty);
        }

        #endregion
    }
}
