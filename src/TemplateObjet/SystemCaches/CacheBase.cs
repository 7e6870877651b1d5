namespace TemplateObjet.SystemCaches
{
    /// <summary>
    /// Cache of values read once from the system tables.
    /// </summary>
    public class CacheBase
    {
    }
}
