using Npgsql;

namespace LienSGBDM
{
    /// <summary>
    /// The program's gateway to its database and to the replication server.
    /// </summary>
    public static class SGBDM
    {
        public static string ConnectionString { get; private set; }

        public static readonly Replicateur Replicateur = new Replicateur();

        /// <summary>
        /// Points the program at its database and checks that it answers.
        /// </summary>
        public static void Connecter(string ConnectionString)
        {
            using (NpgsqlConnection c = new NpgsqlConnection(ConnectionString))
                c.Open();
            SGBDM.ConnectionString = ConnectionString;
        }
    }
}
