/*
 * Lays out a store picker: a title label on the left, an optional tick box on the right, and a
 * drop-down list of the stores filling the rest. The list is filled once, at construction, when
 * connections exist. Picking a store or ticking the box raises the base control's data-changed
 * notification. Callers read the choice through SelectedMagasin or its number Choix, and Checked
 * only counts while the box is visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using InfosReaders;

namespace AvTextBox
{
    /// <summary>
    /// A store picker: a title (Intitule), the list of the stores and, unless HideCheckBox, a box "all stores".
    /// </summary>
    public class AvMagasin : VegaControl.VUserControl
    {
        public enum TypeAvMagasin
        {
            Magasin
        }

        private readonly Label _Intitule = new Label();
        private readonly ComboBox _Liste = new ComboBox();
        private readonly CheckBox _Tous = new CheckBox();

        public AvMagasin()
        {
            _Intitule.Dock = DockStyle.Left;
            _Intitule.TextAlign = ContentAlignment.MiddleLeft;
            _Tous.Dock = DockStyle.Right;
            _Tous.Width = 18;
            _Tous.CheckedChanged += delegate { OnDataChanged(); };
            _Liste.Dock = DockStyle.Fill;
            _Liste.DropDownStyle = ComboBoxStyle.DropDownList;
            _Liste.FormattingEnabled = true;
            _Liste.Format += (s, e) => e.Value = ((InfosMagasin)e.ListItem).Nom;
            _Liste.SelectedIndexChanged += delegate { OnDataChanged(); };
            // The Fill list is added first so that, docked last, it takes whatever width the left
            // label and the right box leave.
            Controls.Add(_Liste);
            Controls.Add(_Tous);
            Controls.Add(_Intitule);
            Height = 21;
            // Without a connection list the picker stays empty, and Choix reads "".
            if (LienSGBDM.SGBDM.ListeConnexions != null)
                _Liste.Items.AddRange(LienSGBDM.SGBDM.Magasins.ToArray());
        }

        public string Intitule
        {
            get { return _Intitule.Text; }
            set { _Intitule.Text = value; }
        }

        /// <summary>
        /// The width of the title, 0 for its natural width.
        /// </summary>
        public int LongueurIntitule
        {
            get { return _Intitule.Width; }
            // 0 lets the label size itself to its text; a positive value, e.g. 120, fixes it at
            // 120 pixels; a negative one only turns AutoSize off and keeps the current width.
            set { _Intitule.AutoSize = value == 0; if (value > 0) _Intitule.Width = value; }
        }

        public bool HideCheckBox
        {
            get { return !_Tous.Visible; }
            set { _Tous.Visible = !value; }
        }

        public TypeAvMagasin TMagasin { get; set; }

        /// <summary>
        /// The box "all stores" is ticked.
        /// </summary>
        public bool Checked
        {
            get { return _Tous.Visible && _Tous.Checked; }
        }

        public InfosMagasin SelectedMagasin
        {
            get { return _Liste.SelectedItem as InfosMagasin; }
        }

        /// <summary>
        /// The number of the store chosen, "" when none is.
        /// </summary>
        public string Choix
        {
            get { return SelectedMagasin == null ? "" : SelectedMagasin.NoMagasin; }
            // When several stores share the number, the last one is selected; with no match, the
            // current selection is kept.
            set
            {
                foreach (InfosMagasin m in _Liste.Items)
                    if (m.NoMagasin == value)
                        _Liste.SelectedItem = m;
            }
        }
    }
}
