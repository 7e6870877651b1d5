namespace RepMetier
{
    /// <summary>
    /// The condition that selects the rows of a table to load.
    /// </summary>
    public class ChampWhere
    {
        public string Table { get; private set; }
        public string Where { get; private set; }

        /// <summary>
        /// The values of the parameters @p0, @p1... of the condition.
        /// </summary>
        public object[] Valeurs { get; private set; }

        public ChampWhere(string Table, string Where, params object[] Valeurs)
        {
            this.Table = Table;
            this.Where = Where;
            this.Valeurs = Valeurs;
        }
    }
}
