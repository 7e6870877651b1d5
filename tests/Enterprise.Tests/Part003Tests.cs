/*
 * Drives the web site editing screens through RecordForm against a real database. The tests cover
 * creating, renaming and deleting a web catalogue, saving the HMAC field, clearing the conversion
 * target, and converting a site's publications into the shop databases reached through
 * SqlPrestaShop and SqlWelcome, followed by checks on the conversion report. Rows are inserted
 * with Sql before a screen opens and read back after it closes. The Repondre timer answers windows
 * that a click opens modally, and Attendre waits for steps that finish later, each wait bounded at
 * 20 seconds.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using iCatalog.ManageWebsites;
using LienSGBDM;
using Npgsql;
using piu_iCatalog.GestionCdes;
using piu_iCatalog.Parametres;
using TemplateRecord;
using Xunit;
using static Enterprise.Tests.Outils;

namespace Enterprise.Tests
{
    public class Part003Tests
    {
        /// <summary>
        /// SGBDM is connected in the constructor, so before every test, because xUnit builds one
        /// instance per test.
        /// </summary>
        public Part003Tests()
        {
            SGBDM.Connecter(Outils.Cs);
        }

        private static object SqlPrestaShop(string sql, params object[] args)
        {
            var b = new NpgsqlConnectionStringBuilder(Outils.Cs);
            // Same server and credentials, with _prestashop appended to the database name, so a
            // database named X becomes X_prestashop; SqlWelcome does the same with _welcome.
            b.Database += "_prestashop";
            return SqlSur(b.ConnectionString, sql, args);
        }

        private static object SqlWelcome(string sql, params object[] args)
        {
            var b = new NpgsqlConnectionStringBuilder(Outils.Cs);
            b.Database += "_welcome";
            return SqlSur(b.ConnectionString, sql, args);
        }

        /// <summary>Answers the windows that show while the test waits: message boxes with OK, the others by Repondre.</summary>
        private static Timer Repondre(Func<Form, bool> Autre)
        {
            var t = new Timer { Interval = 50 };
            t.Tick += delegate
            {
                // Every 50 ms all open forms are checked. The collection is copied first because
                // setting DialogResult can close a form while the loop runs.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f.GetType().Name.Contains("MessageBox"))
                        f.DialogResult = DialogResult.OK;
                    else if (Autre != null && Autre(f))
                        f.DialogResult = DialogResult.OK;
            };
            t.Start();
            // The caller disposes the timer, which stops it, as the using blocks here do.
            return t;
        }

        private static RecordForm Ouvrir(RecordSQLObject record, object reference)
        {
            // The reference is passed as text; the creation test passes null.
            var f = new RecordForm(record, reference == null ? null : reference.ToString());
            f.Show();
            // One DoEvents lets the form handle its pending load messages before the caller reads
            // its fields.
            Application.DoEvents();
            return f;
        }

        [Fact]
        public void WebCatalog_CreatedBehindTheLicenceCheck_EmptyNameRefused_RenamedThenQuarantined()
        {
            // A new typecarte row is inserted so that its number bounds from above the one the
            // catalogue receives.
            long typecarte = Convert.ToInt64(Sql("INSERT INTO typecarte DEFAULT VALUES RETURNING no_typecarte"));
            var creation = new WebCatalogModif();
            // no_typecarte_bidon is set through reflection to the smallest typecarte number, as
            // text, before Enregistrer saves without any window.
            creation.GetType().GetField("no_typecarte_bidon", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(creation, Convert.ToString(Sql("SELECT MIN(no_typecarte) FROM typecarte")));
            Champ<TextBox>(creation, "vTextBoxNomSite").Text = "Catalogue été";
            Assert.True(creation.Enregistrer());
            // The new site is found by its stored values: type 4, title equal to the name and
            // quarantaine 0; max picks the highest number if several rows match.
            long id = Convert.ToInt64(Sql("SELECT max(no_si_site) FROM si_site WHERE libelle = 'Catalogue été' AND site_type = 4 AND title = 'Catalogue été' AND quarantaine = 0"));
            Assert.True(Convert.ToInt64(Sql("SELECT no_typecarte FROM si_site WHERE no_si_site = @p0", id)) <= typecarte);

            using (var f = Ouvrir(new WebCatalogModif(), id))
            {
                var nom = Champ<TextBox>(f.Record, "vTextBoxNomSite");
                Assert.Equal("Catalogue été", nom.Text);
                // A name of only a space is refused: the form stays open and shows the error
                // label.
                nom.Text = " ";
                f.vValider.PerformClick();
                Assert.False(f.IsDisposed);
                Assert.Contains(f.Controls.OfType<Label>(), l => l.Text == "Erreur 150994945");
                nom.Text = "Catalogue hiver";
                f.vValider.PerformClick();
                // A valid name closes the form with OK, and the new name reaches libelle.
                Assert.Equal(DialogResult.OK, f.DialogResult);
            }
            Assert.Equal("Catalogue hiver", Sql("SELECT libelle FROM si_site WHERE no_si_site = @p0", id));

            using (var f = Ouvrir(new WebCatalogModif(), id))
                f.vSupprimer.PerformClick();
            // Deleting leaves the row in place and sets quarantaine to 1.
            Assert.Equal(1, Sql("SELECT quarantaine FROM si_site WHERE no_si_site = @p0", id));
        }

        [Fact]
        public void WebCatalog_CreationClosesWithTheLicenceMessage()
        {
            // Opened with no reference, the form closes by itself. Repondre(null) clicks OK on any
            // message box, and the log file is read again until the licence text appears.
            var f = new RecordForm(new WebCatalogModif(), null);
            using (Repondre(null))
            {
                f.Show();
                Attendre(() => f.IsDisposed);
                Attendre(() => File.ReadAllText(logger.ULog.AppLog.Fichier).Contains("Votre licence ne vous permet pas de créer davantage de catalogue Web"));
            }
        }

        [Fact]
        public void Website_HmacSavedWithTheSiteAndReloaded()
        {
            // A type 1 site is inserted directly; the HMAC text typed in the form must survive a
            // save and a reopen.
            long id = Convert.ToInt64(Sql("INSERT INTO si_site (site_type, libelle) VALUES (1, 'Boutique') RETURNING no_si_site"));
            using (var f = Ouvrir(new WebsiteModif(), id))
            {
                Champ<TextBox>(f.Record, "vTextBoxPAYBOX_HMAC").Text = "0A1B2C3D";
                f.vValider.PerformClick();
            }
            using (var f = Ouvrir(new WebsiteModif(), id))
                Assert.Equal("0A1B2C3D", Champ<TextBox>(f.Record, "vTextBoxPAYBOX_HMAC").Text);
        }

        [Fact]
        public void Website_TargetClearedByTyping_SavedAsNone()
        {
            long site = Convert.ToInt64(Sql("INSERT INTO si_site (site_type, libelle) VALUES (1, 'Boutique') RETURNING no_si_site"));
            long website = Convert.ToInt64(Sql("INSERT INTO website (libelle, no_si_site) VALUES ('PrestaShop Lyon', @p0) RETURNING no_website", site));
            // extended_config names the website row as the conversion target, which enables the
            // convert button when the form opens.
            Sql("UPDATE si_site SET extended_config = @p1 WHERE no_si_site = @p0", site, new SiteExtendedConfig { ConvertToPrestaShopId = website.ToString() }.ToXml());
            using (var f = Ouvrir(new WebsiteModif(), site))
            {
                Assert.True(Champ<Button>(f.Record, "buttonConvertToPrestaShop").Enabled);
                // Text that matches no website disables the button. Saving then stores an empty or
                // missing target, and the ?? treats both alike.
                Champ<AvTextBox.AvRechFile>(f.Record, "avRechFilePrestaShopId").vSaisieText.Text = "Inconnu";
                Assert.False(Champ<Button>(f.Record, "buttonConvertToPrestaShop").Enabled);
                f.vValider.PerformClick();
            }
            Assert.Equal("", SiteExtendedConfig.LoadFromXML((string)Sql("SELECT extended_config FROM si_site WHERE no_si_site = @p0", site)).ConvertToPrestaShopId ?? "");
        }

        [Fact]
        public void Website_ConvertedToThePrestaShopBase_ReportChecked()
        {
            long site = Convert.ToInt64(Sql("INSERT INTO si_site (site_type, libelle) VALUES (1, 'Boutique IPS') RETURNING no_si_site"));
            long website = Convert.ToInt64(Sql("INSERT INTO website (libelle, no_si_site) VALUES ('Boutique PrestaShop', @p0) RETURNING no_website", site));
            // References carry the site number so each run's rows are distinct. r1 exists only in
            // the source base; r2 is also inserted below in the shop base at another price.
            string r1 = "R1-" + site, r2 = "R2-" + site;
            Sql("INSERT INTO si_publication (no_si_site, reference, libelle, prix) VALUES (@p0, @p1, 'Robe', 49.90), (@p0, @p2, 'Veste', 89)", site, r1, r2);
            // The shop account whose login the conversion window asks for; the Repondre callback
            // types it in.
            SqlPrestaShop("INSERT INTO ps_employee (email, passwd) VALUES ('client@boutique', md5('secret'))");
            SqlPrestaShop("INSERT INTO ps_product (reference, price) VALUES (@p0, 45)", r2);
            string bureau = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // The report is a text file on the desktop whose name holds the website number. Files
            // matching the pattern are removed first, so the wait can expect exactly one.
            Func<string[]> rapports = () => Directory.Exists(bureau) ? Directory.GetFiles(bureau, "Conversion PrestaShop " + website + " *.txt") : new string[0];
            Array.ForEach(rapports(), File.Delete);
            DesignProgress.ProgressForm progression = null;

            using (var f = Ouvrir(new WebsiteModif(), site))
            using (Repondre(w =>
            {
                var c = w as FrmRapportConversion;
                if (c != null) { c.vTextBoxNick.Text = "client@boutique"; c.vTextBoxPassword.Text = "secret"; }
                // The progress form is kept the first time it is seen visible and owned by f,
                // because it is disposed before the checks after the run.
                progression = progression ?? Application.OpenForms.OfType<DesignProgress.ProgressForm>().FirstOrDefault(p => p.Owner == f && p.Visible);
                return c != null;
            }))
            {
                Champ<AvTextBox.AvRechFile>(f.Record, "avRechFilePrestaShopId").Choix = website.ToString();
                // Setting Choix does not run the validation handler, so it is invoked through
                // reflection with a null sender to update the button as a user's validation would.
                f.Record.GetType().GetMethod("avRechFilePrestaShopId_AvValidated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f.Record, new object[] { null, EventArgs.Empty });
                Champ<Button>(f.Record, "buttonConvertToPrestaShop").PerformClick();
                // The report file appears while the progress form is still open; its title is
                // checked then, and the test waits until it is disposed.
                Attendre(() => rapports().Length == 1);
                Assert.Equal("Conversion en cours", progression.Text);
                Attendre(() => progression.IsDisposed);
            }
            Assert.Equal("Robe", SqlPrestaShop("SELECT l.name FROM ps_product p JOIN ps_product_lang l USING (id_product) WHERE p.reference = @p0", r1));
            // count(*) is a bigint, hence 1L: r2 was not inserted a second time.
            Assert.Equal(1L, SqlPrestaShop("SELECT count(*) FROM ps_product WHERE reference = @p0", r2));

            var rapport = new RapportConversion();
            // Test reads the report file: with both products present there are no errors and the
            // lines read copiée then existante. After r1 is removed from the shop base, the same
            // file gives one error.
            rapport.Test(rapports()[0]);
            Assert.Equal(0, rapport.Erreurs);
            Assert.Equal(new[] { "copiée", "existante" }, rapport.Liste.Items.Cast<ListViewItem>().Select(i => i.Text));
            SqlPrestaShop("DELETE FROM ps_product_lang; DELETE FROM ps_product WHERE reference = @p0", r1);
            rapport.Test(rapports()[0]);
            Assert.Equal(1, rapport.Erreurs);
            File.Delete(rapports()[0]);
        }

        [Fact]
        public void Website_ConvertedToTheWelcomeSite_WrittenIntoItsBase()
        {
            long site = Convert.ToInt64(Sql("INSERT INTO si_site (site_type, libelle) VALUES (1, 'Boutique Welcome') RETURNING no_si_site"));
            // Website number -1 sends the conversion to the base reached through SqlWelcome, and
            // the report name carries -1.
            Sql("INSERT INTO website (no_website, libelle, no_si_site) VALUES (-1, 'Welcome', @p0)", site);
            Sql("INSERT INTO si_publication (no_si_site, reference, libelle, prix) VALUES (@p0, @p1, 'Jupe', 39)", site, "W-" + site);
            SqlWelcome("INSERT INTO ps_employee (email, passwd) VALUES ('client@welcome', md5('secret'))");
            string bureau = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            Func<string[]> rapports = () => Directory.Exists(bureau) ? Directory.GetFiles(bureau, "Conversion PrestaShop -1 *.txt") : new string[0];
            Array.ForEach(rapports(), File.Delete);

            using (var f = Ouvrir(new WebsiteModif(), site))
            using (Repondre(w =>
            {
                var c = w as FrmRapportConversion;
                if (c != null) { c.vTextBoxNick.Text = "client@welcome"; c.vTextBoxPassword.Text = "secret"; }
                return c != null;
            }))
            {
                Champ<AvTextBox.AvRechFile>(f.Record, "avRechFilePrestaShopId").Choix = "-1";
                f.Record.GetType().GetMethod("avRechFilePrestaShopId_AvValidated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f.Record, new object[] { null, EventArgs.Empty });
                Champ<Button>(f.Record, "buttonConvertToPrestaShop").PerformClick();
                Attendre(() => rapports().Length == 1);
            }
            Assert.Equal("Jupe", SqlWelcome("SELECT l.name FROM ps_product p JOIN ps_product_lang l USING (id_product) WHERE p.reference = @p0", "W-" + site));
            File.Delete(rapports()[0]);
        }
    }
}
