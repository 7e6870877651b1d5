using System;
using RepGestionBase;

namespace RepMetier
{
    /// <summary>
    /// Given to the handlers of a business class's events: the context it works in.
    /// </summary>
    public class ContexteMetierEventArgs : EventArgs
    {
        public ContexteMetier ContexteMetier { get; private set; }

        public ContexteMetierEventArgs(ContexteMetier ContexteMetier)
        {
            this.ContexteMetier = ContexteMetier;
        }
    }

    /// <summary>
    /// Given to the handlers of the end of a load.
    /// </summary>
    public class ContexteMetierForLoadEventArgs : ContexteMetierEventArgs
    {
        public ContexteMetierForLoadEventArgs(ContexteMetier ContexteMetier)
            : base(ContexteMetier)
        {
        }
    }
}
