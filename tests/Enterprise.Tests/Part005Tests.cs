/*
 * Drives the objectives entry screen (SaisieObjectifs) as a user would and checks what it shows
 * and what it writes to the database. Each test seeds stores, salespeople, objectives and sales
 * with Sql, then opens the screen through its plugin menu entry. It reaches the screen's private
 * controls by field name through Champ and calls its event handlers by reflection through Appelle.
 * Grid values are read per day through Cellule, and each expected condition is passed to Attendre
 * before the test relies on it. The dates sit in March 2026, whose 31 days, Mondays and Saturdays
 * give the expected counts and sums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LienSGBDM;
using Listes;
using Objectif;
using Objectif.Object;
using Xunit;
using static Enterprise.Tests.Outils;

namespace Enterprise.Tests
{
    public class Part005Tests
    {
        /// <summary>
        /// The month most tests open. March has 31 days, hence the 31 grid rows expected further
        /// down.
        /// </summary>
        private static readonly DateTime Mars = new DateTime(2026, 3, 1);

        /// <summary>
        /// xUnit builds a new instance for each test, so the connection is made again before every
        /// test.
        /// </summary>
        public Part005Tests()
        {
            SGBDM.Connecter(Outils.Cs);
        }

        /// <summary>
        /// Inserts a store and returns the key produced by RETURNING. The cast requires Sql to hand
        /// the scalar back as a long.
        /// </summary>
        private static long Magasin(string nom) { return (long)Sql("INSERT INTO magasin (nom) VALUES (@p0) RETURNING no_magasin", nom); }

        /// <summary>
        /// Looks the method up on SaisieObjectifs by name, public or not. With no args it looks for
        /// an event-handler signature (object, EventArgs) and passes the form itself as sender with
        /// EventArgs.Empty. Otherwise the overload is chosen from the runtime types of args, so no
        /// argument may be null.
        /// </summary>
        internal static object Appelle(object o, string methode, params object[] args)
        {
            return typeof(SaisieObjectifs).GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null,
                args.Length == 0 ? new[] { typeof(object), typeof(EventArgs) } : args.Select(a => a.GetType()).ToArray(), null)
                .Invoke(o, args.Length == 0 ? new object[] { o, EventArgs.Empty } : args);
        }

        /// <summary>Opens a screen through its menu entry (behind the licence check, which grants nothing).</summary>
        internal static SaisieObjectifs Ouvrir(string entree)
        {
            // GetEntries is non-public, so the menu entries are read by reflection from a fresh
            // PluginInfos.
            var entrees = (PlugIns.PluginEntry[])typeof(PluginInfos).GetMethod("GetEntries", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new PluginInfos(), null);
            // The current rights deny Ecran_ChiffreAffaire, yet the screen must still open below.
            Assert.False(SGBDM.Replicateur.CurrentRights[IOLicence.CSTRights.Ecran_ChiffreAffaire]);
            // The entry's Execute gets a shown owner form, so the screen it opens is found in
            // OwnedForms. Single then requires exactly one owned form.
            var owner = new Form();
            owner.Show();
            // Single fails if no menu text, or more than one, ends with the given text. The '&'
            // mnemonic is part of that text.
            entrees.OfType<AvForm.VFormPluginEntry>().Single(e => e.Menu.EndsWith(entree)).Execute(owner);
            return (SaisieObjectifs)owner.OwnedForms.Single();
        }

        internal static NewListeObjectif Grille(SaisieObjectifs f) { return Champ<NewListeObjectif>(f, "listeObjectif1"); }

        /// <summary>The value of a column of the line of a day (null while the day is not shown).</summary>
        internal static decimal? Cellule(SaisieObjectifs f, DateTime jour, string colonne)
        {
            // Rows carry their day as a DateTime Tag and are matched with Equals, so the day
            // passed in must have no time part.
            BListViewItem l = Grille(f).Items.FirstOrDefault(i => jour.Equals(i.Tag));
            // The column is located through the Index of the BColumnHeader field with that name,
            // and the value is read as a Decimal.
            return l == null ? (decimal?)null : l.data[Champ<BColumnHeader>(f, colonne).Index].Decimal;
        }

        /// <summary>The store screen on a store and a month.</summary>
        internal static SaisieObjectifs OuvrirMagasin(long noMagasin, DateTime mois)
        {
            SaisieObjectifs f = Ouvrir("Objectifs &magasin");
            Champ<AvForm.AvDate>(f, "avDate").Date = mois;
            Champ<AvTextBox.AvMagasin>(f, "avMagasin").Choix = noMagasin.ToString();
            // The wait is on the row tagged with mois itself, so mois must be a day the grid
            // shows, such as the first of the month.
            Attendre(() => Cellule(f, mois, "bObjectif") != null);
            return f;
        }

        [Fact]
        public void Magasin_UnMois_LaGrilleMontreObjectifsRealisesN1CumulsEtTotal()
        {
            // Example traced: 2026-03-02 has an objective of 1000 and two sales, 600 and 200, so
            // its realised value is 800 and its variation is 800 / 1000 = 0.8.
            long m = Magasin("Lyon");
            Sql("INSERT INTO objectif (no_magasin, date_vte, ca_prev) VALUES (@p0, '2026-03-02', 1000), (@p0, '2026-03-03', 500), (@p0, '2025-03-03', 400)", m);
            // The 2025-03-03 objective of 400 and sale of 300 are expected on the 2026-03-02 row.
            // Both days are Mondays, 364 days apart.
            Sql("INSERT INTO entvte (no_magasin, date_vte, ca_reel) VALUES (@p0, '2026-03-02', 600), (@p0, '2026-03-02', 200), (@p0, '2025-03-03', 300)", m);
            SaisieObjectifs f = OuvrirMagasin(m, Mars);
            Attendre(() => Cellule(f, new DateTime(2026, 3, 2), "bObjectif") == 1000);
            DateTime j = new DateTime(2026, 3, 2);
            Assert.Equal(800m, Cellule(f, j, "bRealiser"));
            Assert.Equal(0.8m, Cellule(f, j, "bVariation"));
            Assert.Equal(400m, Cellule(f, j, "bOjectifAnn_1"));
            Assert.Equal(300m, Cellule(f, j, "bRaliserAnn_1"));
            // The cumulative objective on the 3rd adds both days: 1000 + 500 = 1500. With no other
            // objective in the month, the total row also shows 1500.
            Assert.Equal(1500m, Cellule(f, new DateTime(2026, 3, 3), "bObjectifC"));
            Assert.Equal(31, Grille(f).Items.Count);
            Assert.Equal(1500m, Grille(f).donneeTotal.data[Champ<BColumnHeader>(f, "bObjectif").Index].Decimal);
            f.Close();
        }

        [Fact]
        public void Magasin_SaisieEnregistree_InsertPuisUpdateSansDoublon_FermerDemande()
        {
            long m = Magasin("Nantes");
            Sql("INSERT INTO objectif (no_magasin, date_vte, ca_prev) VALUES (@p0, '2026-03-02', 1000)", m);
            SaisieObjectifs f = OuvrirMagasin(m, Mars);
            Attendre(() => Cellule(f, new DateTime(2026, 3, 2), "bObjectif") == 1000);
            NewListeObjectif g = Grille(f);
            // Enters a value as a user would: it finds the day's row, opens the editor on the
            // objective column, types into ControlSaisies[1] and validates.
            Action<DateTime, string> saisir = (jour, valeur) =>
            {
                int ligne = g.Items.FindIndex(i => jour.Equals(i.Tag));
                g.Edite(ligne, g.Columns.IndexOf(Champ<BColumnHeader>(f, "bObjectif")));
                g.ControlSaisies[1].Text = valeur;
                g.ValideSaisie();
            };
            saisir(new DateTime(2026, 3, 2), "1500");
            saisir(new DateTime(2026, 3, 4), "300");
            // 1500 replaces the 2nd's 1000, and the 4th gets 300, giving a total of 1800.
            Assert.Equal(1800m, g.donneeTotal.data[Champ<BColumnHeader>(f, "bObjectif").Index].Decimal);
            // ContainHasBeenModified is non-public. It is read by reflection to see whether
            // unsaved edits remain.
            Func<bool> modifie = () => (bool)typeof(SaisieObjectifs).GetMethod("ContainHasBeenModified", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null);
            Assert.True(modifie());
            Appelle(f, "vOk_Click");
            // After the save the 4th is a new row, so two rows are expected and no pending edit.
            Attendre(() => (long)Sql("SELECT count(*) FROM objectif WHERE no_magasin = @p0", m) == 2 && !modifie());
            // Changing the 4th again must update its row. The sum becomes 1500 + 350 = 1850 while
            // the count stays at 2.
            saisir(new DateTime(2026, 3, 4), "350");
            Appelle(f, "vOk_Click");
            Attendre(() => (decimal)Sql("SELECT coalesce(sum(ca_prev), 0) FROM objectif WHERE no_magasin = @p0", m) == 1850m && !modifie());
            Assert.Equal(2L, Sql("SELECT count(*) FROM objectif WHERE no_magasin = @p0", m));
            f.Close();
        }

        [Fact]
        public void FlechesDuMois_ChangementDeMagasin_Tous_RechargentLaGrille()
        {
            long a = Magasin("A"), b = Magasin("B");
            // Store a has 70 on April 1 and 5 on February 1, and store b has 30 on April 1. Each
            // reload below is recognised by which of these values shows.
            Sql("INSERT INTO objectif (no_magasin, date_vte, ca_prev) VALUES (@p0, '2026-04-01', 70), (@p1, '2026-04-01', 30), (@p0, '2026-02-01', 5)", a, b);
            SaisieObjectifs f = OuvrirMagasin(a, Mars);
            // March plus one month shows April.
            Appelle(f, "vPlusMois_Click");
            Attendre(() => Cellule(f, new DateTime(2026, 4, 1), "bObjectif") == 70);
            Champ<AvTextBox.AvMagasin>(f, "avMagasin").Choix = b.ToString();
            Attendre(() => Cellule(f, new DateTime(2026, 4, 1), "bObjectif") == 30);
            Champ<VegaControl.VCheckBox>(f, "vCheckTout").Checked = true;
            // With every store, April 1 adds at least a's 70 and b's 30.
            Attendre(() => Cellule(f, new DateTime(2026, 4, 1), "bObjectif") >= 100);
            Champ<VegaControl.VCheckBox>(f, "vCheckTout").Checked = false;
            Champ<AvTextBox.AvMagasin>(f, "avMagasin").Choix = a.ToString();
            // Two steps back from April lands on February, where only a's 5 exists.
            Appelle(f, "vMoinsMois_Click");
            Appelle(f, "vMoinsMois_Click");
            Attendre(() => Cellule(f, new DateTime(2026, 2, 1), "bObjectif") == 5);
            f.Close();
        }

        [Fact]
        public void Vendeur_UnMois_ObjectifsEtVentesDuVendeur()
        {
            long m = Magasin("Caen");
            // The first name is stored in lower case; the grid title expected below shows it as
            // Jean-Paul.
            long v = (long)Sql("INSERT INTO vendeur (nom, prenom, no_magasin) VALUES ('DURAND', 'jean-paul', @p0) RETURNING no_vendeur", m);
            long e = (long)Sql("INSERT INTO entvte (no_magasin, date_vte) VALUES (@p0, '2026-03-05') RETURNING no_entvte", m);
            long l = (long)Sql("INSERT INTO ligvte (no_entvte) VALUES (@p0) RETURNING no_ligvte", e);
            // Realised sales are expected to be 140 = (100 − 10) + (50 − 0), so each detail counts
            // its pvt minus its remise.
            Sql("INSERT INTO detvte (no_ligvte, no_vendeur, pvt, remise) VALUES (@p0, @p1, 100, 10), (@p0, @p1, 50, 0)", l, v);
            Sql("INSERT INTO objectifs_vendeur (no_vendeur, date_vte, ca_prev) VALUES (@p0, '2026-03-05', 120)", v);
            SaisieObjectifs f = Ouvrir("Objectifs &vendeur");
            Champ<AvForm.AvDate>(f, "avDate").Date = Mars;
            Champ<AvTextBox.AvVendeur>(f, "avVendeur").Choix = v.ToString();
            Attendre(() => Cellule(f, new DateTime(2026, 3, 5), "bObjectif") == 120);
            Assert.Equal(140m, Cellule(f, new DateTime(2026, 3, 5), "bRealiser"));
            // The month is formatted with the "y" (year and month) pattern of the application's
            // current culture.
            Assert.Equal("Objectifs de Jean-Paul DURAND pour " + Mars.ToString("y", LoadResources.LoadPack.CurrentCulture), Grille(f).Text);
            f.Close();
        }
    
        /// <summary>
        /// Short alias of Champ.
        /// </summary>
        private static T C<T>(SaisieObjectifs f, string nom) { return Champ<T>(f, nom); }

        [Fact]
        public void Reporter_N1_Selection_EtSaisieJournees_RemplissentLeMois()
        {
            long m = Magasin("Metz"), b = Magasin("Toul");
            Sql("INSERT INTO objectif (no_magasin, date_vte, ca_prev) VALUES (@p0, '2025-03-03', 400), (@p1, '2026-02-02', 77)", m, b);
            SaisieObjectifs f = OuvrirMagasin(m, Mars);
            // Copies last year's objectives at 50%. The 400 of Monday 2025-03-03 arrives on Monday
            // 2026-03-02 as 200.
            C<VegaControl.VCheckBox>(f, "vCheckMJ").Checked = true;
            C<VegaControl.VNumericUpDown>(f, "vNmoins1").Value = 50;
            C<VegaControl.VRadioButton>(f, "vRObjectif").Checked = true;
            Appelle(f, "vApRepoter_Click");
            Assert.Equal(200m, Cellule(f, new DateTime(2026, 3, 2), "bObjectif"));

            // Copies from store b's February 2026 instead. The 77 of Monday 2026-02-02 lands on
            // Monday 2026-03-02, and the 50% still set gives 38.5.
            C<VegaControl.VRadioButton>(f, "vRSelection").Checked = true;
            C<AvTextBox.AvRechFile>(f, "avRechFileObjCopie").Choix = b.ToString();
            C<AvForm.AvDate>(f, "avDateObjCopieMag").Date = new DateTime(2026, 2, 1);
            Appelle(f, "vApRepoter_Click");
            Attendre(() => Cellule(f, new DateTime(2026, 3, 2), "bObjectif") == 38.5m);

            // Enters 90 on the days coded 1 in the list. Monday 2026-03-09 gets it and Tuesday
            // 2026-03-10 stays at 0.
            C<AvTextBox.AvSelectDays>(f, "avSelectDays1").DaysList = ",1,";
            C<LienSGBDM.UIs.SchemaNumericUpDown>(f, "vSaisieJObjectif").Value = 90;
            Appelle(f, "vApSJour_Click");
            Assert.Equal(90m, Cellule(f, new DateTime(2026, 3, 9), "bObjectif"));
            Assert.Equal(0m, Cellule(f, new DateTime(2026, 3, 10), "bObjectif"));
            f.Dispose();
        }

        [Fact]
        public void Dupliquer_VersLesMagasinsChoisis_Enregistre()
        {
            long m = Magasin("Brest"), b = Magasin("Vannes"), c = Magasin("Quimper");
            Sql("INSERT INTO objectif (no_magasin, date_vte, ca_prev) VALUES (@p0, '2026-03-02', 110), (@p0, '2026-03-03', 120)", m);
            SaisieObjectifs f = OuvrirMagasin(m, Mars);
            Attendre(() => Cellule(f, new DateTime(2026, 3, 3), "bObjectif") == 120);
            // Store b is checked by its number in the multi-store list. Store c is left unchecked.
            var liste = C<AvControl.AvMultiMag>(f, "avMultiMag1").Liste;
            liste.SetItemChecked(liste.Items.Cast<InfosReaders.InfosMagasin>().ToList().FindIndex(x => x.NoMagasin == b.ToString()), true);
            Appelle(f, "vDupliquation_Click");
            // b receives both of the source store's days: 110 + 120 = 230. c must get nothing.
            Attendre(() => (decimal)Sql("SELECT coalesce(sum(ca_prev), 0) FROM objectif WHERE no_magasin = @p0", b) == 230m);
            Assert.Equal(0L, Sql("SELECT count(*) FROM objectif WHERE no_magasin = @p0", c));
            f.Dispose();
        }

        [Fact]
        public void Vendeurs_VentilationDeLObjectifMagasin_EtDuplication_VersLesVendeursChoisis()
        {
            long m = Magasin("Dijon");
            // Each call creates a salesperson of store m with the given surname.
            Func<string, long> vendeur = nom => (long)Sql("INSERT INTO vendeur (nom, prenom, no_magasin) VALUES (@p0, 'x', @p1) RETURNING no_vendeur", nom, m);
            long v1 = vendeur("UN"), v2 = vendeur("DEUX"), v3 = vendeur("TROIS");
            Sql("INSERT INTO objectif (no_magasin, date_vte, ca_prev) VALUES (@p0, '2026-03-05', 300)", m);
            SaisieObjectifs f = Ouvrir("Objectifs &vendeur");
            C<AvForm.AvDate>(f, "avDate").Date = Mars;
            C<AvTextBox.AvVendeur>(f, "avVendeur").Choix = v1.ToString();
            Attendre(() => Cellule(f, Mars, "bObjectif") != null);
            // Checks one salesperson, found by number, in the named multi-salesperson list.
            Action<string, long> cocher = (controle, v) =>
            {
                var l = C<AvControl.AvMultiVendeurs>(f, controle).Liste;
                l.SetItemChecked(l.Items.Cast<InfosReaders.InfosVendeur>().ToList().FindIndex(x => x.NoVendeur == v.ToString()), true);
            };
            cocher("avMultiVendeurs1", v1);
            cocher("avMultiVendeurs1", v2);
            // 80% of the store's 300 on the 5th is shared between the two checked salespeople, 120
            // each.
            C<VegaControl.VNumericUpDown>(f, "vVentilObjPerc").Value = 80;
            Appelle(f, "vButtonVentilObj_Click");
            Attendre(() => (long)Sql("SELECT count(*) FROM objectifs_vendeur WHERE no_vendeur IN (@p0, @p1) AND date_vte = '2026-03-05' AND ca_prev = 120", v1, v2) == 2);
            Attendre(() => Cellule(f, new DateTime(2026, 3, 5), "bObjectif") == 120);

            // Enters 15 on the days coded 6. The later total of 180 = 120 + 4 × 15 matches the
            // four Saturdays of March 2026 (7, 14, 21, 28).
            C<AvTextBox.AvSelectDays>(f, "avSelectDays1").DaysList = ",6,";
            C<LienSGBDM.UIs.SchemaNumericUpDown>(f, "vSaisieJObjectif").Value = 15;
            Appelle(f, "vApSJour_Click");
            // Duplicates the shown grid only to v3, so v2 keeps only the ventilated 5th.
            cocher("avMultiVd1", v3);
            Appelle(f, "vButtonDVendeur_Click");
            Attendre(() => (decimal)Sql("SELECT coalesce(sum(ca_prev), 0) FROM objectifs_vendeur WHERE no_vendeur = @p0", v3) == 180m);
            Assert.Equal(0L, Sql("SELECT count(*) FROM objectifs_vendeur WHERE no_vendeur = @p0 AND date_vte <> '2026-03-05'", v2));
            f.Dispose();
        }

        [Fact]
        public void EnFonctionDesJours_MontantReparti_ParPourcentageDuJour()
        {
            long m = Magasin("Pau");
            SaisieObjectifs f = OuvrirMagasin(m, Mars);
            // The other weekdays are set to zero so that Monday and Saturday make up 100%
            // together.
            foreach (string j in new[] { "vMardi", "vMercredi", "vJeudi", "vVendredi", "vSamedi", "vDimanche" })
                C<VegaControl.VNumericUpDown>(f, j).Value = 0;
            C<VegaControl.VNumericUpDown>(f, "vLundi").Value = 60;
            C<VegaControl.VNumericUpDown>(f, "vSamedi").Value = 40;
            Assert.Equal("Total des % : 100", C<VegaControl.VLabel>(f, "vTotalp100").Text);
            C<VegaControl.VRadioButton>(f, "vEnFJMontant").Checked = true;
            // 3100 is split by weekday share. Monday gets 60% = 1860 over five Mondays (2, 9, 16,
            // 23, 30), 372 each. Saturday gets 40% = 1240 over four Saturdays, 310 each. That
            // makes nine rows written.
            C<LienSGBDM.UIs.SchemaNumericUpDown>(f, "vMontantEnJour").Value = 3100;
            Appelle(f, "vAppJour_Click");
            Attendre(() => (long)Sql("SELECT count(*) FROM objectif WHERE no_magasin = @p0", m) == 9);
            Assert.Equal(372m, (decimal)Sql("SELECT ca_prev FROM objectif WHERE no_magasin = @p0 AND date_vte = '2026-03-02'", m));
            Assert.Equal(310m, (decimal)Sql("SELECT ca_prev FROM objectif WHERE no_magasin = @p0 AND date_vte = '2026-03-07'", m));
            Attendre(() => Cellule(f, new DateTime(2026, 3, 2), "bObjectif") == 372m);
            f.Dispose();
        }

        [Fact]
        public void Graphiques_DuMoisEtDeLAnnee_NEtN1()
        {
            long m = Magasin("Albi");
            Sql("INSERT INTO objectif (no_magasin, date_vte, ca_prev) VALUES (@p0, '2026-03-02', 1000), (@p0, '2026-01-10', 50), (@p0, '2025-03-03', 400)", m);
            Sql("INSERT INTO entvte (no_magasin, date_vte, ca_reel) VALUES (@p0, '2026-03-02', 500), (@p0, '2025-03-03', 400)", m);
            SaisieObjectifs f = OuvrirMagasin(m, Mars);
            Attendre(() => Cellule(f, new DateTime(2026, 3, 2), "bObjectif") == 1000);
            var onglets = C<VegaControl.VTabControl>(f, "vTabControlObjectif");
            onglets.SelectedTab = C<VegaControl.VTabPage>(f, "vTabGrapheMois");
            // The month chart is expected filled as soon as its tab is selected. Points[1] of the
            // first series holds the 2nd's objective of 1000.
            var mois = C<GraphStat.Statistique>(f, "statistiqueMois").Stat;
            Assert.Equal(14, mois.Count);
            Assert.Equal(1000m, mois[0].Value.Points[1].Value);

            onglets.SelectedTab = C<VegaControl.VTabPage>(f, "vTabGrapheAnnee");
            var an = C<GraphStat.Statistique>(f, "statistiqueAnnee").Stat;
            // The year chart is waited for because its series are read after its tab is selected.
            Attendre(() => an.Count == 14);
            Assert.Equal(12, an[0].Value.Points.Count);
            // The year axis runs over the twelve months ending with the chosen month. Index 11 is
            // March 2026, index 9 is January 2026 (50), and series 2 holds March 2025 (400).
            Assert.Equal(1000m, an[0].Value.Points[11].Value);
            Assert.Equal(50m, an[0].Value.Points[9].Value);
            Assert.Equal(400m, an[2].Value.Points[11].Value);
            // Variation A/AN-1: (500/1000) / (400/400)
            Assert.Equal(0.5m, an.Single(s => s.Value.Nom == "Variation A/AN-1").Value.Points[11].Value);
            f.Dispose();
        }

        [Fact]
        public void Options_GardeesParUtilisateur_EtTheme()
        {
            long m = Magasin("Sète");
            SaisieObjectifs f = OuvrirMagasin(m, Mars);
            // Turning cumulatives off hides bObjectifC, and the CCnOOn sort puts bJourC first.
            C<VegaControl.VCheckBox>(f, "vCheckRelatif").Checked = true;
            C<VegaControl.VCheckBox>(f, "vCheckC").Checked = false;
            C<VegaControl.AvComboBoxEnum>(f, "vTrie").SelectedItem = TrieRapide.CCnOOn;
            Assert.Equal(C<BColumnHeader>(f, "bJourC"), Grille(f).Columns[0]);
            Assert.True(C<BColumnHeader>(f, "bObjectifC").IsCacher());
            var theme = Parametre.CurrentUser.Params.LocalComportement.Theme;
            // After the theme is reapplied, the Saturday style must follow
            // ParamsCouleurImportant2.
            theme.ParamsCouleurImportant2 = System.Drawing.Color.Purple;
            Parametre.Params.AppliquerTheme();
            Assert.Equal(System.Drawing.Color.Purple, C<BStyle>(f, "bSamedi").ForeColor);
            f.Close();

            // Reopening for the same store and month must bring back the options chosen before the
            // close.
            f = OuvrirMagasin(m, Mars);
            Assert.True(C<VegaControl.VCheckBox>(f, "vCheckRelatif").Checked);
            Assert.Equal(CheckState.Unchecked, C<VegaControl.VCheckBox>(f, "vCheckC").CheckState);
            Assert.True(C<BColumnHeader>(f, "bObjectifC").IsCacher());
            Assert.Equal(TrieRapide.CCnOOn, C<VegaControl.AvComboBoxEnum>(f, "vTrie").SelectedItem);
            // These options are set to the other values before the final close.
            C<VegaControl.VCheckBox>(f, "vCheckRelatif").Checked = false;
            C<VegaControl.VCheckBox>(f, "vCheckC").Checked = true;
            C<VegaControl.AvComboBoxEnum>(f, "vTrie").SelectedItem = TrieRapide.OOnCCn;
            f.Close();
        }

        [Fact]
        public void Ventilation_LaGrilleDuVendeurMontreCeQuiEstEcrit()
        {
            long m = Magasin("Lyon");
            long paul = (long)Sql("INSERT INTO vendeur (nom, prenom, no_magasin) VALUES ('PAUL', 'x', @p0) RETURNING no_vendeur", m);
            long anne = (long)Sql("INSERT INTO vendeur (nom, prenom, no_magasin) VALUES ('ANNE', 'x', @p0) RETURNING no_vendeur", m);
            Sql("INSERT INTO objectif (no_magasin, date_vte, ca_prev) VALUES (@p0, '2026-03-02', 1000)", m);
            Sql("INSERT INTO objectifs_vendeur (no_vendeur, date_vte, ca_prev) VALUES (@p0, '2026-03-05', 120)", paul);
            SaisieObjectifs f = Ouvrir("Objectifs &vendeur");
            C<AvForm.AvDate>(f, "avDate").Date = Mars;
            C<AvTextBox.AvVendeur>(f, "avVendeur").Choix = paul.ToString();
            Attendre(() => Cellule(f, new DateTime(2026, 3, 5), "bObjectif") == 120);
            var l = C<AvControl.AvMultiVendeurs>(f, "avMultiVendeurs1").Liste;
            // Checks only paul and anne and unchecks every other salesperson in the list.
            for (int i = 0; i < l.Items.Count; i++)
                l.SetItemChecked(i, new[] { paul, anne }.Any(v => v.ToString() == ((InfosReaders.InfosVendeur)l.Items[i]).NoVendeur));
            C<VegaControl.VNumericUpDown>(f, "vVentilObjPerc").Value = 80;
            Appelle(f, "vButtonVentilObj_Click");
            // 80% of the store's 1000 on the 2nd is split between the two, giving 400 to paul. His
            // 120 on the 5th drops to 0, so the ventilation replaces the month rather than adding
            // to it.
            Attendre(() => Cellule(f, new DateTime(2026, 3, 2), "bObjectif") == 400);
            Assert.Equal(0m, Cellule(f, new DateTime(2026, 3, 5), "bObjectif"));
            Assert.Equal(400m, Grille(f).donneeTotal.data[C<BColumnHeader>(f, "bObjectif").Index].Decimal);
            f.Dispose();
        }

        [Fact]
        public void Grille_LigneConstruite_ColonneRedimensionneeDeplaceeEtParDefaut_LEcranRecalcule()
        {
            SaisieObjectifs f = OuvrirMagasin(Magasin("Rodez"), Mars);
            NewListeObjectif g = Grille(f);
            var jours = new List<int>();
            // Collects the Apparence of the day column for every row built.
            g.AppelLigne += (a, b, c, d, e, k, n, p, ligne) => jours.Add(ligne.data[C<BColumnHeader>(f, "bJour").Index].Apparence);
            // Builds the rows without a thread, so all 31 calls have happened when it returns.
            g.GeneListeNonThread();
            Assert.Equal(Enumerable.Repeat(1, 31), jours);
            // Simulates a left-button drag at height 5 in the grid, from x = de to x = a.
            Action<int, int> tirer = (de, a) =>
            {
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(g, new object[] { new MouseEventArgs(MouseButtons.Left, 1, de, 5, 0) });
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(g, new object[] { new MouseEventArgs(MouseButtons.Left, 1, a, 5, 0) });
            };
            // This drag hides bObjectif and leaves the objective check box indeterminate.
            tirer(120, 60);
            Assert.True(C<BColumnHeader>(f, "bObjectif").IsCacher());
            Assert.Equal(CheckState.Indeterminate, C<VegaControl.VCheckBox>(f, "vCheckO").CheckState);
            // While ColumnMove is off, the same drag does not reorder columns.
            tirer(90, 10);
            Assert.Equal(C<BColumnHeader>(f, "bJour"), g.Columns[0]);
            g.ColumnMove = true;
            tirer(90, 10);
            // With ColumnMove on, bRealiser becomes first and the quick sort no longer matches, so
            // the combo is emptied.
            Assert.Equal(C<BColumnHeader>(f, "bRealiser"), g.Columns[0]);
            Assert.Null(C<VegaControl.AvComboBoxEnum>(f, "vTrie").SelectedItem);
            // The first context-menu item brings back the column layout: objective shown and the
            // OOnCCn sort.
            g.ContextMenuStrip.Items[0].PerformClick();
            Assert.Equal(CheckState.Checked, C<VegaControl.VCheckBox>(f, "vCheckO").CheckState);
            Assert.Equal(TrieRapide.OOnCCn, C<VegaControl.AvComboBoxEnum>(f, "vTrie").SelectedItem);
            f.Close();
        }
    }
}
