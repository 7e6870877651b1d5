namespace RepGestionBase.Replication
{
    /// <summary>
    /// Updates the rows matching a condition ("col = value AND ..."), or inserts one with those values if none matches.
    /// </summary>
    public class InsertOrUpdateWhere : Instruction
    {
        public Field[] Fields { get; private set; }
        public string Where { get; private set; }

        public InsertOrUpdateWhere(string Table, FieldValue Field, string Where)
        {
            this.Table = Table;
            Fields = new Field[] { Field };
            this.Where = Where;
        }
    }
}
