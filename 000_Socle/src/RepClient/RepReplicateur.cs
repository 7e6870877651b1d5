using RepCommon;

namespace RepClient
{
    /// <summary>
    /// The answer codes of the replication server, as the client names them.
    /// </summary>
    public static class RepReplicateur
    {
        /// <summary>
        /// The batch was applied.
        /// </summary>
        public const Constantes.AnswerCode Ok = Constantes.AnswerCode.CodeOk;
    }

    public static class RepClientCode
    {
        /// <summary>
        /// The batch reached the replication server and was applied.
        /// </summary>
        public const Constantes.AnswerCode RaiseReplicateur = Constantes.AnswerCode.CodeOk;
    }
}
