namespace ImpressionDirect.Afficheur
{
    /// <summary>
    /// Une ligne à montrer sur l'afficheur client
    /// </summary>
    public class DonneeVente
    {
        public bool Total;
        public string Symbole = "";
        public decimal PrixTotal;
        public string Text = "";
    }
}
