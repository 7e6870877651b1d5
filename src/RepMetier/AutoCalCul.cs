namespace RepMetier
{
    /// <summary>
    /// A column of a row computed when the row is written.
    /// </summary>
    public abstract class AutoCalCul
    {
        public string Colonne { get; private set; }

        protected AutoCalCul(string Colonne)
        {
            this.Colonne = Colonne;
        }

        internal abstract void Calcul(TClassTable Ligne);
    }
}
