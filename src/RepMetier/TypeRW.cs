namespace RepMetier
{
    /// <summary>
    /// Whether a column (or a list of rows) is only read, or also written back.
    /// </summary>
    public enum TypeRW
    {
        ReadWrite = 0,
        Read = 1,
        Lecture = Read
    }
}
