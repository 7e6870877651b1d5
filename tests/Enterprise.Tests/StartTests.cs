/*
 * Tests the main window and program entry: a stub plugin supplies menu entries for a window to
 * build, and the test inspects the resulting menu; the program tests call Main in example mode and
 * resolve each example name to a form type.
 */
using System.Linq;
using System.Windows.Forms;
using IOLicence;
using Xunit;

namespace Enterprise.Tests
{
    public class StartTests
    {
        private class PluginEssai : PlugIns.Plugin
        {
            protected override string GetName() { return "Essai"; }
            protected override int GetPriority() { return 1; }
            protected override PlugIns.PluginEntry[] GetEntries()
            {
                // The paths split menu levels at "|", so all three entries land under "&Outils";
                // only the last one lists a required right.
                return new PlugIns.PluginEntry[]
                {
                    new AvForm.VFormPluginEntry("", "&Outils|&Libre", "", typeof(Form), null),
                    new AvForm.PluginMenuSeparator("&Outils|", null),
                    new AvForm.VFormPluginEntry("", "&Outils|&Payant", "", typeof(Form), new[] { CSTRights.Ecran_ChiffreAffaire }),
                };
            }
        }

        [Fact]
        public void MainWindow_BuildsTheMenuPathsAndHidesTheEntriesWithoutTheirRight()
        {
            using (var f = new FenetrePrincipale(new PlugIns.Plugin[] { new PluginEssai() }))
            {
                // Single fails the test if "&Outils" is missing or appears twice at the top level.
                var outils = (ToolStripMenuItem)f.Menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Outils");
                var items = outils.DropDownItems.Cast<ToolStripItem>().ToList();
                // Expects two items because the entry needing Ecran_ChiffreAffaire should be left
                // out.
                Assert.Equal(2, items.Count);
                Assert.Equal("&Libre", items[0].Text);
                Assert.IsType<ToolStripSeparator>(items[1]);
            }
        }

        [Fact]
        public void Exemple_OpensOnlyTheExampleWindowsAndRefusesAScreenBehindItsLicence()
        {
            Assert.Equal(2, Program.Main(new[] { "--exemple", "Objectif.SaisieObjectifsMagasin" }));
            // GetType with true throws on an unknown name, so a misspelt example fails instead of
            // yielding null.
            Assert.All(Program.Exemples, n => Assert.True(typeof(Form).IsAssignableFrom(typeof(Program).Assembly.GetType(n, true))));
        }
    }
}
