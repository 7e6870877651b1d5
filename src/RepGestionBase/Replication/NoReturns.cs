using System.Collections.Generic;
using TemplateObjet;

namespace RepGestionBase.Replication
{
    /// <summary>
    /// The answer of the replication server to a batch: the ids given to the rows it inserted.
    /// </summary>
    public class NoReturns : SerializableXml<NoReturns>
    {
        public List<long> Ids = new List<long>();
    }
}
