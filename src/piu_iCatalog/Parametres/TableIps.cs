namespace piu_iCatalog.Parametres
{
    /// <summary>
    /// A table of the IPS base, its rows identified by no_table.
    /// </summary>
    public class TableIps
    {
        public string Table { get; private set; }

        public TableIps(string Table)
        {
            this.Table = Table;
        }

        public bool ExisteLaLigne(long Id)
        {
            return LienSGBDM.RequeteSQL.Valeur(string.Format("SELECT 1 FROM {0} WHERE no_{0} = @p0", Table), Id) != null;
        }
    }
}
