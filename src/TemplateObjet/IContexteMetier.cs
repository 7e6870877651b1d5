namespace TemplateObjet
{
    /// <summary>
    /// A business context: the database connection and the work done through it.
    /// </summary>
    public interface IContexteMetier
    {
    }
}
