namespace RepGestionBase.Replication
{
    /// <summary>
    /// Deletes the row of the given id.
    /// </summary>
    public class InstructionDelete : Instruction
    {
        public string Id { get; private set; }

        public InstructionDelete(string Table, string Id)
        {
            this.Table = Table;
            this.Id = Id;
        }
    }
}
