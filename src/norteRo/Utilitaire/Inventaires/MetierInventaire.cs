using RepGestionBase;
using RepGestionBase.Replication;

namespace norteRo.Utilitaire.Inventaires
{
    public class MetierInventaire
    {
        /// <summary>
        /// Supprime un inventaire (invent), par la réplication.
        /// </summary>
        public static void MasseDelete(ContexteMetier ContexteMetier, long No_Invent)
        {
            ContexteMetier.SendToReplicateur(new InstructionDelete("invent", No_Invent.ToString()));
        }
    }
}
