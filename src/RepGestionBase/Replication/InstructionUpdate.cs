namespace RepGestionBase.Replication
{
    /// <summary>
    /// Updates the row of the given id: UPDATE table SET fields WHERE no_table = id.
    /// </summary>
    public class InstructionUpdate : Instruction
    {
        public Field[] Fields { get; private set; }
        public string Id { get; private set; }
        public MagicNumber MagicNumber { get; private set; }

        public InstructionUpdate(string Table, Field[] Fields, string Id)
        {
            this.Table = Table;
            this.Fields = Fields;
            this.Id = Id;
        }

        public InstructionUpdate(string Table, Field[] Fields, MagicNumber MagicNumber)
            : this(Table, Fields, (string)null)
        {
            this.MagicNumber = MagicNumber;
        }
    }
}
