using RepGestionBase;
using TemplateObjet;

namespace LienSGBDM
{
    /// <summary>
    /// The business context of the windows: the program's database, the connected user, the given task.
    /// </summary>
    public class ContexteFrontEnd : ContexteMetier
    {
        public ContexteFrontEnd(ProgressTraitment ProgressTraitment)
            : base(SGBDM.ListeConnexions, ProgressTraitment)
        {
        }
    }
}
