using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Listes;

namespace AvForm
{
    /// <summary>
    /// The base window of the program.
    /// </summary>
    public class VForm : Form
    {
        /// <summary>
        /// The tooltips of the window's controls.
        /// </summary>
        protected VegaControl.VTooltip vToolTip = new VegaControl.VTooltip();

        /// <summary>
        /// Shows the window as a dialog of its owner and returns how it was closed.
        /// </summary>
        public DialogResult ShowOwned(Form Owner)
        {
            return ShowDialog(Owner);
        }

        /// <summary>
        /// Raised when the window is closed, its owner being given back the hand.
        /// </summary>
        public event EventHandler ApresParentReactive;

        /// <summary>
        /// Raised once the window is open and its saved layout (the lists' columns) put back.
        /// </summary>
        public event EventHandler ApresLectureXml;

        /// <summary>
        /// Raised when the window closes, before its layout is saved.
        /// </summary>
        public event EventHandler AvantSauvegardXml;

        /// <summary>
        /// The key of the window's settings in the user's settings.
        /// </summary>
        public string NomDeSauveGarde
        {
            get { return GetType().FullName; }
        }

        /// <summary>
        /// Whether the window holds changes not saved (asked before it closes).
        /// </summary>
        protected virtual bool ContainHasBeenModified()
        {
            return false;
        }

        /// <summary>
        /// Gives the window the look the user chose (called when his theme changes).
        /// </summary>
        public virtual void UpdateIU(TemplateObjet.UserConfort UserConfort)
        {
            Invalidate(true);
        }

        private void ThemeModifie(object sender, EventArgs e)
        {
            UpdateIU(new TemplateObjet.UserConfort(Parametre.CurrentUser.Params));
        }

        private static IEnumerable<BListView> Listes(Control Parent)
        {
            foreach (Control c in Parent.Controls)
            {
                if (c is BListView)
                    yield return (BListView)c;
                foreach (BListView l in Listes(c))
                    yield return l;
            }
        }

        /// <summary>
        /// The window gets the behaviours that the plugins give to its type, then its saved layout.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (PlugIns.Addons.PluginComportement c in PlugIns.Addons.PluginComportement.Comportements)
                if (c.Type.IsInstanceOfType(this))
                    c.Appliquer(this);
            Parametre.Params.ModificationTheme += ThemeModifie;
            if (Parametre.CurrentUser.ConfortParams != null)
                foreach (BListView l in Listes(this))
                {
                    string disposition = Parametre.CurrentUser.ConfortParams.GetParam(NomDeSauveGarde, "Colonnes." + l.Name, null) as string;
                    if (disposition != null)
                        l.DispositionColonnes = disposition;
                }
            if (ApresLectureXml != null)
                ApresLectureXml(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            Parametre.Params.ModificationTheme -= ThemeModifie;
            base.Dispose(disposing);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && e.CloseReason == CloseReason.UserClosing && DialogResult != DialogResult.OK && ContainHasBeenModified()
                && MessageBox.Show(this, LoadResources.LoadPack.Translate("Des modifications n'ont pas été enregistrées. Fermer sans les enregistrer ?"),
                    Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                e.Cancel = true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Parametre.Params.ModificationTheme -= ThemeModifie;
            if (AvantSauvegardXml != null)
                AvantSauvegardXml(this, EventArgs.Empty);
            if (Parametre.CurrentUser.ConfortParams != null)
                foreach (BListView l in Listes(this))
                    Parametre.CurrentUser.ConfortParams.SetParam(NomDeSauveGarde, "Colonnes." + l.Name, l.DispositionColonnes);
            base.OnFormClosed(e);
            if (ApresParentReactive != null)
                ApresParentReactive(this, EventArgs.Empty);
        }

        /// <summary>
        /// Moves the focus to the next control of the window.
        /// </summary>
        public void ProcessTabKey()
        {
            ProcessTabKey(true);
        }
    }
}
