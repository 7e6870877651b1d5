namespace RepCommon
{
    /// <summary>
    /// A transformation of the values given to a formatting procedure.
    /// </summary>
    public interface IDonneeTransform
    {
    }
}
