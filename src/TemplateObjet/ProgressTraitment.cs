namespace TemplateObjet
{
    /// <summary>
    /// The progress and cancellation handle of a task.
    /// </summary>
    public class ProgressTraitment
    {
        public ProgressStats Stats { get; private set; }

        /// <summary>
        /// Set when the user asked the task to stop.
        /// </summary>
        public bool Annule { get; set; }

        public ProgressTraitment()
        {
            Stats = new ProgressStats();
        }

        /// <summary>
        /// Throws CancelException when the task was cancelled.
        /// </summary>
        public void CancelCheck()
        {
            if (Annule)
                throw new CancelException();
        }
    }
}
