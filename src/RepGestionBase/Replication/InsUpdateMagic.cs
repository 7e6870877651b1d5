namespace RepGestionBase.Replication
{
    /// <summary>
    /// Updates the row of the given id (or of the given MagicNumber, inserted earlier in the batch).
    /// </summary>
    public class InsUpdateMagic : InstructionUpdate
    {
        public InsUpdateMagic(string Table, Field Field, long Id)
            : base(Table, new Field[] { Field }, Id.ToString())
        {
        }

        public InsUpdateMagic(string Table, Field[] Fields, long Id)
            : base(Table, Fields, Id.ToString())
        {
        }

        public InsUpdateMagic(string Table, Field[] Fields, string Id)
            : base(Table, Fields, Id)
        {
        }

        public InsUpdateMagic(string Table, Field[] Fields, MagicNumber MagicNumber)
            : base(Table, Fields, MagicNumber)
        {
        }
    }
}
