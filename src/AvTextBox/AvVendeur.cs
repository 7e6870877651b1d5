/*
 * Lays out a vendor picker: a title label on the left and a drop-down list of the vendors. The
 * list is loaded once, at construction, from the connections and stores when connections exist. A
 * change of selection raises the base control's data-changed notification. Callers read the vendor
 * itself or its number Choix.
 */
using System.Drawing;
using System.Windows.Forms;
using InfosReaders;

namespace AvTextBox
{
    /// <summary>
    /// A vendor picker: a title (Intitule) and the list of the vendors.
    /// </summary>
    public class AvVendeur : VegaControl.VUserControl
    {
        private readonly Label _Intitule = new Label();
        private readonly ComboBox _Liste = new ComboBox();

        public AvVendeur()
        {
            _Intitule.Dock = DockStyle.Left;
            _Intitule.TextAlign = ContentAlignment.MiddleLeft;
            _Liste.Dock = DockStyle.Fill;
            _Liste.DropDownStyle = ComboBoxStyle.DropDownList;
            _Liste.FormattingEnabled = true;
            // A missing first name leaves just the surname, because concatenation treats null as
            // empty and Trim removes the leading space.
            _Liste.Format += (s, e) => { InfosVendeur v = (InfosVendeur)e.ListItem; e.Value = (v.Prenom + " " + v.Nom).Trim(); };
            _Liste.SelectedIndexChanged += delegate { OnDataChanged(); };
            Controls.Add(_Liste);
            Controls.Add(_Intitule);
            Height = 21;
            if (LienSGBDM.SGBDM.ListeConnexions != null)
                _Liste.Items.AddRange(InfosVendeur.CreateFromBase(LienSGBDM.SGBDM.ListeConnexions, LienSGBDM.SGBDM.Magasins).ToArray());
        }

        public string Intitule
        {
            get { return _Intitule.Text; }
            set { _Intitule.Text = value; }
        }

        public int LongueurIntitule
        {
            get { return _Intitule.Width; }
            // 0 sizes the label to its text; a positive width fixes it.
            set { _Intitule.AutoSize = value == 0; if (value > 0) _Intitule.Width = value; }
        }

        /// <summary>
        /// The picker has no box "all vendors".
        /// </summary>
        public bool HideCheckBox { get; set; }

        public InfosVendeur SelectedVendeur
        {
            get { return _Liste.SelectedItem as InfosVendeur; }
        }

        /// <summary>
        /// The number of the vendor chosen, "" when none is.
        /// </summary>
        public string Choix
        {
            get { return SelectedVendeur == null ? "" : SelectedVendeur.NoVendeur; }
            // The last vendor with this number is selected; with no match, the selection is left
            // as it was.
            set
            {
                foreach (InfosVendeur v in _Liste.Items)
                    if (v.NoVendeur == value)
                        _Liste.SelectedItem = v;
            }
        }
    }
}
