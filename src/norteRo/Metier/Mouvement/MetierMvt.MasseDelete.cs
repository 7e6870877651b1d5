/*
 * Deletes a movement header and every row under it by queuing delete instructions for the
 * replicator instead of deleting directly. Rows are queued children first: details, lines, store
 * links, store entries, then the header itself.
 */
using RepGestionBase;
using RepGestionBase.Replication;

namespace norteRo.Metier.Mouvement
{
    public partial class MetierMvt
    {
        /// <summary>
        /// Supprime un bon de mouvement (mvtent) avec ses magasins, lignes, détails et liens, par la réplication.
        /// </summary>
        public static void MasseDelete(ContexteMetier ContexteMetier, long No_MvtEnt)
        {
            Instructions instructions = new Instructions();
            // Details reach the header only through their line and store entry, so they are
            // collected and queued before those rows.
            foreach (long no in ContexteMetier.SqlQueryListInt64("SELECT d.no_mvtdet FROM mvtdet AS d JOIN mvtlig AS l USING(no_mvtlig) JOIN mvtmagasin AS m USING(no_mvtmagasin) WHERE m.no_mvtent = @p0", No_MvtEnt))
                instructions.Add(new InstructionDelete("mvtdet", no.ToString()));
            foreach (long no in ContexteMetier.SqlQueryListInt64("SELECT l.no_mvtlig FROM mvtlig AS l JOIN mvtmagasin AS m USING(no_mvtmagasin) WHERE m.no_mvtent = @p0", No_MvtEnt))
                instructions.Add(new InstructionDelete("mvtlig", no.ToString()));
            // A link is taken when the store entry is either of its two ends; a link with both
            // ends in this header is returned once per end.
            foreach (long no in ContexteMetier.SqlQueryListInt64("SELECT k.no_mvtmagasinlien FROM mvtmagasinlien AS k JOIN mvtmagasin AS m ON(m.no_mvtmagasin IN(k.no_mvtmagasinvers, k.no_mvtmagasinref)) WHERE m.no_mvtent = @p0", No_MvtEnt))
                instructions.Add(new InstructionDelete("mvtmagasinlien", no.ToString()));
            foreach (long no in ContexteMetier.SqlQueryListInt64("SELECT no_mvtmagasin FROM mvtmagasin WHERE no_mvtent = @p0", No_MvtEnt))
                instructions.Add(new InstructionDelete("mvtmagasin", no.ToString()));
            instructions.Add(new InstructionDelete("mvtent", No_MvtEnt.ToString()));
            // The whole ordered batch goes to the replicator in a single call.
            ContexteMetier.SendToReplicateur(1000, instructions);
        }
    }
}
