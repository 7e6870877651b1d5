using System.Globalization;

namespace InfosReaders
{
    /// <summary>
    /// The currency of a store.
    /// </summary>
    public class Monnaie
    {
        public string Symbole = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
    }
}
