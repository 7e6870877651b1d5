namespace RepGestionBase.Utilitaire.TacheCron
{
    /// <summary>
    /// The settings control of a scheduled task: it shows the task's XML arguments and gives them back.
    /// </summary>
    public interface ICronConfControl
    {
        /// <summary>
        /// Shows the arguments ("" for a new task).
        /// </summary>
        void LoadFromString(string XML);

        /// <summary>
        /// The arguments as XML; "" when a field is wrong (the control shows it).
        /// </summary>
        string SaveToString();

        /// <summary>
        /// Called once the arguments are saved, with the profile of the user.
        /// </summary>
        void PostData(string NoProfil);
    }
}
