namespace DesignProgress
{
    /// <summary>
    /// A piece of work given a Traitment.
    /// </summary>
    public delegate void WorkEvent(Traitment t);
}
