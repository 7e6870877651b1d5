using System;
using System.Threading;
using System.Windows.Forms;
using logger;
using TemplateObjet;

namespace DesignProgress
{
    /// <summary>
    /// A task run away from the window that starts it: its work (TraitmentProc), then its end (TraitmentComplete,
    /// ExceptionHandling) back on the window's thread, with the error if the work failed.
    /// </summary>
    public class Traitment : ProgressTraitment
    {
        public delegate void TraitmentEventHandler(Traitment Source, ProgressStats Stats);
        public delegate void TraitmentCompleteEventHandler(Traitment Source, Exception Error, ref bool ExceptionHandled);

        public event TraitmentEventHandler TraitmentProc;
        public event TraitmentCompleteEventHandler TraitmentComplete;
        public event TraitmentCompleteEventHandler ExceptionHandling;

        public string Titre { get; set; }

        private ProgressForm _Fenetre;

        /// <summary>
        /// What the work hands on to its end.
        /// </summary>
        public object ContextReturnData { get; set; }

        public Traitment()
            : this("")
        {
        }

        public Traitment(string Titre)
        {
            this.Titre = Titre;
        }

        public Traitment(TraitmentEventHandler Proc)
            : this("")
        {
            TraitmentProc += Proc;
        }

        public Traitment OnDo(TraitmentEventHandler Proc)
        {
            TraitmentProc += Proc;
            return this;
        }

        public Traitment OnEnd(TraitmentCompleteEventHandler Fin)
        {
            TraitmentComplete += Fin;
            return this;
        }

        /// <summary>
        /// Runs the work on another thread, then its end on the thread of Owner (shown to the user if no end handled it);
        /// its progress window is shown over Owner's window while it runs.
        /// </summary>
        public void BeginExecute(Control Owner)
        {
            Form f = Owner == null ? null : Owner.FindForm();
            if (f != null && f.Visible && !(f is ProgressForm))
            {
                new ProgressForm(this).Launch(f);
                return;
            }
            _Fenetre = f as ProgressForm;
            Thread t = new Thread(() =>
            {
                Exception erreur = _Travail();
                if (Owner != null && Owner.IsHandleCreated && !Owner.IsDisposed)
                {
                    try
                    {
                        Owner.BeginInvoke(new MethodInvoker(() => _Fin(erreur)));
                        return;
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                _Fin(erreur);
            });
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Closes the progress window before the task's end (for a window the end opens).
        /// </summary>
        public void CloseProgressWindow()
        {
            if (_Fenetre != null)
                _Fenetre.Close();
        }

        private Exception _Travail()
        {
            try
            {
                if (TraitmentProc != null)
                    TraitmentProc(this, Stats);
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        private void _Fin(Exception Erreur)
        {
            bool traite = false;
            if (TraitmentComplete != null)
                TraitmentComplete(this, Erreur, ref traite);
            if (ExceptionHandling != null)
                ExceptionHandling(this, Erreur, ref traite);
            if (Erreur == null || traite || Erreur is CancelException)
                return;
            ULog.AppLog.Error(Erreur);
            MessageBox.Show(Erreur.Message, Titre, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
