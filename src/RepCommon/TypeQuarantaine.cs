namespace RepCommon
{
    /// <summary>
    /// The state of a row: in use, waiting to be purged (replication, column quarantaine = 1), or neutralised.
    /// </summary>
    public enum TypeQuarantaine
    {
        Aucune = 0,
        normal = 0,
        _NC = 0,
        replication = 1,
        Neutralisation = 2
    }
}
