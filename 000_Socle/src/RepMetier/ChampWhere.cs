namespace RepMetier
{
    /// <summary>
    /// The condition that selects the rows of a table to load.
    /// </summary>
    public class ChampWhere
    {
        public string Table { get; private set; }
        public string Where { get; private set; }

        public ChampWhere(string Table, string Where)
        {
            this.Table = Table;
            this.Where = Where;
        }
    }
}
