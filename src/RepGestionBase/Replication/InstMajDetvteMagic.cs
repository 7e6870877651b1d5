namespace RepGestionBase.Replication
{
    /// <summary>
    /// Applies one sale detail line (detvte) to the stock: the article's stock goes down by the quantity sold, the line
    /// is marked TypesMaj.Automatic and its sales day counts one more line applied (entvte.n_maj). A line already
    /// applied is left as it is.
    /// </summary>
    public class InstMajDetvteMagic : Instruction
    {
        /// <summary>
        /// The automatic correction asked with the update, for the articles of a sub-family.
        /// </summary>
        public class StuctureCorrection
        {
            public long No_Sous_Famille;
            public bool Actif;
        }

        public long No_Detvte { get; private set; }

        public StuctureCorrection _StuctureCorrection;

        public InstMajDetvteMagic(long No_Detvte)
        {
            Table = "detvte";
            this.No_Detvte = No_Detvte;
        }
    }
}
