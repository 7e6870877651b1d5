/*
 * Deletes a markdown header and its soldemagasin rows by sending delete instructions to the
 * replicator rather than running SQL.
 */
using RepGestionBase;
using RepGestionBase.Replication;

namespace norteRo.Metier.Mouvement
{
    public class MetierSolde
    {
        /// <summary>
        /// Supprime une démarque de soldes (soldeentete) avec ses magasins (soldemagasin), par la réplication.
        /// </summary>
        public static void MasseDelete(ContexteMetier ContexteMetier, long No_SoldeEntete)
        {
            Instructions instructions = new Instructions();
            foreach (long no in ContexteMetier.SqlQueryListInt64("SELECT no_soldemagasin FROM soldemagasin WHERE no_soldeentete = @p0", No_SoldeEntete))
                instructions.Add(new InstructionDelete("soldemagasin", no.ToString()));
            // The header delete is queued after all of its store rows, in one batch.
            instructions.Add(new InstructionDelete("soldeentete", No_SoldeEntete.ToString()));
            ContexteMetier.SendToReplicateur(1000, instructions);
        }
    }
}
