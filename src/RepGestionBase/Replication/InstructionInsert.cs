namespace RepGestionBase.Replication
{
    /// <summary>
    /// Inserts a row; its new id comes from the table's sequence and, when a MagicNumber is given, is kept in it.
    /// </summary>
    public class InstructionInsert : Instruction
    {
        public Field[] Fields { get; private set; }
        public MagicNumber MagicNumber { get; private set; }

        public InstructionInsert(string Table, params Field[] Fields)
        {
            this.Table = Table;
            this.Fields = Fields;
        }

        public InstructionInsert(string Table, MagicNumber MagicNumber, params Field[] Fields)
            : this(Table, Fields)
        {
            this.MagicNumber = MagicNumber;
        }
    }
}
