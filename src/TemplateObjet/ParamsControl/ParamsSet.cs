using TemplateObjet.SystemCaches;

namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// The set of the program's parameters, read through the system cache that it is given.
    /// </summary>
    public class ParamsSet
    {
        private readonly CacheBase _Cache;

        public ParamsSet(CacheBase Cache)
        {
            _Cache = Cache;
        }
    }
}
