namespace GraphStat
{
    /// <summary>
    /// How a series is drawn: a line, or bars (Char).
    /// </summary>
    public enum TypeGraphSerie
    {
        Line,
        Char
    }
}
