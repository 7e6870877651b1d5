/*
 * Opens a new connection on each request from one connection string and builds the database schema
 * once, on first use.
 */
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

        private RepCommon.InfoTables _BaseSchema;

        public RepCommon.InfoTables BaseSchema
        {
            get
            {
                // The schema is read over a connection opened just for it and closed right after.
                if (_BaseSchema == null)
                    using (NpgsqlConnection c = Ouvrir())
                        _BaseSchema = new RepCommon.InfoTables(c);
                return _BaseSchema;
            }
        }

        public NpgsqlConnection Ouvrir()
        {
            NpgsqlConnection c = new NpgsqlConnection(ConnectionString);
            // The connection is returned already open, and the caller disposes of it.
            c.Open();
            return c;
        }
    }
}
