namespace GestionVte.Bons
{
    /// <summary>
    /// Un bon (avoir, bon d'achat) émis ou rendu par une vente
    /// </summary>
    public class MetierBon
    {
        public string Code = "";
        public decimal Montant;

        public string GetBonCode()
        {
            return Code;
        }
    }
}
