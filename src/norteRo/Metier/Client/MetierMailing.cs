using RepGestionBase;
using RepGestionBase.Replication;

namespace norteRo.Metier.Client
{
    public class MetierMailing
    {
        /// <summary>
        /// Supprime un mailing (mailing), par la réplication.
        /// </summary>
        public static void MasseDelete(ContexteMetier ContexteMetier, long No_Mailing)
        {
            ContexteMetier.SendToReplicateur(new InstructionDelete("mailing", No_Mailing.ToString()));
        }
    }
}
