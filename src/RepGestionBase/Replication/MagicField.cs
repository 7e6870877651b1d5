namespace RepGestionBase.Replication
{
    /// <summary>
    /// A column holding the id of a row that gets it in the same batch (given by its MagicNumber).
    /// </summary>
    public class MagicField : Field
    {
        public MagicNumber MagicNumber { get; private set; }
        public string Table { get; private set; }

        public MagicField(string Colonne, string Table, MagicNumber MagicNumber)
            : base(Colonne, MagicNumber)
        {
            this.Table = Table;
            this.MagicNumber = MagicNumber;
        }
    }
}
