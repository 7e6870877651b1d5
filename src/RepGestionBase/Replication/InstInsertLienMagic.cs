namespace RepGestionBase.Replication
{
    /// <summary>
    /// Inserts a link row whose fields may name rows inserted earlier in the same batch (MagicField).
    /// </summary>
    public class InstInsertLienMagic : InstructionInsert
    {
        public InstInsertLienMagic(string Table, Field[] Fields)
            : base(Table, Fields)
        {
        }
    }
}
