using RepCommon;

namespace RepClient
{
    /// <summary>
    /// An answer of the replication server: its code, and its text (the answer's XML, or the error).
    /// </summary>
    public class RepMessage
    {
        public Constantes.AnswerCode AnswerCode { get; set; }
        public string StrErr { get; set; }
    }
}
