using System;
using System.Windows.Forms;
using IOLicence;
using LienSGBDM;
using LoadResources;

namespace Garant
{
    /// <summary>
    /// The locks of the actions that need a right: the action runs when the user, or a supervisor, has it.
    /// </summary>
    public static class VBVerrouNext
    {
        /// <summary>
        /// Runs Autorise when the right Droit (or the supervisor's right DroitSuperviseur) is granted, else tells the
        /// refusal and runs Refuse; both are written to the log with MsgLog.
        /// </summary>
        public static void Autorisation(ContexteFrontEnd ContexteFrontEnd, CSTRights Droit, CSTRights DroitSuperviseur, Form Owner, string MsgLog,
            Action Autorise, Action Refuse = null)
        {
            Rights r = SGBDM.Replicateur.CurrentRights;
            if (r[Droit] || r[DroitSuperviseur])
            {
                ContexteFrontEnd.Logs.Info("{0} : {1} autorisé", MsgLog, Droit);
                Autorise();
                return;
            }
            ContexteFrontEnd.Logs.Warning(string.Format("{0} : {1} refusé", MsgLog, Droit));
            MessageBox.Show(Owner, LoadPack.Translate("Vous n'avez pas le droit de faire cette action."), LoadPack.Translate("Autorisation refusée"),
                MessageBoxButtons.OK, MessageBoxIcon.Stop);
            if (Refuse != null)
                Refuse();
        }
    }
}
