/*
 * Tests the ControlCode search field: a barcode linked to one article, a name matching several
 * clients resolved through the Ambiguite window, an unknown code with a wrong check key, and the
 * Return key starting a search. Cherche hosts the field in a window and starts the search by code
 * or by key. It then pumps messages for up to three seconds while a timer accepts any Ambiguite
 * window, and returns the EvRechercheTerminee arguments, or null if none came. The last test
 * checks that PluginLectureCode, registered through a plug-in given to FenetrePrincipale, sends
 * keys typed on the screen it names to that screen's code field.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using LectureCodeBarres;
using LienSGBDM;
using norteRo;
using Npgsql;
using Xunit;
using static Enterprise.Tests.Outils;

namespace Enterprise.Tests
{
    public class Part004Tests
    {
        static Part004Tests()
        {
            SGBDM.Connecter(ConfigurationManager.ConnectionStrings["Enterprise"].ConnectionString);
        }

        // Shows a window holding the field, runs the search, pumps the messages until it is over.
        private static EventArgsSelect Cherche(ControlCode Champ, string Code, Action<Form> PendantLaRecherche = null)
        {
            EventArgsSelect fin = null;
            var f = new AvForm.VForm();
            f.Controls.Add(Champ);
            // A second focusable control, so the check that the field keeps the focus means
            // something.
            f.Controls.Add(new TextBox { Top = 40 });
            f.Show();
            Champ.Focus();
            // Attached before the search starts, so a search that ends during the call is still
            // caught.
            Champ.EvRechercheTerminee += (s, e) => fin = e;
            if (Code != null)
                Champ.RechercheParCode(Code);
            else // the key that ends a scan
                typeof(Control).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(Champ, new object[] { new Message(), Keys.Return });
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                var a = Application.OpenForms.OfType<Ambiguite>().FirstOrDefault();
                if (a != null) { timer.Stop(); a.AcceptButton.PerformClick(); }
            };
            timer.Start();
            // Stops once the event has fired or after three seconds; a search that never ends
            // leaves fin null, which the wrong key test expects.
            for (var t = DateTime.Now; fin == null && DateTime.Now - t < TimeSpan.FromSeconds(3); )
                Application.DoEvents();
            timer.Stop();
            // Runs while the window is still open, so the callback can read its controls and the
            // field's focus.
            if (PendantLaRecherche != null)
                PendantLaRecherche(f);
            f.Close();
            return fin;
        }

        [Fact]
        public void ControlCode_ABarcodeFoundOnceEndsTheSearchWithItsArticle()
        {
            long mod = Convert.ToInt64(Sql("INSERT INTO modele (code_modele, libelle) VALUES ('M004', 'Chemise') RETURNING no_modele"));
            long crit = Convert.ToInt64(Sql("INSERT INTO critmod (no_modele, libelle) VALUES (@p0, 'Rouge') RETURNING no_critmod", mod));
            long code = Convert.ToInt64(Sql("INSERT INTO code (code, type) VALUES ('3000000000017', 0) RETURNING no_code"));
            // The code is linked through critcode to one criterion of one model, so the search has
            // a single match.
            Sql("INSERT INTO critcode (no_code, no_critmod) VALUES (@p0, @p1)", code, crit);

            var r = Cherche(new ControlCode(), "3000000000017");

            var article = Assert.IsType<RetourArticle>(r.Parametre);
            Assert.Equal("M004", article.Code_Modele);
            Assert.Equal(crit, article.No_CritMod);
        }

        [Fact]
        public void ControlCode_ANameOfSeveralClientsOpensAmbiguiteAndThePickEndsTheSearch()
        {
            Sql("INSERT INTO membre (nom, prenom) VALUES ('Ambigu', 'Anne'), ('Ambigu', 'Paul')");
            var champ = new ControlCode { TypeRecherche = TypeRecherche.Client };

            var r = Cherche(champ, "ambigu");

            var client = Assert.IsType<RetourClient>(r.Parametre);
            Assert.Equal("Ambigu", client.Nom);
        }

        [Fact]
        public void ControlCode_AnUnknownCodeWithAWrongEanKeyShowsTheKeyAndKeepsTheFocus()
        {
            // The VerifeCle row is read only when a ParamsValues is built, so a new one is
            // installed for this test and the previous one is put back afterwards.
            Sql("INSERT INTO parametre (utilisateur, cle, valeur) VALUES (@p0, 'VerifeCle', 'True')", Parametre.Params.UserLocal);
            var avant = Parametre.CurrentUser.Params;
            Parametre.CurrentUser.Params = new Parametre.ParamsValues(Parametre.Params.UserLocal);
            var champ = new ControlCode();
            string erreur = null;
            bool garde = false;

            var r = Cherche(champ, "4000000000010", f =>
            {
                erreur = f.Controls.OfType<AvForm.VCtrlHotSpot>().Single().Text;
                garde = champ.Focused;
            });

            // Restored before the assertions, so a failing check does not leave the setting in
            // force.
            Parametre.CurrentUser.Params = avant;
            Sql("DELETE FROM parametre WHERE cle = 'VerifeCle'");
            Assert.Null(r);
            Assert.Equal("Erreur 150994960 : 3", erreur);
            Assert.True(garde);
        }

        [Fact]
        public void ControlCode_ReturnStartsTheSearchAsTabDoes()
        {
            Sql("INSERT INTO membre (nom, prenom) VALUES ('Retourne', 'Rémi')");
            // With the text preset, a null code makes Cherche send Return instead of calling
            // RechercheParCode.
            var champ = new ControlCode { TypeRecherche = TypeRecherche.Client, Text = "retourne" };

            var r = Cherche(champ, null);

            Assert.Equal("Retourne", Assert.IsType<RetourClient>(r.Parametre).Nom);
        }

        private class EcranCaisse : AvForm.VForm
        {
            public readonly ControlCode Champ = new ControlCode();
            public readonly Button Bouton = new Button { Top = 40 };
            public EcranCaisse() { Controls.Add(Champ); Controls.Add(Bouton); }
            /// <summary>
            /// Raises the key press on the form itself, not on the focused control.
            /// </summary>
            public void Touche(char c) { OnKeyPress(new KeyPressEventArgs(c)); }
        }

        private class PluginCaisse : PlugIns.Plugin
        {
            protected override string GetName() { return "Caisse"; }
            protected override int GetPriority() { return 1; }
            /// <summary>
            /// The entry names EcranCaisse as the screen that gets the reader.
            /// </summary>
            protected override PlugIns.PluginEntry[] GetEntries() { return new PlugIns.PluginEntry[] { new PluginLectureCode(typeof(EcranCaisse)) }; }
        }

        [Fact]
        public void PluginLectureCode_TheScreenItNamesGetsTheReader()
        {
            using (new FenetrePrincipale(new PlugIns.Plugin[] { new PluginCaisse() }))
            using (var ecran = new EcranCaisse())
            {
                ecran.Show();
                // The focus is on the button, yet the typed '3' must land in the code field, which
                // then holds the focus.
                ecran.Bouton.Focus();
                ecran.Touche('3');
                Assert.Equal("3", ecran.Champ.Text);
                Assert.True(ecran.Champ.Focused);
            }
        }
    }
}
