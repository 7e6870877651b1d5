using System.Globalization;

namespace RepCommon
{
    /// <summary>
    /// The constants shared by the program and the replication server.
    /// </summary>
    public static class Constantes
    {
        /// <summary>
        /// Priority of a batch of replication instructions.
        /// </summary>
        public enum RepPriorities
        {
            SansPriorites,
            LowWithLock,
            P3,
            Normal,
            Important,
            Urgent,
            Realtime
        }

        /// <summary>
        /// Kind of job that sends a batch of replication instructions.
        /// </summary>
        public enum JobTypes
        {
            Client,
            Magasin,
            Logiciel,
            Application,
            User
        }

        /// <summary>
        /// Answer of the replication server.
        /// </summary>
        public enum AnswerCode
        {
            CodeOk,
            CodeErreur
        }

        /// <summary>
        /// A decimal written into SQL text (invariant form); with Quote, between quotes.
        /// </summary>
        public static string SqlConv(decimal Valeur, bool Quote)
        {
            string s = Valeur.ToString(CultureInfo.InvariantCulture);
            return Quote ? "'" + s + "'" : s;
        }
    }
}
