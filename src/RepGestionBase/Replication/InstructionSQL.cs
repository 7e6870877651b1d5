namespace RepGestionBase.Replication
{
    /// <summary>
    /// A write given as SQL text, its values as the parameters @p0, @p1...
    /// </summary>
    public class InstructionSQL : Instruction
    {
        public string Sql { get; private set; }
        public object[] Valeurs { get; private set; }

        public InstructionSQL(string Sql, params object[] Valeurs)
        {
            this.Sql = Sql;
            this.Valeurs = Valeurs;
        }
    }
}
