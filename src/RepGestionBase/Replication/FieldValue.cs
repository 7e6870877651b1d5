namespace RepGestionBase.Replication
{
    /// <summary>
    /// A column and its value, for the writes that find their row by a condition.
    /// </summary>
    public class FieldValue : Field
    {
        public FieldValue(string Colonne, object Valeur)
            : base(Colonne, Valeur)
        {
        }
    }
}
