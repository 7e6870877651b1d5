namespace TemplateObjet
{
    /// <summary>
    /// One step of a task, as shown to the user.
    /// </summary>
    public class ProgressStep
    {
        public string Title { get; private set; }
        public string Description { get; private set; }
        public bool Compteur { get; private set; }

        public ProgressStep(string Title, string Description, bool Compteur)
        {
            this.Title = Title;
            this.Description = Description;
            this.Compteur = Compteur;
        }
    }
}
