
namespace InfosReaders
{
    /// <summary>
    /// The currency of a store.
    /// </summary>
    public class Monnaie
    {
        public string Symbole = LoadResources.LoadPack.CurrentCulture.NumberFormat.CurrencySymbol;
    }
}
