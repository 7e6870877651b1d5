namespace RepCommon
{
    /// <summary>
    /// How the cells of a list's column are written.
    /// </summary>
    public enum ColumnCasing
    {
        Normal,
        Upper,
        Date,
        Monetaire,
        Pourcentage,
        Procedure
    }
}
