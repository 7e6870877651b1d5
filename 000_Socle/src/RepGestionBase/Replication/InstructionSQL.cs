namespace RepGestionBase.Replication
{
    /// <summary>
    /// A write given as SQL text.
    /// </summary>
    public class InstructionSQL : Instruction
    {
        public string Sql { get; private set; }

        public InstructionSQL(string Sql)
        {
            this.Sql = Sql;
        }
    }
}
