/*
 * Builds the main window's menu from plugin entries once, at construction. Behaviour entries go to
 * the shared PluginComportement.Comportements list and never get a menu item. Any other entry is
 * added only when the current rights contain all of its rights. Each entry's '|'-separated path is
 * walked level by level, reusing items with the same text, so entries that share a prefix share
 * submenus.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using LienSGBDM;
using PlugIns;

namespace Enterprise
{
    /// <summary>
    /// The main window: its menu holds the entries of the plugins whose licence rights are granted; the plugins'
    /// behaviours are kept for the screens they name.
    /// </summary>
    public class FenetrePrincipale : AvForm.VForm
    {
        public readonly MenuStrip Menu = new MenuStrip();

        public FenetrePrincipale(IEnumerable<Plugin> Plugins)
        {
            Text = "Enterprise";
            Width = 900;
            Height = 600;
            MainMenuStrip = Menu;
            Controls.Add(Menu);
            // Items are appended, so the order of the plugins and of their entries sets the menu's
            // order.
            foreach (Plugin p in Plugins)
                foreach (PluginEntry e in p.Entries)
                    if (e is PlugIns.Addons.PluginComportement)
                        PlugIns.Addons.PluginComportement.Comportements.Add((PlugIns.Addons.PluginComportement)e);
                    else if (SGBDM.Replicateur.CurrentRights.ContainsAll(e.Rights))
                        AjouteEntree(e);
        }

        private void AjouteEntree(PluginEntry Entree)
        {
            // For example, "&Internet|&Sites Internet" finds or creates the top item "&Internet",
            // then finds or creates "&Sites Internet" under it.
            string[] chemin = Entree.Menu.Split('|');
            ToolStripItemCollection items = Menu.Items;
            for (int i = 0; i < chemin.Length - 1; i++)
                items = SousMenu(items, chemin[i]).DropDownItems;
            string dernier = chemin[chemin.Length - 1];
            // An empty last segment, from a path ending in '|' or an empty path, adds a separator
            // instead of a clickable item.
            if (dernier == "")
                items.Add(new ToolStripSeparator());
            else
                SousMenu(items, dernier).Click += delegate { Entree.Execute(this); };
        }

        private static ToolStripMenuItem SousMenu(ToolStripItemCollection Items, string Texte)
        {
            // Matching is on the exact text, '&' included; separators and other item types are
            // skipped.
            foreach (ToolStripItem i in Items)
                if (i is ToolStripMenuItem && i.Text == Texte)
                    return (ToolStripMenuItem)i;
            ToolStripMenuItem m = new ToolStripMenuItem(Texte);
            Items.Add(m);
            return m;
        }
    }
}
