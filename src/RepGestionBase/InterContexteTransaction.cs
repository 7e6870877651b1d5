using System;
using RepGestionBase.Replication;

namespace RepGestionBase
{
    /// <summary>
    /// An open transaction of a context: the instructions queued, and the handlers called at its end.
    /// </summary>
    public class InterContexteTransaction
    {
        public event EventHandler<ContexteMetier.ContextEventCommitArgs> EvCloture;

        public Instructions Instructions { get; private set; }

        public InterContexteTransaction()
        {
            Instructions = new Instructions();
        }

        internal void Cloture(ContexteMetier.ContextEventCommitArgs e)
        {
            if (EvCloture != null)
                EvCloture(this, e);
        }
    }
}
