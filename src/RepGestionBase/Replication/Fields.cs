using System.Collections.Generic;

namespace RepGestionBase.Replication
{
    /// <summary>
    /// The fields of one instruction.
    /// </summary>
    public class Fields : List<Field>
    {
    }
}
