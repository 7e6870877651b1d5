using Npgsql;

namespace RepGestionSQL
{
    /// <summary>
    /// The connections to one PostgreSQL database (Npgsql pools them).
    /// </summary>
    public class SqlConnectionsPool : ISqlConnectionsPool
    {
        public string ConnectionString { get; private set; }

        public SqlConnectionsPool(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        public NpgsqlConnection Ouvrir()
        {
            NpgsqlConnection c = new NpgsqlConnection(ConnectionString);
            c.Open();
            return c;
        }
    }
}
