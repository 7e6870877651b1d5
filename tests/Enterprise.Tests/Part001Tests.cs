/*
 * Tests two controls. AvCouleurs shows the chosen colour's name or its components in its label and
 * raises DataChanged on each change, but not when the colour dialog is cancelled. AvCritere steps
 * through the criteria attached to a model with forward and back buttons, wraps round at both
 * ends, and resumes from a criterion picked in its list window. The static constructor connects
 * SGBDM before the first test of the class runs. The criterion test writes its model and criteria
 * straight into the database.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AvTextBox;
using LienSGBDM;
using norteRo.Metier.Mouvement;
using VegaControl;
using Xunit;

namespace Enterprise.Tests
{
    public class Part001Tests
    {
        static Part001Tests()
        {
            SGBDM.Connecter(System.Configuration.ConfigurationManager.ConnectionStrings["Enterprise"].ConnectionString);
        }

        /// <summary>
        /// Subclass that exposes the protected ProcessCmdKey, so a test can send a key as if it
        /// were typed; the empty Message carries no window handle.
        /// </summary>
        private class AvCritereEssai : AvCritere
        {
            public void Touche(Keys k)
            {
                var m = new Message();
                ProcessCmdKey(ref m, k);
            }
        }

        [Fact]
        public void AvCouleurs_AColourSetShowsItsNameAndRaisesDataChanged()
        {
            var c = new AvCouleurs();
            int changements = 0;
            c.DataChanged += delegate { changements++; };

            c.Color = Color.Red;
            Assert.Equal("Red", c.Controls.OfType<VLabel>().Single().Text);
            // A colour with no known name shows its four components, with V for the green part.
            c.Color = Color.FromArgb(255, 1, 2, 3);
            Assert.Equal("A=255, R=1, V=2, B=3", c.Controls.OfType<VLabel>().Single().Text);
            // Two colour changes, two events.
            Assert.Equal(2, changements);
        }

        [Fact]
        public void AvCouleurs_TheSystemDialogCancelledKeepsTheColourUnchanged()
        {
            var c = new AvCouleurs { FenetreWindow = true, Color = Color.Red };
            int changements = 0;
            c.DataChanged += delegate { changements++; };
            // Opening the dialog blocks this thread, so a 200 ms timer ticking inside the modal
            // loop finds the first modal open form and cancels it.
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                var d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal);
                if (d != null) { timer.Stop(); d.DialogResult = DialogResult.Cancel; }
            };
            using (var f = new Form())
            {
                f.Controls.Add(c);
                f.Show();
                timer.Start();
                // Returns only once the dialog has been closed by the timer.
                c.vSelect.PerformClick();
                timer.Stop();
            }
            Assert.Equal(Color.Red, c.Color);
            Assert.Equal(0, changements);
        }

        [Fact]
        public void AvCritere_BrowsesTheCriteriaOfAModelForwardPastTheEndAndBackAndFromThePickedOne()
        {
            long mod = Convert.ToInt64(Outils.Sql("INSERT INTO modele (code_modele) VALUES ('M001') RETURNING no_modele"));
            // One statement per criterion: the CTE inserts the niveau1 label passed as @p1, and
            // the outer insert links its new number to the model passed as @p0.
            foreach (string n in new[] { "ROUGE", "VERT", "BLEU" })
                Outils.Sql("WITH n AS (INSERT INTO niveau1 (libelle) VALUES (@p1) RETURNING no_niveau1) INSERT INTO critmod (no_modele, no_niveau1) SELECT @p0, no_niveau1 FROM n", mod, n);
            var c = new AvCritereEssai();
            using (var f = new Form())
            using (var ctx = new ContexteFrontEnd(new TemplateObjet.ProgressTraitment()))
            {
                f.Controls.Add(c);
                f.Show();
                c.SetModele(MetierModele.LoadFromModele(ctx, mod));
                c.Checked = false;
                // The two browse buttons are told apart only by their icon names.
                var suivant = c.Controls.OfType<VButton>().Single(b => b.ImageFromIconPack == "sqlpc_fast");
                var precedent = c.Controls.OfType<VButton>().Single(b => b.ImageFromIconPack == "sqlpc_slow");

                Assert.Equal("Rouge", c.Libelle);
                // Trace: from Rouge, two forward clicks reach Bleu, a third wraps round to Rouge,
                // and one back click from Rouge wraps to Bleu.
                suivant.PerformClick();
                suivant.PerformClick();
                Assert.Equal("Bleu", c.Libelle);
                suivant.PerformClick();
                Assert.Equal("Rouge", c.Libelle);
                precedent.PerformClick();
                Assert.Equal("Bleu", c.Libelle);
                // Home goes back to the first criterion, so the next forward step gives Vert.
                c.Touche(Keys.Home);
                suivant.PerformClick();
                Assert.Equal("Vert", c.Libelle);

                // a criterion picked in the list of "?": the browsing goes on from it
                c.Controls.OfType<VButton>().Single(b => b.Text == "?").PerformClick();
                // The "?" button opens a SelectCritere owned by the form; index 2 is the third
                // entry, Bleu, and one forward step from it wraps to Rouge.
                var liste = f.OwnedForms.OfType<SelectCritere>().Single();
                liste.Controls.OfType<ListBox>().Single().SelectedIndex = 2;
                liste.AcceptButton.PerformClick();
                Assert.Equal("Bleu", c.Libelle);
                suivant.PerformClick();
                Assert.Equal("Rouge", c.Libelle);
            }
        }
    }
}
