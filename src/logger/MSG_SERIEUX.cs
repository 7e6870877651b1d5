namespace logger
{
    /// <summary>
    /// How serious an error is.
    /// </summary>
    public enum MSG_SERIEUX
    {
        INFO,
        A_TRAITER,
        GRAVE
    }
}
