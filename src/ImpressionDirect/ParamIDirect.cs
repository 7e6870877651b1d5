namespace ImpressionDirect
{
    /// <summary>
    /// Paramétrage de l'impression directe du poste
    /// </summary>
    public static class ParamIDirect
    {
        public static OptionIDirect OptionIDirect = new OptionIDirect();
    }
}
