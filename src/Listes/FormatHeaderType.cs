namespace Listes
{
    /// <summary>
    /// The formats that AutoFormat gives a column.
    /// </summary>
    public enum FormatHeaderType
    {
        Monetaire
    }
}
