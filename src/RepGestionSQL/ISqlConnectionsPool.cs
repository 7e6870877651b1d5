using Npgsql;

namespace RepGestionSQL
{
    /// <summary>
    /// The pool of connections to the program's database.
    /// </summary>
    public interface ISqlConnectionsPool
    {
        string ConnectionString { get; }

        /// <summary>
        /// The schema of the database.
        /// </summary>
        RepCommon.InfoTables BaseSchema { get; }

        /// <summary>
        /// An open connection; the caller disposes of it.
        /// </summary>
        NpgsqlConnection Ouvrir();
    }
}
