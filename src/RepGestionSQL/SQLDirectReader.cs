using Npgsql;
using TemplateObjet;

namespace RepGestionSQL
{
    /// <summary>
    /// Runs one query on the pool and hands its rows, before the first one, to the DatasTraitment handlers.
    /// </summary>
    public class SQLDirectReader
    {
        public delegate void DataTraitmentEventHandler(SQLDirectReader Reader, SQLReaderResult SqlDataResult);

        public event DataTraitmentEventHandler DatasTraitment;

        private readonly ISqlConnectionsPool _Pool;
        private readonly string _Sql;
        private ProgressTraitment _Source;

        public SQLDirectReader(ISqlConnectionsPool Pool, string Sql)
        {
            _Pool = Pool;
            _Sql = Sql;
        }

        /// <summary>
        /// Stops the reading when its task was cancelled.
        /// </summary>
        public void CancelCheck()
        {
            if (_Source != null)
                _Source.CancelCheck();
        }

        public void Execute(ProgressTraitment Source)
        {
            _Source = Source;
            using (NpgsqlConnection c = _Pool.Ouvrir())
            using (NpgsqlCommand cmd = new NpgsqlCommand(_Sql, c))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                if (DatasTraitment != null)
                    DatasTraitment(this, new SQLReaderResult(r));
            }
        }
    }
}
