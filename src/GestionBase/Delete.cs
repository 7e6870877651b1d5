using RepGestionBase.Replication;

namespace GestionBase
{
    /// <summary>
    /// The deletions of rows: their instructions, a row being put in quarantine when it must be kept for replication.
    /// </summary>
    public static class Delete
    {
        /// <summary>
        /// Puts the website si_site of id reference in the given quarantine.
        /// </summary>
        public static Instruction SiteInternet(string reference, string quarantaine)
        {
            return new InstructionUpdate("si_site", new Field[] { new Field("quarantaine", quarantaine) }, reference);
        }
    }
}
