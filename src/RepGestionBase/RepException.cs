using logger;
using RepClient;

namespace RepGestionBase
{
    /// <summary>
    /// The replication server refused a batch (error 16777327, with its answer's text).
    /// </summary>
    public class RepException : UEG_Exception
    {
        public RepMessage RepMessage { get; private set; }

        public RepException(RepMessage RepMessage)
            : base(16777327, RepMessage.StrErr)
        {
            this.RepMessage = RepMessage;
        }
    }
}
