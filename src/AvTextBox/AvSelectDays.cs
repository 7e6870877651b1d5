/*
 * Shows seven day tick boxes in a titled group and encodes the ticked ones as a comma-delimited
 * string of day numbers. Each tick change raises the base control's data-changed notification.
 */
using System.Windows.Forms;

namespace AvTextBox
{
    /// <summary>
    /// A choice of weekdays; DaysList lists the days ticked (0 Sunday ... 6 Saturday) as ",0,1,...,".
    /// </summary>
    public class AvSelectDays : VegaControl.VUserControl
    {
        private static readonly string[] _Noms = { "Dimanche", "Lundi", "Mardi", "Mercredi", "Jeudi", "Vendredi", "Samedi" };
        private readonly GroupBox _Groupe = new GroupBox();
        private readonly CheckBox[] _Jours = new CheckBox[7];

        public AvSelectDays()
        {
            _Groupe.Dock = DockStyle.Fill;
            FlowLayoutPanel p = new FlowLayoutPanel { Dock = DockStyle.Fill };
            for (int i = 0; i < 7; i++)
            {
                // Monday first on screen.
                int j = (i + 1) % 7;
                // i runs 0 to 6, so j runs 1 to 6 and then 0: Sunday is added last on screen yet
                // stored at index 0, so the array stays indexed by day number.
                _Jours[j] = new CheckBox { Text = _Noms[j], AutoSize = true };
                _Jours[j].CheckedChanged += delegate { OnDataChanged(); };
                p.Controls.Add(_Jours[j]);
            }
            _Groupe.Controls.Add(p);
            Controls.Add(_Groupe);
        }

        public string TitreGroupBox
        {
            get { return _Groupe.Text; }
            set { _Groupe.Text = value; }
        }

        public string Libelle { get; set; }

        public string DaysList
        {
            get
            {
                // With Monday and Wednesday ticked this gives ",1,3,"; with none ticked, just ",".
                string s = ",";
                for (int i = 0; i < 7; i++)
                    if (_Jours[i].Checked)
                        s += i + ",";
                return s;
            }
            set
            {
                // Each number must sit between commas, so ",1,3," ticks Monday and Wednesday; null
                // or "" unticks every day, and each box that changes raises a notification.
                for (int i = 0; i < 7; i++)
                    _Jours[i].Checked = (value ?? "").IndexOf("," + i + ",") >= 0;
            }
        }
    }
}
