/*
 * Declares a plugin with priority 0 whose entries add program screens to the main window's menu.
 * It has two window entries and two record entries, and each record entry's query fills its list.
 * In a menu path, '|' separates levels and '&' marks the access key.
 */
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
            // The catalogue query puts a null-id "(Nouveau catalogue)" row first, then the type 4
            // sites not in quarantine, sorted by label. The websites query lists every other type.
            // Rows put in quarantine by Delete.SiteInternet drop out of both lists.
            return new PluginEntry[]
            {
                new AvForm.VFormPluginEntry("", "&Outils|Tâches planifiées|&Arguments d'une tâche", "", typeof(RepGestionBase.Utilitaire.TacheCron.FenetreArgumentsTache), null),
                new AvForm.VFormPluginEntry("", "&Ventes|&Caisse NF525", "", typeof(Ventes.FenetreVenteNF525), null),
                new TemplateRecord.RecordPluginEntry("&Internet|&Catalogues Web", typeof(iCatalog.ManageWebsites.WebCatalogModif),
                    "SELECT NULL AS no_si_site, '(Nouveau catalogue)' AS libelle UNION ALL (SELECT no_si_site, libelle FROM si_site WHERE site_type = 4 AND quarantaine = 0 ORDER BY libelle)", null),
                new TemplateRecord.RecordPluginEntry("&Internet|&Sites Internet", typeof(iCatalog.ManageWebsites.WebsiteModif),
                    "SELECT no_si_site, libelle FROM si_site WHERE site_type <> 4 AND quarantaine = 0 ORDER BY libelle", null),
            };
        }
    }
}
