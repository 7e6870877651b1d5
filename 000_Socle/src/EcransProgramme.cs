using PlugIns;

namespace Enterprise
{
    /// <summary>
    /// The main window's entries for the screens of the program that no plugin opens.
    /// </summary>
    public class EcransProgramme : Plugin
    {
        protected override string GetName()
        {
            return "Enterprise";
        }

        protected override int GetPriority()
        {
            return 0;
        }

        protected override PluginEntry[] GetEntries()
        {
            return new PluginEntry[]
            {
                new AvForm.VFormPluginEntry("", "&Outils|Tâches planifiées|&Arguments d'une tâche", "", typeof(RepGestionBase.Utilitaire.TacheCron.FenetreArgumentsTache), null),
            };
        }
    }
}
