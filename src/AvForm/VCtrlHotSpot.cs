using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AvForm
{
    /// <summary>
    /// An error marker: a note shown under a control of a window until it is closed, clicked, or the control's text
    /// is corrected; a new marker on the control replaces its previous one. Messages given by number show
    /// "Erreur number" (their catalogue is not in the program).
    /// </summary>
    public class VCtrlHotSpot : Label
    {
        private readonly Control _Cible;

        public VCtrlHotSpot(Control Cible, int IdErreur)
            : this(Cible, "Erreur " + IdErreur)
        {
        }

        public VCtrlHotSpot(Control Cible, logger.UEG_Error Erreur)
            : this(Cible, Erreur.Message)
        {
        }

        private VCtrlHotSpot(Control Cible, string Message)
        {
            _Cible = Cible;
            Text = Message;
            AutoSize = true;
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = Color.LightYellow;
            ForeColor = Color.DarkRed;
            Click += delegate { Close(); };
            Form f = Cible.FindForm();
            if (f != null)
            {
                foreach (VCtrlHotSpot h in f.Controls.OfType<VCtrlHotSpot>().Where(h => h._Cible == Cible).ToList())
                    h.Close();
                Location = f.PointToClient(Cible.PointToScreen(new Point(0, Cible.Height)));
                f.Controls.Add(this);
                BringToFront();
            }
            Cible.Disposed += Cible_Disposed;
            Cible.TextChanged += Cible_Disposed;
        }

        private void Cible_Disposed(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A marker with a title and a text.
        /// </summary>
        public VCtrlHotSpot(Control Cible, string Titre, string Texte, HotSpot.VCtrlHotSpotMode Mode)
            : this(Cible, Titre + " : " + Texte)
        {
        }

        /// <summary>
        /// Takes the marker away.
        /// </summary>
        public void Close()
        {
            _Cible.Disposed -= Cible_Disposed;
            _Cible.TextChanged -= Cible_Disposed;
            if (Parent != null)
                Parent.Controls.Remove(this);
            Dispose();
        }
    }
}
