using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using evroBex;
using LienSGBDM;
using Ventes.GestionVente;
using Xunit;

namespace Enterprise.Tests
{
    public class Part010Tests
    {
        public Part010Tests()
        {
            SGBDM.Connecter(Part007Tests.Cs);
        }

        private static object Sql(string sql, params object[] args) { return Part007Tests.Sql(sql, args); }

        /// <summary>A sales day with one sale (debit code 1 of NUR 0) of two lines; its member card if a member is given.</summary>
        private static long Vente(out long noEntVte, long? noMembre = null)
        {
            noEntVte = (long)Sql("INSERT INTO entvte (no_magasin, date_vte, caisse) VALUES (1, current_date, 1) RETURNING no_entvte");
            object carte = noMembre == null ? (object)DBNull.Value : Sql("INSERT INTO carte (no_membre) VALUES (@p0) RETURNING no_carte", noMembre);
            long noLigVte = (long)Sql("INSERT INTO ligvte (no_entvte, n_debit, no_carte) VALUES (@p0, 16384, @p1) RETURNING no_ligvte", noEntVte, carte);
            Sql("INSERT INTO detvte (no_ligvte, code, qt_vte, pvtttc_reel) VALUES (@p0, 'ART1', 1, 10.5), (@p0, 'ART2', 2, 20)", noLigVte);
            return noLigVte;
        }

        private static T Champ<T>(object o, string nom)
        {
            return (T)o.GetType().GetField(nom, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        private static void Appelle(object o, string methode)
        {
            o.GetType().GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { o, EventArgs.Empty });
        }

        private static void Attendre(Func<bool> condition)
        {
            DateTime fin = DateTime.Now.AddSeconds(15);
            while (!condition() && DateTime.Now < fin)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>Opens the dialog on the day, owned by a window, and waits for the last debit to be loaded.</summary>
        private static UtilitaireCaisseNF525 Ouvrir(long noEntVte, bool attendreDebit = true)
        {
            var owner = new Form();
            owner.Show();
            MetierJourneeVente j;
            using (var c = new ContexteFrontEnd(null))
                j = MetierJourneeVente.LoadEntVte(c, noEntVte, true, true);
            var uc = new UtilitaireCaisseNF525(j);
            uc.Show(owner);
            if (attendreDebit)
                Attendre(() => uc._MetierDebit != null);
            return uc;
        }

        private static void Valider(UtilitaireCaisseNF525 uc, ActionF8 action)
        {
            Champ<AvTextBox.AvListEnum>(uc, "avAction").SelectedItem = action;
            Appelle(uc, "vOk_Click");
        }

        /// <summary>Answers the next message box with its first button (OK / Yes) as soon as it shows.</summary>
        private static Timer Repondre()
        {
            var t = new Timer { Interval = 50 };
            t.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        t.Stop();
                        f.DialogResult = DialogResult.OK;
                    }
            };
            t.Start();
            return t;
        }

        private static string[] Fichiers(string prefixe)
        {
            return Directory.Exists(Port.Peripherique.Dossier)
                ? Directory.GetFiles(Port.Peripherique.Dossier, prefixe + "*").OrderBy(File.GetLastWriteTime).ToArray() : new string[0];
        }

        private static string Nouveau(string prefixe, int avant)
        {
            Attendre(() => Fichiers(prefixe).Length > avant);
            return File.ReadAllText(Fichiers(prefixe).Last());
        }

        [Fact]
        public void Ticket_LastSaleOfTheDayReprintedWithThenWithoutPrices()
        {
            long noLigVte = Vente(out long noEntVte);
            using (var uc = Ouvrir(noEntVte))
            {
                Assert.Equal(noLigVte, uc._MetierDebit.GetLigVteNoLigVte());
                int n = Fichiers("PortTicket-ticket-" + noLigVte).Length;
                Valider(uc, ActionF8.Ticket);
                string t = Nouveau("PortTicket-ticket-" + noLigVte, n);
                Assert.Contains("ART2\t2\t20.00", t);
                Assert.Contains("TOTAL\t30.50", t);
            }
            using (var uc = Ouvrir(noEntVte))
            {
                int n = Fichiers("PortTicket-ticket-" + noLigVte).Length;
                Valider(uc, ActionF8.SansPVTicket);
                string t = Nouveau("PortTicket-ticket-" + noLigVte, n);
                Assert.Contains("ART2\t2" + Environment.NewLine, t);
                Assert.DoesNotContain("TOTAL", t);
            }
        }

        [Fact]
        public void NoSaleInTheDay_OkShowsTheNoDebitError()
        {
            long noEntVte = (long)Sql("INSERT INTO entvte (no_magasin, date_vte, caisse) VALUES (1, current_date, 1) RETURNING no_entvte");
            using (var uc = Ouvrir(noEntVte, false))
            {
                Attendre(() => Champ<AvControl.ControlCode>(uc, "vCode").Text == "0");
                Valider(uc, ActionF8.Facture);
                Assert.Contains(uc.Controls.OfType<AvForm.VCtrlHotSpot>(), h => h.Text == "Erreur 150994948");
            }
        }

        [Fact]
        public void Facture_ForATypedAddressee_IsWrittenAndPrinted()
        {
            long noLigVte = Vente(out long noEntVte);
            long noPays = (long)Sql("INSERT INTO pays (pays) VALUES ('FRANCE') RETURNING no_pays");
            using (var uc = Ouvrir(noEntVte))
            {
                Champ<VegaControl.VTextBox>(uc, "vTextBoxNomClient").Text = "Martin";
                Champ<VegaControl.VTextBox>(uc, "vTextBoxAddr1").Text = "1 rue Haute";
                Champ<VegaControl.VTextBox>(uc, "vTextBoxCodePostal").Text = "75001";
                Champ<VegaControl.VTextBox>(uc, "vTextBoxVille").Text = "Paris";
                Champ<AvTextBox.AvRechFile>(uc, "avRechFilePays").ChoixNo = noPays;
                int n = Fichiers("PortRapport-etat").Length;
                Valider(uc, ActionF8.Facture);
                string f = Nouveau("PortRapport-etat", n);
                long noFacture = (long)Sql("SELECT no_facture FROM facture WHERE no_ligvte = @p0", noLigVte);
                Assert.Equal("Paris", Sql("SELECT ac_ville FROM facture WHERE no_facture = @p0", noFacture));
                Assert.Contains("FACTURE n° " + noFacture, f);
                Assert.Contains("75001 Paris", f);
                Assert.Contains("TOTAL TTC\t30.50", f);
            }
        }

        [Fact]
        public void Facture_Existing_ModifiedThenCancelledWithItsPrintedCancellation()
        {
            long noLigVte = Vente(out long noEntVte);
            Sql("INSERT INTO pays (pays) VALUES ('BELGIQUE')");
            long noFacture = (long)Sql("INSERT INTO facture (no_ligvte, ac_nom, ac_addr1, ac_codeposte, ac_ville, ac_pays) " +
                "VALUES (@p0, 'Martin', '1 rue Haute', '1000', 'Bruxelles', 'BELGIQUE') RETURNING no_facture", noLigVte);
            using (var uc = Ouvrir(noEntVte))
            {
                Attendre(() => Champ<VegaControl.VTextBox>(uc, "vTextBoxVille").Text == "Bruxelles");
                Appelle(uc, "vButtonTemplateModifyFact_Click");
                Champ<VegaControl.VTextBox>(uc, "vTextBoxAddr1").Text = "2 rue Basse";
                int n = Fichiers("PortRapport-etat").Length;
                Valider(uc, ActionF8.Facture);
                Nouveau("PortRapport-etat", n);
                Assert.Equal("2 rue Basse", Sql("SELECT ac_addr1 FROM facture WHERE no_facture = @p0", noFacture));
            }
            using (var uc = Ouvrir(noEntVte))
            {
                Attendre(() => Champ<VegaControl.VTextBox>(uc, "vTextBoxVille").Text == "Bruxelles");
                int n = Fichiers("PortRapport-etat").Length;
                Appelle(uc, "vButtonCancelFact_Click");
                Assert.Contains("ANNULATION DE LA FACTURE n° " + noFacture, Nouveau("PortRapport-etat", n));
                Assert.Equal(true, Sql("SELECT annulee FROM facture WHERE no_facture = @p0", noFacture));
            }
        }

        [Fact]
        public void Facturette_MemberSaleWithTheAddressPicked_KeepsTheNameAndPrintsTheMemberInvoice()
        {
            long noPays = (long)Sql("INSERT INTO pays (pays) VALUES ('FRANCE') RETURNING no_pays");
            long noAdr = (long)Sql("INSERT INTO adresses (no_pays, libelle, adresse1, code_postal, ville) VALUES (@p0, 'Maison', '3 place Ronde', '69001', 'Lyon') RETURNING no_adresses", noPays);
            long noFam = (long)Sql("INSERT INTO familleclient (no_adresses) VALUES (@p0) RETURNING no_familleclient", noAdr);
            long noMembre = (long)Sql("INSERT INTO membre (no_familleclient, nom, prenom) VALUES (@p0, 'Dupont', 'jean') RETURNING no_membre", noFam);
            long noLigVte = Vente(out long noEntVte, noMembre);
            using (var uc = Ouvrir(noEntVte))
            {
                Champ<AvTextBox.AvListEnum>(uc, "avAction").SelectedItem = ActionF8.Facturette;
                Champ<AvTextBox.AvRecherche>(uc, "avRechercheAddrCli").ChoixNo = noAdr;
                Attendre(() => Champ<VegaControl.VTextBox>(uc, "vTextBoxVille").Text == "Lyon");
                Assert.Equal("DUPONT Jean", Champ<VegaControl.VTextBox>(uc, "vTextBoxNomClient").Text);
                int n = Fichiers("PortFacturette").Length;
                using (Repondre())
                    Valider(uc, ActionF8.Facturette);
                string f = Nouveau("PortFacturette", n);
                Assert.Equal(noMembre, Sql("SELECT no_membre FROM facture WHERE no_ligvte = @p0", noLigVte));
                Assert.Contains("DUPONT Jean", f);
                Assert.Contains("69001 Lyon", f);
            }
        }

        [Fact]
        public void BonReception_PrintsTheSaleLines()
        {
            long noLigVte = Vente(out long noEntVte);
            using (var uc = Ouvrir(noEntVte))
            {
                int n = Fichiers("PortRapport-etat").Length;
                Valider(uc, ActionF8.BonReception);
                string f = Nouveau("PortRapport-etat", n);
                Assert.Contains("Bon de réception client", f);
                Assert.Contains("ART2\t2", f);
            }
        }

        [Fact]
        public void Tiroir_WithoutTheRight_IsRefusedAndNotOpened()
        {
            Vente(out long noEntVte);
            using (var uc = Ouvrir(noEntVte))
            {
                int n = Fichiers("PortTiroir").Length;
                using (Repondre())
                    Valider(uc, ActionF8.Tiroir);
                Assert.Equal(n, Fichiers("PortTiroir").Length);
                Assert.False(uc.IsDisposed);
            }
        }
    }
}
