using RepGestionSQL;
using TemplateObjet;

namespace RepGestionBase
{
    /// <summary>
    /// The context of the scheduled tasks, run on the server side.
    /// </summary>
    public class ContexteReplicateur : ContexteMetier
    {
        public ContexteReplicateur(ISqlConnectionsPool Pool, ProgressTraitment ProgressTraitment)
            : base(Pool, ProgressTraitment)
        {
        }
    }
}
