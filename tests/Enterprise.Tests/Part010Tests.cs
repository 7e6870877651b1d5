/*
 * UI-level tests for the cash desk: each builds its own rows through Sql, opens the invoice and
 * reprint dialog or the sales window, and drives them through private handlers reached by
 * reflection. Modal windows that the code under test opens are answered by Piloter timers, which
 * run on the UI thread while the test is blocked inside the call that opened them. Results are
 * checked in the database and in the files the printer ports write to Port.Peripherique.Dossier.
 * For those files, each test counts the matching files first, acts, and then reads the first newer
 * one through Nouveau. Two tests also start a companion executable on a free local port and point
 * the current user's parameters at it, restoring them afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using evroBex;
using LienSGBDM;
using Ventes;
using Ventes.GestionVente;
using Xunit;
using static Enterprise.Tests.Outils;

namespace Enterprise.Tests
{
    public class Part010Tests
    {
        public Part010Tests()
        {
            // The connection is opened in the constructor, so every test in the class runs against
            // the database named by Outils.Cs.
            SGBDM.Connecter(Outils.Cs);
        }

        /// <summary>A sales day with one sale (debit code 1 of NUR 0) of two lines; its member card if a member is given.</summary>
        private static long Vente(out long noEntVte, long? noMembre = null)
        {
            // The sales-day header is created first because the sale line refers to it by
            // no_entvte.
            noEntVte = (long)Sql("INSERT INTO entvte (no_magasin, date_vte, caisse) VALUES (1, current_date, 1) RETURNING no_entvte");
            // Without a member the card column gets DBNull, so the sale line has no card; with
            // one, a card row is created for that member and its number is used.
            object carte = noMembre == null ? (object)DBNull.Value : Sql("INSERT INTO carte (no_membre) VALUES (@p0) RETURNING no_carte", noMembre);
            long noLigVte = (long)Sql("INSERT INTO ligvte (no_entvte, n_debit, no_carte) VALUES (@p0, 16384, @p1) RETURNING no_ligvte", noEntVte, carte);
            // The expected ticket total of 30.50 is 10.50 plus 20, so pvtttc_reel holds each
            // line's amount and is not multiplied by the quantity of 2.
            Sql("INSERT INTO detvte (no_ligvte, code, qt_vte, pvtttc_reel) VALUES (@p0, 'ART1', 1, 10.5), (@p0, 'ART2', 2, 20)", noLigVte);
            return noLigVte;
        }

        /// <summary>
        /// Invokes a private instance method by name. A parameterless method gets no arguments; any
        /// other is assumed to be an event handler taking (sender, EventArgs), with the object
        /// itself as sender. A method with any other signature would make Invoke throw.
        /// </summary>
        private static void Appelle(object o, string methode)
        {
            var m = o.GetType().GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Instance);
            m.Invoke(o, m.GetParameters().Length == 0 ? null : new object[] { o, EventArgs.Empty });
        }

        /// <summary>Opens the dialog on the day, owned by a window, and waits for the last debit to be loaded.</summary>
        private static UtilitaireCaisseNF525 Ouvrir(long noEntVte, bool attendreDebit = true)
        {
            // The owner window is shown before the dialog so that Show(owner) has a visible
            // parent; it is disposed together with the dialog through the Disposed handler below.
            var owner = new Form();
            owner.Show();
            MetierJourneeVente j;
            using (var c = new ContexteFrontEnd(null))
                j = MetierJourneeVente.LoadEntVte(c, noEntVte, true, true);
            var uc = new UtilitaireCaisseNF525(j);
            uc.Disposed += delegate { owner.Dispose(); };
            uc.Show(owner);
            // A day with no sale line never gets a debit loaded, so callers on such a day pass
            // false to avoid waiting on it forever.
            if (attendreDebit)
                Attendre(() => uc._MetierDebit != null);
            return uc;
        }

        private static void Valider(UtilitaireCaisseNF525 uc, ActionF8 action)
        {
            // The action is chosen in the list before the OK handler runs, because vOk_Click reads
            // it to decide what to print or write.
            Champ<AvTextBox.AvListEnum>(uc, "avAction").SelectedItem = action;
            Appelle(uc, "vOk_Click");
        }

        /// <summary>Answers the next message box with this result (OK by default) as soon as it shows.</summary>
        private static Timer Repondre(DialogResult r = DialogResult.OK)
        {
            // Matching is by type name only, so any form whose type name contains MessageBox is
            // answered. Setting DialogResult closes a modal form, and returning true stops the
            // timer after the first box.
            return Piloter(f => { if (!f.GetType().Name.Contains("MessageBox")) return false; f.DialogResult = r; return true; });
        }

        /// <summary>Runs Action on each open window, every 50 ms, until it answers that it did its work.</summary>
        private static Timer Piloter(Func<Form, bool> action)
        {
            // A Windows Forms timer ticks on the UI thread, so it keeps running while a test is
            // blocked inside a modal ShowDialog. This lets it reach forms opened by the call under
            // test.
            var t = new Timer { Interval = 50 };
            t.Tick += delegate
            {
                // The open forms are copied with ToList because answering one can close it, and
                // closing it changes Application.OpenForms while the loop is still running.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (t.Enabled && action(f))
                        t.Stop();
            };
            t.Start();
            // The timer is returned so callers can wrap it in using; disposing it stops it once
            // the guarded call has returned.
            return t;
        }

        private static string[] Fichiers(string prefixe)
        {
            // Files are ordered oldest to newest by last write time, so Last() gives the newest
            // one. A missing output folder counts as no files rather than throwing.
            return Directory.Exists(Port.Peripherique.Dossier)
                ? Directory.GetFiles(Port.Peripherique.Dossier, prefixe + "*").OrderBy(File.GetLastWriteTime).ToArray() : new string[0];
        }

        private static string Nouveau(string prefixe, int avant)
        {
            // The count must already have been taken before the action. For example, with 2
            // matching files before, this waits for a third and returns the text of the newest.
            Attendre(() => Fichiers(prefixe).Length > avant);
            return File.ReadAllText(Fichiers(prefixe).Last());
        }

        [Fact]
        public void Ticket_LastSaleOfTheDayReprintedWithThenWithoutPrices()
        {
            long noLigVte = Vente(out long noEntVte);
            using (var uc = Ouvrir(noEntVte))
            {
                // The dialog loads the day's last debit; the day has only one, so it must be the
                // sale just created.
                Assert.Equal(noLigVte, uc._MetierDebit.GetLigVteNoLigVte());
                // The count is taken before validating; Nouveau then waits for a file beyond that
                // count.
                int n = Fichiers("PortTicket-ticket-" + noLigVte).Length;
                Valider(uc, ActionF8.Ticket);
                string t = Nouveau("PortTicket-ticket-" + noLigVte, n);
                Assert.Contains("ART2\t2\t20.00", t);
                Assert.Contains("TOTAL\t30.50", t);
            }
            // A second dialog is opened for the price-less reprint, and a fresh count is taken, so
            // the first ticket file is not read again.
            using (var uc = Ouvrir(noEntVte))
            {
                int n = Fichiers("PortTicket-ticket-" + noLigVte).Length;
                Valider(uc, ActionF8.SansPVTicket);
                string t = Nouveau("PortTicket-ticket-" + noLigVte, n);
                // The line ends right after the quantity, with no price column, and no TOTAL line
                // is printed.
                Assert.Contains("ART2\t2" + Environment.NewLine, t);
                Assert.DoesNotContain("TOTAL", t);
            }
        }

        [Fact]
        public void NoSaleInTheDay_OkShowsTheNoDebitError()
        {
            // Only the day header is created, with no sale line, so there is no debit to print.
            long noEntVte = (long)Sql("INSERT INTO entvte (no_magasin, date_vte, caisse) VALUES (1, current_date, 1) RETURNING no_entvte");
            using (var uc = Ouvrir(noEntVte, false))
            {
                // The code field showing 0 is the sign, used here, that the dialog has finished
                // loading the empty day before OK is pressed.
                Attendre(() => Champ<AvControl.ControlCode>(uc, "vCode").Text == "0");
                Valider(uc, ActionF8.Facture);
                // The error is expected as a hotspot control on the dialog carrying this text, not
                // as a message box.
                Assert.Contains(uc.Controls.OfType<AvForm.VCtrlHotSpot>(), h => h.Text == "Erreur 150994948");
            }
        }

        [Fact]
        public void Facture_ForATypedAddressee_IsWrittenAndPrinted()
        {
            long noLigVte = Vente(out long noEntVte);
            // The country row is created so that its number can be chosen in the country search
            // field.
            long noPays = (long)Sql("INSERT INTO pays (pays) VALUES ('FRANCE') RETURNING no_pays");
            using (var uc = Ouvrir(noEntVte))
            {
                Champ<VegaControl.VTextBox>(uc, "vTextBoxNomClient").Text = "Martin";
                Champ<VegaControl.VTextBox>(uc, "vTextBoxAddr1").Text = "1 rue Haute";
                Champ<VegaControl.VTextBox>(uc, "vTextBoxCodePostal").Text = "75001";
                Champ<VegaControl.VTextBox>(uc, "vTextBoxVille").Text = "Paris";
                // The country is set by its row number rather than by typing its name.
                Champ<AvTextBox.AvRechFile>(uc, "avRechFilePays").ChoixNo = noPays;
                int n = Fichiers("PortRapport-etat").Length;
                Valider(uc, ActionF8.Facture);
                string f = Nouveau("PortRapport-etat", n);
                // The invoice row is found through the sale line, and its number must then appear
                // in the printed heading.
                long noFacture = (long)Sql("SELECT no_facture FROM facture WHERE no_ligvte = @p0", noLigVte);
                Assert.Equal("Paris", Sql("SELECT ac_ville FROM facture WHERE no_facture = @p0", noFacture));
                Assert.Contains("FACTURE n° " + noFacture, f);
                Assert.Contains("75001 Paris", f);
                // 30.50 is again 10.50 plus 20 from the helper's two detail lines.
                Assert.Contains("TOTAL TTC\t30.50", f);
            }
        }

        [Fact]
        public void Facture_Existing_ModifiedThenCancelledWithItsPrintedCancellation()
        {
            long noLigVte = Vente(out long noEntVte);
            Sql("INSERT INTO pays (pays) VALUES ('BELGIQUE')");
            // The invoice is written straight into the table, and the dialog must load it as the
            // sale's existing invoice.
            long noFacture = (long)Sql("INSERT INTO facture (no_ligvte, ac_nom, ac_addr1, ac_codeposte, ac_ville, ac_pays) " +
                "VALUES (@p0, 'Martin', '1 rue Haute', '1000', 'Bruxelles', 'BELGIQUE') RETURNING no_facture", noLigVte);
            using (var uc = Ouvrir(noEntVte))
            {
                // Waiting for the city loaded from the invoice row ensures the fields are filled
                // before they are edited.
                Attendre(() => Champ<VegaControl.VTextBox>(uc, "vTextBoxVille").Text == "Bruxelles");
                // The modify handler runs before the address is changed; validating then writes
                // the new address into the same invoice row.
                Appelle(uc, "vButtonTemplateModifyFact_Click");
                Champ<VegaControl.VTextBox>(uc, "vTextBoxAddr1").Text = "2 rue Basse";
                int n = Fichiers("PortRapport-etat").Length;
                Valider(uc, ActionF8.Facture);
                // The file is only awaited, so the database is checked after printing has
                // happened.
                Nouveau("PortRapport-etat", n);
                Assert.Equal("2 rue Basse", Sql("SELECT ac_addr1 FROM facture WHERE no_facture = @p0", noFacture));
            }
            using (var uc = Ouvrir(noEntVte))
            {
                Attendre(() => Champ<VegaControl.VTextBox>(uc, "vTextBoxVille").Text == "Bruxelles");
                int n = Fichiers("PortRapport-etat").Length;
                // Cancellation is started by its own button, not through the OK handler. It must
                // both print the cancellation and mark the row as cancelled.
                Appelle(uc, "vButtonCancelFact_Click");
                Assert.Contains("ANNULATION DE LA FACTURE n° " + noFacture, Nouveau("PortRapport-etat", n));
                Assert.Equal(true, Sql("SELECT annulee FROM facture WHERE no_facture = @p0", noFacture));
            }
        }

        [Fact]
        public void Facturette_MemberSaleWithTheAddressPicked_KeepsTheNameAndPrintsTheMemberInvoice()
        {
            long noPays = (long)Sql("INSERT INTO pays (pays) VALUES ('FRANCE') RETURNING no_pays");
            // The member reaches this address through their client family, which is how the
            // address search finds it.
            long noAdr = (long)Sql("INSERT INTO adresses (no_pays, libelle, adresse1, code_postal, ville) VALUES (@p0, 'Maison', '3 place Ronde', '69001', 'Lyon') RETURNING no_adresses", noPays);
            long noFam = (long)Sql("INSERT INTO familleclient (no_adresses) VALUES (@p0) RETURNING no_familleclient", noAdr);
            long noMembre = (long)Sql("INSERT INTO membre (no_familleclient, nom, prenom) VALUES (@p0, 'Dupont', 'jean') RETURNING no_membre", noFam);
            // The sale's card belongs to this member, which ties the sale to them.
            long noLigVte = Vente(out long noEntVte, noMembre);
            using (var uc = Ouvrir(noEntVte))
            {
                // The action is set to the member invoice before the address is picked, as the
                // assertions rely on the fields the pick fills in.
                Champ<AvTextBox.AvListEnum>(uc, "avAction").SelectedItem = ActionF8.Facturette;
                Champ<AvTextBox.AvRecherche>(uc, "avRechercheAddrCli").ChoixNo = noAdr;
                Attendre(() => Champ<VegaControl.VTextBox>(uc, "vTextBoxVille").Text == "Lyon");
                // The name is expected as the last name in upper case followed by the first name
                // capitalised: nom Dupont and prenom jean give DUPONT Jean.
                Assert.Equal("DUPONT Jean", Champ<VegaControl.VTextBox>(uc, "vTextBoxNomClient").Text);
                int n = Fichiers("PortFacturette").Length;
                // One message box appears during this validation and is answered OK.
                using (Repondre())
                    Valider(uc, ActionF8.Facturette);
                string f = Nouveau("PortFacturette", n);
                // The invoice row keeps the member's number, taken from the sale's card.
                Assert.Equal(noMembre, Sql("SELECT no_membre FROM facture WHERE no_ligvte = @p0", noLigVte));
                Assert.Contains("DUPONT Jean", f);
                Assert.Contains("69001 Lyon", f);
            }
        }

        [Fact]
        public void Debit_ChosenFromTheListAndMemberPicked_FillsTheAddresseeFromTheMember()
        {
            long noPays = (long)Sql("INSERT INTO pays (pays) VALUES ('ESPAGNE') RETURNING no_pays");
            long noAdr = (long)Sql("INSERT INTO adresses (no_pays, adresse1, code_postal, ville) VALUES (@p0, 'Calle Mayor 1', '28001', 'Madrid') RETURNING no_adresses", noPays);
            long noFam = (long)Sql("INSERT INTO familleclient (no_adresses) VALUES (@p0) RETURNING no_familleclient", noAdr);
            long noMembre = (long)Sql("INSERT INTO membre (no_familleclient, nom, prenom, raison_sociale, siret) VALUES (@p0, 'Garcia', 'ana', 'Garcia SL', '123') RETURNING no_membre", noFam);
            long premiere = Vente(out long noEntVte);
            // A second sale line with a higher debit number is added to the same day, so the
            // dialog opens on it rather than on the first one.
            Sql("INSERT INTO ligvte (no_entvte, n_debit) VALUES (@p0, 32768)", noEntVte);
            using (var uc = Ouvrir(noEntVte))
            {
                Assert.NotEqual(premiere, uc._MetierDebit.GetLigVteNoLigVte());
                using (Piloter(w =>
                {
                    // The pilot waits for the debit list to be visible and finds the first sale by
                    // the value in its fourth data column.
                    if (!(w is ListeDebitAttenteNF525 l) || !l.Visible) return false;
                    var liste = Champ<Listes.BListView>(l, "_Liste");
                    liste.SelectedIndex = liste.Items.FindIndex(i => i.data[3].donnee.Equals(premiere));
                    // Choisir is posted with BeginInvoke, so it runs after this tick returns, once
                    // the list's modal loop is back in control.
                    l.BeginInvoke(new MethodInvoker(() => l.GetType().GetMethod("Choisir", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(l, null)));
                    return true;
                }))
                    Appelle(uc, "vRechercheDebit_Click");
                Attendre(() => uc._MetierDebit.GetLigVteNoLigVte() == premiere);

                Champ<AvTextBox.AvListEnum>(uc, "avAction").SelectedItem = ActionF8.Facture;
                // Setting Choix alone does not fill the addressee; the validation handler is then
                // called directly to load the member.
                Champ<AvTextBox.AvRechFile>(uc, "avRechMembre").Choix = noMembre.ToString();
                Appelle(uc, "avRechMembre_DataValidated");
                Attendre(() => Champ<VegaControl.VTextBox>(uc, "vTextBoxVille").Text == "Madrid");
                // Name, company name, registration number and country all come from the member row
                // and their family's address: GARCIA Ana, Garcia SL, 123 and the Spanish country
                // row.
                Assert.Equal("GARCIA Ana", Champ<VegaControl.VTextBox>(uc, "vTextBoxNomClient").Text);
                Assert.Equal("Garcia SL", Champ<VegaControl.VTextBox>(uc, "vRaisonSociale").Text);
                Assert.Equal("123", Champ<VegaControl.VTextBox>(uc, "vTextBoxSiret").Text);
                Assert.Equal(noPays, Champ<AvTextBox.AvRechFile>(uc, "avRechFilePays").ChoixNo);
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
                // The receipt lists the sale's lines with their quantities; ART2 sold 2.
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
                // The refusal is shown in a message box, answered OK here.
                using (Repondre())
                    Valider(uc, ActionF8.Tiroir);
                // No cash drawer file is written, and the dialog stays open after the refusal.
                Assert.Equal(n, Fichiers("PortTiroir").Length);
                Assert.False(uc.IsDisposed);
            }
        }

        /// <summary>An article sold under this barcode at this price (its criteria and size).</summary>
        private static long[] Article(string code, decimal prix)
        {
            // The barcode is also used as the label of the criteria row, so articles stay told
            // apart in the database.
            long critmod = (long)Sql("INSERT INTO critmod (libelle) VALUES (@p0) RETURNING no_critmod", code);
            long taille = (long)Sql("INSERT INTO libtaille (libelle) VALUES ('M') RETURNING no_libtaille");
            long noCode = (long)Sql("INSERT INTO code (code) VALUES (@p0) RETURNING no_code", code);
            // The barcode is linked to the article's criteria and size pair through critcode;
            // deleting that link leaves an article with no code.
            Sql("INSERT INTO critcode (no_code, no_critmod, no_libtaille) VALUES (@p0, @p1, @p2)", noCode, critmod, taille);
            Sql("INSERT INTO article (no_magasin, no_critmod, no_libtaille, pa, pamp, pva) VALUES (1, @p0, @p1, 5, 5, @p2)", critmod, taille, prix);
            // The pair (criteria, size) is returned because order lines and updates pick out an
            // article by these two numbers.
            return new[] { critmod, taille };
        }

        /// <summary>A customer order of this type with lines (article, quantity, quantity delivered, unit price).</summary>
        private static long Commande(piu_iCatalog.GestionCdes.TypeCdeClient type, params object[][] lignes)
        {
            // The order type is stored as its integer value.
            long no = (long)Sql("INSERT INTO entcdecli (type) VALUES (@p0) RETURNING no_entcdecli", (int)type);
            // Each line is an array: [0] the article pair from Article, [1] quantity, [2] quantity
            // delivered, [3] unit price incl. tax.
            foreach (object[] l in lignes)
                Sql("INSERT INTO detcdecli (no_entcdecli, no_critmod, no_libtaille, qte, qte_livree, pvuttc) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                    no, ((long[])l[0])[0], ((long[])l[0])[1], l[1], l[2], l[3]);
            return no;
        }

        private static FenetreVenteNF525 Fenetre()
        {
            // Each window gets a new sales day of its own.
            long noEntVte = (long)Sql("INSERT INTO entvte (no_magasin, date_vte, caisse) VALUES (1, current_date, 1) RETURNING no_entvte");
            using (var c = new ContexteFrontEnd(null))
            {
                // The window is built and shown before the context is disposed, and the caller
                // owns the returned window.
                var f = new FenetreVenteNF525(MetierJourneeVente.LoadEntVte(c, noEntVte, true, true));
                f.Show();
                return f;
            }
        }

        [Fact]
        public void Vente_TwoArticlesPaidAndClosedOut_IsSavedPrintedAndLeavesAnEmptySale()
        {
            Article("V1", 12m);
            Article("V2", 8.5m);
            using (var f = Fenetre())
            {
                // Scan reports true when it finds the code and false for an unknown one, as the
                // INCONNU case shows.
                Assert.True(f.Lieur.Scan("V1", false, false, null, null));
                Assert.True(f.Lieur.Scan("V2", false, false, null, null));
                Assert.False(f.Lieur.Scan("INCONNU", false, false, null, null));
                // Espece is called before Encaisser, which then runs with the sale paid in cash.
                Appelle(f, "Espece");
                // The sale is kept before closing out because the binder then replaces
                // _MetierDebit with a new, empty one; that change is what the wait below watches
                // for.
                MetierDebit vendu = f.Lieur._MetierDebit;
                int n = Fichiers("PortTicket-ticket").Length;
                // Closing out asks one question, answered Yes.
                using (Repondre(DialogResult.Yes))
                {
                    Appelle(f, "Encaisser");
                    Attendre(() => f.Lieur._MetierDebit != vendu);
                }
                long noLigVte = vendu.GetLigVteNoLigVte().Value;
                Assert.Equal(2L, Sql("SELECT count(*) FROM detvte WHERE no_ligvte = @p0", noLigVte));
                // The cash payment of 20.50 is 12 plus 8.50, the selling prices of the two
                // articles.
                Assert.Equal(20.5m, Sql("SELECT rg FROM modreg WHERE no_ligvte = @p0 AND code = 'ESP'", noLigVte));
                string t = Nouveau("PortTicket-ticket-" + noLigVte, 0);
                Assert.Contains("V2\t1\t8.50", t);
                Assert.Contains("TOTAL\t20.50", t);
                // After closing out, the window holds a new sale with no lines that is in
                // creation.
                Assert.Empty(f.Lieur._MetierDebit.GetDetVtes());
                Assert.True(f.Lieur._MetierDebit.IsCreation());
            }
        }

        [Fact]
        public void Commandes_TwoCustomerOrders_LoadTheirRemainingLines()
        {
            long[] a = Article("C1", 30m), b = Article("C2", 40m), c = Article("C3", 50m);
            // The quote's first line has 2 to deliver at 25. Its second line is fully delivered (1
            // of 1), so nothing of it remains.
            long devis = Commande(piu_iCatalog.GestionCdes.TypeCdeClient.DEVIS, new object[] { a, 2, 0, 25m }, new object[] { b, 1, 1, 40m });
            // The order's line has 3 ordered and 1 delivered, so 2 remain at 45.
            long cde = Commande(piu_iCatalog.GestionCdes.TypeCdeClient.COMMANDE, new object[] { c, 3, 1, 45m });
            using (var f = Fenetre())
            {
                // Both order numbers are passed in one browse event, as a multiple choice from the
                // order list would give.
                f.Lieur.RechercheCodeScan(f, new Listes.BrowseEventDataArgs(new object[] { devis, cde }));
                Attendre(() => f.Lieur._MetierDebit.GetDetVtes().Count() == 2);
                var l = f.Lieur._MetierDebit.GetDetVtes().ToList();
                Assert.Equal(new[] { "C1", "C3" }, l.Select(d => d.Code));
                // Each loaded line carries the remaining quantity, ordered minus delivered: 2
                // minus 0 for C1 and 3 minus 1 for C3.
                Assert.Equal(new[] { 2, 2 }, l.Select(d => d.QT_Vte));
                // The total uses the order prices, not the article prices: 2 times 25 plus 2 times
                // 45 gives 140.
                Assert.Equal(140m, f.Lieur._MetierDebit.GetTotalTTC());
                // The binder keeps the number of the last order loaded.
                Assert.Equal(cde.ToString(), f.Lieur.no_entcdecli);
            }
        }

        [Fact]
        public void Commandes_LineOfAnArticleWithNoCode_IsLoadedWithTheOthers()
        {
            long[] a = Article("N1", 30m), b = Article("N2", 40m);
            // Removing the critcode row leaves the second article with no barcode, while its order
            // line still names its criteria and size.
            Sql("DELETE FROM critcode WHERE no_critmod = @p0", b[0]);
            long cde = Commande(piu_iCatalog.GestionCdes.TypeCdeClient.COMMANDE, new object[] { a, 1, 0, 30m }, new object[] { b, 2, 0, 35m });
            using (var f = Fenetre())
            {
                f.Lieur.RechercheCodeScan(f, new Listes.BrowseEventDataArgs(new object[] { cde }));
                Attendre(() => f.Lieur._MetierDebit.GetDetVtes().Count() == 2);
                // 1 times 30 plus 2 times 35 gives 100, so the line without a code is priced and
                // counted too.
                Assert.Equal(100m, f.Lieur._MetierDebit.GetTotalTTC());
                // The article is matched through its criteria number, since it has no code.
                Assert.Equal(b[0], f.Lieur._MetierDebit.GetDetVtes().Last().Article.No_CritMod);
            }
        }

        [Fact]
        public void Acompte_OnTheLoadedOrder_AddsItsPaymentLinkedToTheOrder()
        {
            long[] a = Article("A1", 30m);
            long cde = Commande(piu_iCatalog.GestionCdes.TypeCdeClient.COMMANDE, new object[] { a, 2, 0, 50m });
            using (var f = Fenetre())
            {
                f.Lieur.RechercheCodeScan(f, new Listes.BrowseEventDataArgs(new object[] { cde }));
                Attendre(() => f.Lieur._MetierDebit.GetDetVtes().Any());
                int n = Fichiers("PortRapport-etat").Length;
                bool partiel;
                using (Piloter(w =>
                {
                    // The deposit dialog is answered with 30 percent of the order and confirmed.
                    if (!(w is GenerationAcompteReservation g)) return false;
                    g.P100 = 30;
                    g.DialogResult = DialogResult.OK;
                    return true;
                }))
                    partiel = f.Lieur.AcompteReserve();
                Assert.True(partiel);
                var r = f.Lieur._MetierDebit.LesRegs.Single();
                Assert.Equal("epa", r.Code);
                // The order totals 2 times 50, or 100, so 30 percent gives a deposit of 30,
                // recorded as a negative payment under code epa.
                Assert.Equal(-30m, r.Rg);
                // The link to the order can be set after the call returns, so it is waited for.
                Attendre(() => r.No_Si_EntCdeCli == cde);
                Assert.Contains("COMMANDE n° " + cde, Nouveau("PortRapport-etat", n));
            }
        }

        [Fact]
        public void Reservation_PickedUpWithItsDeposit_FillsTheSale()
        {
            long[] a = Article("R1", 30m);
            long cde = Commande(piu_iCatalog.GestionCdes.TypeCdeClient.OrderCustomer, new object[] { a, 1, 0, 30m });
            // The flag ensures the reservation is chosen only once, since the list can still be
            // visible on later ticks.
            bool choisi = false;
            using (var f = Fenetre())
            using (Piloter(w =>
            {
                if (w is GestionVteBis.Reservation.ListeReservation lr && lr.Visible && !choisi)
                {
                    choisi = true;
                    var liste = Champ<Listes.BListView>(lr, "_Liste");
                    // The reservation is found by its order number in the first data column.
                    liste.SelectedIndex = liste.Items.FindIndex(i => i.data[0].donnee.Equals(cde));
                    lr.BeginInvoke(new MethodInvoker(() => lr.GetType().GetMethod("Choisir", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lr, null)));
                }
                // The same pilot then answers the deposit dialog with the order number and stops.
                if (!(w is GenerationAcompteReservation g && g.Visible)) return false;
                Champ<AvControl.ControlCode>(g, "_NoCde").Value = cde;
                g.DialogResult = DialogResult.OK;
                return true;
            }))
            {
                // Picking up a reservation opens the reservation list and then the deposit dialog,
                // both answered by the pilot above.
                f.Lieur._ImpressionReservation(f, f, null, false);
                Attendre(() => f.Lieur._MetierDebit.GetDetVtes().Any());
                var d = f.Lieur._MetierDebit.GetDetVtes().Single();
                Assert.Equal("R1", d.Code);
                Assert.Equal(30m, d.PVTTTC_Reel);
                Assert.Equal(cde.ToString(), f.Lieur.no_entcdecli);
                // The ticket display must show the single line and the scan display flag must be
                // set before the test goes on.
                Attendre(() => f.TicketVente.GetListeTickNb().Items.Count == 1 && Traitement.ReqAffScan);
                // Messages are pumped for half a second before the window is disposed, so any work
                // still queued from the pick-up runs while the window still exists.
                DateTime fin = DateTime.Now.AddMilliseconds(500);
                while (DateTime.Now < fin)
                    Application.DoEvents();
            }
        }

        [Fact]
        public void Vente_PaidByDeferredChequeAndVouchers_PrintsTheChequeAndTheVoucherIssuedAndReportsTheOneGivenBack()
        {
            // Binding to port 0 lets the system pick a free port; the listener is stopped at once
            // so the child process can bind to that port.
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SiliconSalad.exe");
            // The current parameters are saved so that the finally block can restore them for the
            // other tests.
            var avant = Parametre.CurrentUser.Params;
            using (var ss = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" --port " + port)
                { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    // The first line of the process's output is read before any request is sent,
                    // as a signal that its server is running.
                    ss.StandardOutput.ReadLine();
                    var p = new Parametre.ParamsValues("essai-siliconsalad");
                    p.SetValue("ParamsSiliconSaladUse", true);
                    p.SetValue("ParamsSiliconSaladAdresseServeur", "http://127.0.0.1:" + port + "/");
                    p.SetValue("ParamSiliconSaladLogin", "caisse");
                    p.SetValue("ParamSiliconSaladPW", "siliconsalad");
                    Parametre.CurrentUser.Params = p;
                    Article("S1", 7m);
                    Article("S2", 5m);
                    Sql("INSERT INTO bon (code, montant) VALUES ('BON20', 20)");
                    // The two voucher codes are typed in order, one for each press of the voucher
                    // button: first the voucher held in the database, then the one issued.
                    var codes = new System.Collections.Generic.Queue<string>(new[] { "BON20", "AV15" });
                    // Each dialog is handled only once: HashSet.Add returns false for a form
                    // already seen on an earlier tick.
                    var vus = new System.Collections.Generic.HashSet<Form>();
                    int n = Fichiers("PortCheque").Length, boites = 0;
                    using (var f = Fenetre())
                    using (Piloter(w =>
                    {
                        if (w.Visible && w.Text == "Code du bon" && vus.Add(w))
                        {
                            w.Controls.OfType<VegaControl.VTextBox>().Single().Text = codes.Dequeue();
                            w.DialogResult = DialogResult.OK;
                        }
                        if (w.Visible && w.GetType().Name.Contains("MessageBox") && vus.Add(w))
                            w.DialogResult = boites++ == 0 ? DialogResult.Yes : DialogResult.OK;
                        // The pilot never reports success, so it keeps answering until it is
                        // disposed.
                        return false;
                    }))
                    {
                        f.Lieur.Scan("S1", false, false, null, null);
                        f.Controls.OfType<VegaControl.VButton>().Single(b => b.Text == "Chèque différé").PerformClick();
                        f.Lieur.Scan("S2", false, false, null, null);
                        f.Controls.OfType<VegaControl.VButton>().Single(b => b.Text == "Bon").PerformClick();
                        f.Controls.OfType<VegaControl.VButton>().Single(b => b.Text == "Bon").PerformClick();
                        // 7 by deferred cheque, plus the 20 voucher, minus 15 issued as voucher
                        // AV15, gives 12, the total of S1 at 7 and S2 at 5.
                        Assert.Equal(new[] { 7m, 20m, -15m }, f.Lieur._MetierDebit.LesRegs.Select(r => r.Rg));
                        MetierDebit vendu = f.Lieur._MetierDebit;
                        Appelle(f, "Encaisser");
                        Attendre(() => f.Lieur._MetierDebit != vendu);
                    }
                    Assert.Contains("CHEQUE 7.00", Nouveau("PortCheque", n));
                    Assert.StartsWith("BON AV15 15.00", Nouveau("PortTicket-bon-AV15", 0));
                    // After closing out, the next line the process writes is the request it
                    // received, with the login and password from the parameters.
                    Assert.Equal("POST /customers?login=caisse&password=siliconsalad", ss.StandardOutput.ReadLine());
                    // The customers listing then holds only the voucher taken in payment.
                    Assert.Equal("[\"BON20\"]", new System.Net.WebClient().DownloadString("http://127.0.0.1:" + port + "/customers"));
                }
                finally
                {
                    Parametre.CurrentUser.Params = avant;
                    ss.Kill();
                }
            }
        }

        /// <summary>Sells these articles of a tax group at 20 %, paid in cash and closed out, each window answered by the pilot.</summary>
        private static MetierDebit VenteTaxee(FenetreVenteNF525 f, Func<Form, bool> pilote, params object[] articles)
        {
            // Each call inserts a new tax group with the rate 1.2 under a 20 % label.
            long g = (long)Sql("INSERT INTO groupe_taxe (libelle, taxe1) VALUES ('TVA 20 %', 1.2) RETURNING no_groupe_taxe");
            // The articles come as pairs of code and price, so the loop steps by two.
            for (int i = 0; i < articles.Length; i += 2)
            {
                // The article is created first, and then its criteria number from the pair is used
                // to put it in the tax group.
                Sql("UPDATE article SET no_groupe_taxe = @p0 WHERE no_critmod = @p1", g, Article((string)articles[i], (decimal)articles[i + 1])[0]);
                Assert.True(f.Lieur.Scan((string)articles[i], false, false, null, null));
            }
            return Encaisser(f, pilote);
        }

        /// <summary>Pays the rest of the sale in cash and closes it out, each window answered by the pilot; answers the sale sold.</summary>
        private static MetierDebit Encaisser(FenetreVenteNF525 f, Func<Form, bool> pilote)
        {
            Appelle(f, "Espece");
            MetierDebit vendu = f.Lieur._MetierDebit;
            using (Piloter(pilote))
            {
                Appelle(f, "Encaisser");
                Attendre(() => f.Lieur._MetierDebit != vendu);
            }
            // The sale returned is the one that was closed out, not the empty one that replaces
            // it.
            return vendu;
        }

        /// <summary>Answers each message box (keeping its text) and, in the Détaxe list, chooses the mode of this label.</summary>
        private static Func<Form, bool> Reponses(System.Collections.Generic.List<string> textes, string mode = null)
        {
            return w =>
            {
                // The box must still have no result, so a box already answered but not yet closed
                // is not recorded twice on a later tick.
                if (w.GetType().Name.Contains("MessageBox") && w.Visible && !w.Disposing && w.DialogResult == DialogResult.None)
                {
                    // The text is read from the box's private msgbox_text field and every box is
                    // answered Yes.
                    textes.Add(Champ<string>(w, "msgbox_text"));
                    w.DialogResult = DialogResult.Yes;
                }
                if (w is AvTextBox.FenetreRecherche r && r.Visible && r.Text == "Détaxe" && r.Choisi == null)
                {
                    // The mode is picked by the text of the second column; Single throws if none
                    // or more than one row matches.
                    Champ<ListView>(r, "_Liste").Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == mode).Selected = true;
                    r.GetType().GetMethod("Choisir", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(r, null);
                }
                // Returning false keeps the pilot running for every window the close-out opens.
                return false;
            };
        }

        /// <summary>Runs the test with the user's parameters opening the SolPay refund on a stand-in started for it, with this password.</summary>
        private static void AvecSolPay(string motDePasse, Action<string> test)
        {
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            // The address is built from the free port found above; its Port is parsed back out to
            // launch the process.
            string adresse = "http://127.0.0.1:" + ((System.Net.IPEndPoint)l.LocalEndpoint).Port + "/";
            l.Stop();
            var avant = Parametre.CurrentUser.Params;
            using (var sp = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" +
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SolPay.exe") + "\" --port " + new Uri(adresse).Port) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    // The first output line is awaited before the test runs, as the sign that the
                    // server is listening.
                    sp.StandardOutput.ReadLine();
                    var p = new Parametre.ParamsValues("essai-solpay-vente");
                    p.SetValue("ParamsSolPayOpen", true);
                    p.SetValue("ParamsSolPayAdresseServeur", adresse);
                    p.SetValue("ParamsolPayKeyMagasin", "MAGASIN01");
                    p.SetValue("ParamsolPayLogin", "caisse");
                    p.SetValue("ParamsolPayPW", motDePasse);
                    Parametre.CurrentUser.Params = p;
                    test(adresse);
                }
                finally
                {
                    // Parameters are restored and the process killed even when the test fails.
                    Parametre.CurrentUser.Params = avant;
                    sp.Kill();
                }
            }
        }

        [Fact]
        public void Vente_ArticleOfATaxGroup_KeepsItsVatOnTheSavedLine()
        {
            using (var f = Fenetre())
            {
                MetierDebit vendu = VenteTaxee(f, Reponses(new System.Collections.Generic.List<string>()), "TVA1", 30m);
                // The saved line keeps the group's rate 1.2 in its taxe1 column.
                Assert.Equal(1.2m, Sql("SELECT taxe1 FROM detvte WHERE no_ligvte = @p0", vendu.GetLigVteNoLigVte()));
            }
        }

        [Fact]
        public void Detaxe_ModeChosenInTheList_GoesToTheSalePaymentRow()
        {
            AvecSolPay("solpay", adresse =>
            {
                using (var f = Fenetre())
                {
                    // The mode is chosen by its label in the list window titled Détaxe.
                    MetierDebit vendu = VenteTaxee(f, Reponses(new System.Collections.Generic.List<string>(), "Remboursement en espèces à l'aéroport"),
                        "D1", 150m, "D2", 60m);
                    // The payment row holds the transaction id under which the server's page for
                    // this refund is then fetched.
                    string transac = (string)Sql("SELECT transacid FROM modreg WHERE no_ligvte = @p0", vendu.GetLigVteNoLigVte());
                    string page = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(adresse + "detaxe/" + transac);
                    // The taxed base 210.00 is 150 plus 60.
                    Assert.Contains("<td>TVA 20%</td><td>210.00</td>", page);
                    Assert.Contains("(ESP)", page);
                    Assert.Contains("Remboursement : 28.00", page);
                }
            });
        }

        [Fact]
        public void Detaxe_Refused_IsToldToTheCashierAndTheSaleClosedOut()
        {
            // A password the server refuses is passed here; the refusal text must carry the status
            // code 401.
            AvecSolPay("faux", adresse =>
            {
                var textes = new System.Collections.Generic.List<string>();
                using (var f = Fenetre())
                {
                    MetierDebit vendu = VenteTaxee(f, Reponses(textes), "F1", 150m);
                    Assert.Contains(textes, t => t.StartsWith("La détaxe SolPay est refusée") && t.Contains("401"));
                    // The refusal does not stop the close-out: the ticket is printed at 150.00 and
                    // the window moves on to a new, empty sale.
                    Assert.Contains("TOTAL\t150.00", Nouveau("PortTicket-ticket-" + vendu.GetLigVteNoLigVte(), 0));
                    Assert.Empty(f.Lieur._MetierDebit.GetDetVtes());
                }
            });
        }

        [Fact]
        public void Scan_AmbiguousCode_SellsTheArticleChosenInTheDialog()
        {
            // Both articles use the same barcode AMB, at prices 5 and 7, and the next line puts
            // them under one model so the scan is ambiguous.
            long[] a = Article("AMB", 5m), b = Article("AMB", 7m);
            long modele = (long)Sql("INSERT INTO modele (code_modele, libelle) VALUES ('AMB', 'Ambigu') RETURNING no_modele");
            Sql("UPDATE critmod SET no_modele = @p0 WHERE no_critmod IN (@p1, @p2)", modele, a[0], b[0]);
            using (var f = Fenetre())
            using (Piloter(w =>
            {
                if (!(w is LectureCodeBarres.Ambiguite amb && amb.Visible)) return false;
                var l = Champ<LectureCodeBarres.BrowseInfo>(amb, "bList");
                // In the ambiguity list the article is found by its criteria number in the third
                // data column, and the second one, at 7, is picked.
                l.SelectedIndex = l.Items.FindIndex(i => i.data[2].donnee is norteRo.RetourArticle r && r.No_CritMod == b[0]);
                amb.AcceptButton.PerformClick();
                return true;
            }))
            {
                f.ControlRecherche.RechercheParCode("AMB");
                Attendre(() => f.Lieur._MetierDebit.GetDetVtes().Any());
                // The single line sold has the chosen article's price.
                Assert.Equal(7m, f.Lieur._MetierDebit.GetDetVtes().Single().PVTTTC_Reel);
            }
        }

        [Fact]
        public void Reservation_PickedUpAndSold_TheSavedLineKeepsItsOrderNumber()
        {
            long cde = Commande(piu_iCatalog.GestionCdes.TypeCdeClient.OrderCustomer, new object[] { Article("R2", 12m), 1, 0, 12m });
            using (var f = Fenetre())
            {
                using (Piloter(w =>
                {
                    // Checking for no result yet keeps the reservation from being picked again
                    // once it has been accepted.
                    if (w is GestionVteBis.Reservation.ListeReservation lr && lr.Visible && lr.DialogResult == DialogResult.None)
                    {
                        var liste = Champ<Listes.BListView>(lr, "_Liste");
                        liste.SelectedIndex = liste.Items.FindIndex(i => i.data[0].donnee.Equals(cde));
                        // The accept button is clicked through BeginInvoke, so it runs after this
                        // tick returns.
                        lr.BeginInvoke(new MethodInvoker(() => lr.AcceptButton.PerformClick()));
                    }
                    if (!(w is GenerationAcompteReservation g && g.Visible)) return false;
                    Champ<AvControl.ControlCode>(g, "_NoCde").Value = cde;
                    g.DialogResult = DialogResult.OK;
                    return true;
                }))
                    f.Lieur._ImpressionReservation(f, f, null, false);
                // The reservation must be linked and the rest to pay must show the 12 of the order
                // before paying.
                Attendre(() => TicketVenteGestion.ReservationLiee == cde && Champ<decimal>(f, "_ResteAPayer") == 12m);
                Appelle(f, "Espece");
                MetierDebit vendu = f.Lieur._MetierDebit;
                using (Repondre(DialogResult.Yes))
                {
                    Appelle(f, "Encaisser");
                    Attendre(() => f.Lieur._MetierDebit != vendu);
                }
                // The saved detail line keeps the number of the order it came from.
                Assert.Equal(cde, Sql("SELECT no_entcdecli FROM detvte WHERE no_ligvte = @p0", vendu.GetLigVteNoLigVte()));
            }
        }

        [Fact]
        public void Facture_OfACompanyWithNoPersonsName_IsModifiedAndPrinted()
        {
            long noLigVte = Vente(out long noEntVte);
            Sql("INSERT INTO pays (pays) VALUES ('FRANCE')");
            // The invoice has a company name and an intra-community VAT number but no person's
            // name.
            Sql("INSERT INTO facture (no_ligvte, ac_raisonsociale, ac_tvaintra, ac_addr1, ac_codeposte, ac_ville, ac_pays) " +
                "VALUES (@p0, 'Durand SA', 'FR12', '5 quai Bas', '33000', 'Bordeaux', 'FRANCE')", noLigVte);
            using (var uc = Ouvrir(noEntVte))
            {
                // The invoice is loaded once its city appears; it is then modified and printed as
                // in the other invoice test.
                Attendre(() => Champ<VegaControl.VTextBox>(uc, "vTextBoxVille").Text == "Bordeaux");
                Appelle(uc, "vButtonTemplateModifyFact_Click");
                Champ<VegaControl.VTextBox>(uc, "vTextBoxAddr1").Text = "6 quai Bas";
                int n = Fichiers("PortRapport-etat").Length;
                Valider(uc, ActionF8.Facture);
                Assert.Contains("6 quai Bas", Nouveau("PortRapport-etat", n));
                Assert.Equal("6 quai Bas", Sql("SELECT ac_addr1 FROM facture WHERE no_ligvte = @p0", noLigVte));
            }
        }

        [Fact]
        public void Ticket_LinesPreparedInTheBindersSortOrder_TheServiceAfterTheArticle()
        {
            // T1 is a service article, untracked and printed once; T2 is a plain article.
            Service("T1", 3m, false, 1);
            Article("T2", 4m);
            using (var f = Fenetre())
            {
                f.Lieur.Scan("T1", false, false, null, null);
                f.Lieur.Scan("T2", false, false, null, null);
                // T2 comes first in the ticket list although it was scanned second, so the service
                // line sorts after the article.
                Assert.Equal(new[] { "T2", "T1" }, f.TicketVente.GetListeTickNb().Items.Select(i => i.data[0].donnee));
            }
        }
    

        /// <summary>An article that sells a ticket service (tsparams), tracked or not, printed in this number of tickets.</summary>
        private static void Service(string code, decimal prix, bool suivi, int copies)
        {
            // The service parameters row holds the label, whether the service is tracked, and its
            // number of copies; the article is then tied to it.
            long ts = (long)Sql("INSERT INTO tsparams (libelle, suivi, nombredecopy) VALUES (@p0, @p1, @p2) RETURNING no_tsparams", code, suivi, copies);
            Sql("UPDATE article SET no_tsparams = @p0 WHERE no_critmod = @p1", ts, Article(code, prix)[0]);
        }

        [Fact]
        public void Service_TrackedAndUntrackedSold_TheirTicketsPrintedTheTrackedOneWithItsFollowUpsNumber()
        {
            // SVL is untracked with 2 copies and SVS tracked with 1, so 3 service tickets are
            // expected.
            Service("SVL", 15m, false, 2);
            Service("SVS", 25m, true, 1);
            var reponses = Reponses(new System.Collections.Generic.List<string>());
            int n = Fichiers("PortTicket-service-").Length;
            using (var f = Fenetre())
            {
                f.Lieur.Scan("SVL", false, false, null, null);
                f.Lieur.Scan("SVS", false, false, null, null);
                MetierDebit vendu = Encaisser(f, w =>
                {
                    if (w is GestionVteBis.TicketService.ImpressionService s && s.Visible && s.DialogResult == DialogResult.None)
                    {
                        // The print dialog's message is set to Retouche and the follow-up dialog's
                        // note to Ourlet.
                        Champ<TextBox>(s, "_Message").Text = "Retouche";
                        s.DialogResult = DialogResult.OK;
                    }
                    if (w.Text == "Suivi du service" && w.Visible && w.DialogResult == DialogResult.None)
                    {
                        w.Controls.OfType<TextBox>().Single().Text = "Ourlet";
                        w.DialogResult = DialogResult.OK;
                    }
                    // Every other window is left to the shared answers, which reply Yes to message
                    // boxes.
                    return reponses(w);
                });
                Attendre(() => Fichiers("PortTicket-service-").Length == n + 3);
                // Service printing shows a progress window; the database is read only once it has
                // closed.
                Attendre(() => !Application.OpenForms.OfType<DesignProgress.ProgressForm>().Any());
                // The follow-up row is found by its note and by the detail line of SVS, the last
                // line of the sale.
                object suivi = Sql("SELECT no_tssuivis FROM tssuivis WHERE noteclients = 'Ourlet' AND no_detvte = @p0", vendu.GetDetVtes().Last().No_DetVte);
                string[] tickets = Fichiers("PortTicket-service-").Skip(n).Select(File.ReadAllText).ToArray();
                // The two SVL copies carry the message and end with a newline.
                Assert.Equal(2, tickets.Count(t => t.Contains("\nRetouche\n") && t.EndsWith("\n")));
                // Only the tracked ticket ends with the follow-up number.
                Assert.Single(tickets, t => t.Contains("\nOurlet\n") && t.EndsWith("\n" + suivi));
            }
        }

        [Fact]
        public void Reglement_ModeWithACodePayment_ItsVoucherOfferedAndPrinted()
        {
            Article("CD1", 9m);
            // A payment mode is added with behaviour 1, and the finally block deletes it so other
            // tests do not see it.
            Sql("INSERT INTO reglement (code, libelle, comportement) VALUES ('CHE_DIFF', 'Chèque différé', 1)");
            var textes = new System.Collections.Generic.List<string>();
            int n = Fichiers("PortTicket-boncd").Length;
            try
            {
                using (var f = Fenetre())
                {
                    f.Lieur.Scan("CD1", false, false, null, null);
                    // The button is found by its label, which is the label of the added mode.
                    f.Controls.OfType<VegaControl.VButton>().Single(b => b.Text == "Chèque différé").PerformClick();
                    Encaisser(f, Reponses(textes));
                }
            }
            finally { Sql("DELETE FROM reglement WHERE code = 'CHE_DIFF'"); }
            // Closing out asks whether to print a voucher for the deferred payment; the answer Yes
            // leads to the printed voucher.
            Assert.Contains(textes, t => t.StartsWith("Voulez-vous imprimer un bon pour le règlement différé"));
            // 9.00 is the price of CD1, the whole sale paid by this mode.
            Assert.Equal("BON REGLEMENT DIFFERE 9.00", Nouveau("PortTicket-boncd", n));
        }

        [Fact]
        public void Defectueux_CurrentLineMarkedWithItsMessage_IsSavedAndItsMessagePrinted_NothingWithoutALine()
        {
            Article("DF1", 6m);
            int dialogues = 0, n = Fichiers("PortTicket-defectueux").Length;
            using (var f = Fenetre())
            using (Piloter(w =>
            {
                if (w.Visible && w.Text == "Article défectueux" && w.DialogResult == DialogResult.None)
                {
                    dialogues++;
                    w.Controls.OfType<VegaControl.VTextBox>().Single().Text = "Rayure";
                    w.DialogResult = DialogResult.OK;
                }
                return false;
            }))
            {
                var defectueux = f.Controls.OfType<VegaControl.VButton>().Single(b => b.Text == "Défectueux");
                // The first press comes before any line is scanned and opens no dialog, which is
                // why the count below is 1.
                defectueux.PerformClick();
                f.Lieur.Scan("DF1", false, false, null, null);
                // The second press marks the scanned line; the dialog's message is set to Rayure.
                defectueux.PerformClick();
                MetierDebit vendu = Encaisser(f, Reponses(new System.Collections.Generic.List<string>()));
                Assert.Equal(true, Sql("SELECT defectueux FROM detvte WHERE no_ligvte = @p0", vendu.GetLigVteNoLigVte()));
            }
            Assert.Equal(1, dialogues);
            // The printed text is the article code and then the message on a new line.
            Assert.Equal("ARTICLE DEFECTUEUX DF1\nRayure", Nouveau("PortTicket-defectueux", n));
        }

        [Fact]
        public void CartePrepayee_CodeTypedInTheCodeField_IsSoldItsLabelAndTicketPrinted()
        {
            // The card is valid for a year from today and is worth 50.
            long no = (long)Sql("INSERT INTO carteinterne (code, valeur, date_validite) VALUES ('CPP50', 50, current_date + 365) RETURNING no_carteinterne");
            var textes = new System.Collections.Generic.List<string>();
            int etiquettes = Fichiers("PortEltronCarte-carte-" + no).Length, tickets = Fichiers("PortTicket-cartepp-" + no).Length;
            using (var f = Fenetre())
            {
                // The card code is typed in the code field like an article code and becomes a sale
                // line.
                f.ControlRecherche.RechercheParCode("CPP50");
                Attendre(() => f.Lieur._MetierDebit.GetDetVtes().Any());
                MetierDebit vendu = Encaisser(f, Reponses(textes));
                // The line is priced at the card's value of 50.
                Assert.Equal(50m, Sql("SELECT pvtttc_reel FROM detvte WHERE no_ligvte = @p0 AND code = 'CPP50'", vendu.GetLigVteNoLigVte()));
            }
            // A label is printed for the card, and a question about printing its ticket is
            // answered Yes, after which the ticket is printed.
            Assert.Equal("CARTE PREPAYEE " + no, Nouveau("PortEltronCarte-carte-" + no, etiquettes));
            Assert.Contains("Voulez-vous imprimer le ticket de carte prépayée?", textes);
            Assert.StartsWith("CARTE PREPAYEE " + no, Nouveau("PortTicket-cartepp-" + no, tickets));
        }
    }
}
