namespace MVT
{
    /// <summary>
    /// Le mouvement de stock des commandes client
    /// </summary>
    public static class MetierCde
    {
        public static string GetCode()
        {
            return "CDE";
        }
    }
}
