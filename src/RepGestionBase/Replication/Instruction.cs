namespace RepGestionBase.Replication
{
    /// <summary>
    /// One write to the database, sent to the replication server which applies it on every base concerned.
    /// </summary>
    public abstract class Instruction
    {
        /// <summary>
        /// The table written.
        /// </summary>
        public string Table { get; protected set; }

        /// <summary>
        /// When false, a failure of this instruction does not fail its batch.
        /// </summary>
        public bool Erreur { get; set; } = true;
    }
}
