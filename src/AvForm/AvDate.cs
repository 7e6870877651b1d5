using System;
using System.Windows.Forms;

namespace AvForm
{
    /// <summary>
    /// A date box (shown in FormatDate, a month when MoisAnnee); DataChanged tells that the date changed.
    /// </summary>
    public class AvDate : VegaControl.VUserControl
    {
        private readonly DateTimePicker _Date = new DateTimePicker();

        public AvDate()
        {
            _Date.Format = DateTimePickerFormat.Custom;
            _Date.CustomFormat = "dd/MM/yyyy";
            _Date.Dock = DockStyle.Fill;
            _Date.Value = DateTime.Today;
            _Date.ValueChanged += delegate { OnDataChanged(); };
            Controls.Add(_Date);
            Height = 21;
        }

        public DateTime Date
        {
            get { return MoisAnnee ? new DateTime(_Date.Value.Year, _Date.Value.Month, 1) : _Date.Value.Date; }
            set { _Date.Value = value; }
        }

        public DateTime? DateMin
        {
            get { return _Date.MinDate == DateTimePicker.MinimumDateTime ? (DateTime?)null : _Date.MinDate; }
            set { _Date.MinDate = value ?? DateTimePicker.MinimumDateTime; }
        }

        public string FormatDate
        {
            get { return _Date.CustomFormat; }
            set { _Date.CustomFormat = value; }
        }

        /// <summary>
        /// The date is a month: Date gives its first day.
        /// </summary>
        public bool MoisAnnee { get; set; }
    }
}
