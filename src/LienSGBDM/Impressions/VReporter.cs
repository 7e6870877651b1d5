using System;
using System.Windows.Forms;
using CustomReports;
using RepGestionBase;

namespace LienSGBDM.Impressions
{
    /// <summary>
    /// Prints reports: runs the launcher that builds the document and sends it to the report printer.
    /// </summary>
    public static class VReporter
    {
        public delegate CustomReportFormater LaunchHandler(ContexteMetier ctx);

        public delegate bool CallBackErrorHandler(Exception e);

        /// <summary>
        /// Builds the document with a new context and prints it, then calls Fait; an error goes to Erreur, which
        /// tells whether it handled it (otherwise it is shown).
        /// </summary>
        public static void LoadPrintEnvAndLaunch(Form Owner, LaunchHandler Launcher, Action Fait = null, CallBackErrorHandler Erreur = null)
        {
            CustomReportFormater f;
            try
            {
                using (ContexteFrontEnd c = new ContexteFrontEnd(new DesignProgress.Traitment()))
                    f = Launcher(c);
            }
            catch (Exception e)
            {
                if (Erreur == null || !Erreur(e))
                    MessageBox.Show(Owner, e.Message, LoadResources.LoadPack.Translate("Erreur"));
                return;
            }
            if (f != null)
                Port.PortRapport.Imprimer(f);
            if (Fait != null)
                Fait();
        }
    }
}
