using System;
using System.Drawing;
using System.Windows.Forms;

namespace DesignProgress
{
    /// <summary>
    /// A small window showing a task while it runs (what it does), with a button to cancel it; it closes at the task's end.
    /// </summary>
    public class ProgressForm : Form
    {
        private readonly Traitment _Traitment;
        private readonly Label _Label = new Label();
        private readonly ProgressBar _Barre = new ProgressBar();
        private readonly Button _Annuler = new Button();
        private readonly Timer _Timer = new Timer();

        public ProgressForm(Traitment Traitment)
        {
            _Traitment = Traitment;
            Text = Traitment.Titre;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 100);
            _Label.SetBounds(12, 10, 336, 20);
            _Barre.SetBounds(12, 36, 336, 18);
            _Barre.Style = ProgressBarStyle.Marquee;
            _Annuler.SetBounds(273, 64, 75, 26);
            _Annuler.Text = LoadResources.LoadPack.Translate("Annuler");
            _Annuler.Click += (s, e) => _Traitment.Annule = true;
            Controls.AddRange(new Control[] { _Label, _Barre, _Annuler });
            _Timer.Interval = 200;
            _Timer.Tick += (s, e) => _Label.Text = _Traitment.Stats.Doing ?? _Traitment.Titre;
            // Disposed rather than closed: under Mono a window disabled by a modal dialog (a question of the task's end) ignores Close.
            _Traitment.TraitmentComplete += (Traitment Source, Exception Error, ref bool Handled) => { _Timer.Stop(); Dispose(); };
        }

        /// <summary>
        /// Shows the window over Owner (a control, or nothing) and runs the task.
        /// </summary>
        public void Launch(object Owner)
        {
            Control c = Owner as Control;
            Form f = c == null ? null : c.FindForm();
            if (f != null)
                Show(f);
            else
                Show();
            _Timer.Start();
            _Traitment.BeginExecute(this);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _Timer.Stop();
            base.OnFormClosed(e);
        }
    }
}
