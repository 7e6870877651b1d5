namespace norteRo
{
    /// <summary>
    /// "What do you want": what a code read at the till is for.
    /// </summary>
    public class QueVeuxTu
    {
        public enum TAction
        {
            Vente
        }
    }
}
