namespace RepGestionBase.Replication
{
    /// <summary>
    /// A column and its value in an instruction; the value "%nil%" stands for NULL.
    /// </summary>
    public class Field
    {
        public const string Nil = "%nil%";

        public string Colonne { get; private set; }
        public object Valeur { get; private set; }

        public Field(string Colonne, object Valeur)
        {
            this.Colonne = Colonne;
            this.Valeur = Valeur;
        }
    }
}
