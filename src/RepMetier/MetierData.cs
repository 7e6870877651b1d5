namespace RepMetier
{
    /// <summary>
    /// A data object of a business class, over one row.
    /// </summary>
    public class MetierData
    {
        protected TClassTable _Table;

        public MetierData(TClassTable Table)
        {
            _Table = Table;
        }
    }
}
