namespace UnitValue
{
    /// <summary>
    /// Une quantité et son unité
    /// </summary>
    public class ValeurAvecUnit
    {
        public decimal Value;
        public string Unit = "";
    }
}
