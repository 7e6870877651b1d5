/*
 * Runs the program's business classes against the test database and checks their effects with
 * direct SQL through the Sql helper. Each test opens its own ContexteReplicateur from Ctx() and
 * calls the code under test inside it. The size-grid tests build grids in memory or import them by
 * tag, then read them back. The purge and average-price tests first insert rows straight into the
 * tables, run the job or recalculation, and then count or read those rows. Some assertions are
 * made after the context is disposed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using logger;
using norteRo.Metier.BaseSetup;
using norteRo.Utilitaire;
using Npgsql;
using RepGestionBase;
using RepGestionBase.Manager;
using RepGestionSQL;
using Xunit;
using static Enterprise.Tests.Outils;

namespace Enterprise.Tests
{
    public class Part007Tests
    {
        /// <summary>
        /// Each test gets a fresh replicator context over a new connection pool on the test
        /// connection string, with null as its second argument.
        /// </summary>
        internal static ContexteReplicateur Ctx() { return new ContexteReplicateur(new SqlConnectionsPool(Cs), null); }

        [Fact]
        public void GrilleTaille_CompletedSavedAndReloadedInNaturalOrder_OverflowRefused()
        {
            using (var ctx = Ctx())
            {
                var g = new MetierGrilleTaille(ctx.UserParams);
                g.SetGrilleTailleLibelle("Essai");
                // The labels go in mixed case and in no order; the reload below shows they are
                // stored lowercased and sorted.
                g.CompleteGrille(ctx, new List<string> { "XL", "2", "s", "12 mois", "m" });
                g.Sauvegarde(ctx);
                var relue = MetierGrilleTaille.LoadFromGrilleTaille(ctx, g.GetGrilleTailleNoGrilleTaille().ToString());
                // The expected order is s, m, xl, 12 mois, 2: the letter sizes come first in size
                // order, whatever their input order.
                Assert.Equal(new[] { "s", "m", "xl", "12 mois", "2" }, relue.GetLibTailles().Take(5).Select(t => t.Libelle));
                Assert.Equal(5L, Sql("SELECT count(*) FROM libtaille WHERE no_grille_taille = @p0", g.GetGrilleTailleNoGrilleTaille()));
                // Deleting by the label's MagicRef and saving again removes the row from
                // libtaille, taking the count from 5 to 4.
                relue.DeleteLibTaille(relue.GetLibTailles().Single(t => t.Libelle == "xl").MagicRef);
                relue.Sauvegarde(ctx);
                Assert.Equal(4L, Sql("SELECT count(*) FROM libtaille WHERE no_grille_taille = @p0", g.GetGrilleTailleNoGrilleTaille()));
                // The same six labels in two opposite orders must give one order, which shows that
                // the order depends on the labels and not on the input. Split(',') leaves a
                // leading space on all but the first label, and the expected text shows those
                // spaces trimmed.
                foreach (string libelles in new[] { "40, L, Taille unique, M, 38, XS", "XS, 38, M, Taille unique, L, 40" })
                {
                    var autre = new MetierGrilleTaille(ctx.UserParams);
                    autre.CompleteGrille(ctx, libelles.Split(',').ToList());
                    Assert.Equal("taille unique, xs, m, l, 38, 40", string.Join(", ", autre.GetLibTailles().Take(6).Select(t => t.Libelle)));
                }

                var sansNom = new MetierGrilleTaille(ctx.UserParams);
                sansNom.AddLibTaille("s", 1);
                // A grid that has sizes but no name is refused on save with a data error, not
                // saved.
                Assert.Equal("Nom de la grille non défini", Assert.Throws<RepMetier.CMetier.ErreurDataException>(() => sansNom.Sauvegarde(ctx)).Message);

                // Seventeen more labels on the reloaded grid, which already holds four, must raise
                // the overflow error with its numbered message.
                var trop = Enumerable.Range(1, 17).Select(i => "t" + i).ToList();
                var ex = Assert.Throws<UEG_Exception>(() => relue.CompleteGrille(ctx, trop));
                Assert.Equal("Erreur 16777378 : Débordement de taille", ex.Message);
            }
        }

        [Fact]
        public void GrilleTaille_ImportedTwiceByTagMeta_ReordersInPlaceAndIsLoadedSinceDate()
        {
            // The licence id and the prefix both appear in what is imported: the tags read below
            // are built from "mc", "l1" and the source numbers, and the grid's label gets the "mc
            // " prefix.
            var etat = new MetaCentral.EtatServeur { ServeurLicenceID = "l1" };
            etat.MetaComportement.Prefix = "mc ";
            Func<string, string, MetierGrilleTaille.GrilleTaille> grille = (a, b) => new MetierGrilleTaille.GrilleTaille
            {
                NoGrilleTaille = 7, Libelle = "Chaussures",
                Tailles = { new MetierGrilleTaille.GrilleTaille.Taille { NoLibTaille = 70, Libelle = a, Ordre = 1 },
                            new MetierGrilleTaille.GrilleTaille.Taille { NoLibTaille = 71, Libelle = b, Ordre = 2 } }
            };
            DateTime depuis = DateTime.UtcNow.AddMinutes(-1);
            using (var ctx = Ctx())
            {
                // Importation returns false on both runs here.
                Assert.False(MetierGrilleTaille.GrilleTaille.Importation(ctx, new List<MetierGrilleTaille.GrilleTaille> { grille("38", "39") }, etat));
                // The tag of source size 70 is mc-l1-70. Its row number is kept so the second
                // import can be checked against the same row.
                long no = (long)Sql("SELECT no_libtaille FROM libtaille WHERE tagmeta = 'mc-l1-70'");
                // The second import swaps the two labels of the same source sizes 70 and 71.
                Assert.False(MetierGrilleTaille.GrilleTaille.Importation(ctx, new List<MetierGrilleTaille.GrilleTaille> { grille("39", "38") }, etat));

                var g = MetierGrilleTaille.LoadFromTagMeta(ctx, "mc-l1-7");
                Assert.True(g.GettGrilleTailleProtected());
                // The row first created for size 70 now has label 39 at position 1, so the
                // reimport rewrote the existing row instead of adding a new one.
                Assert.Equal("39", Sql("SELECT libelle FROM libtaille WHERE no_libtaille = @p0 AND ordre = 1", no));
                // Load with a date one minute back must return the imported grid, with its label
                // prefixed and lowercased and its sizes in the new order.
                var charge = MetierGrilleTaille.GrilleTaille.Load(ctx, depuis).Single(x => x.NoGrilleTaille == g.GetGrilleTailleNoGrilleTaille());
                Assert.Equal("mc chaussures", charge.Libelle);
                Assert.Equal(new[] { "39", "38" }, charge.Tailles.Select(t => t.Libelle));
            }
        }
    

        [Fact]
        public void SuppressionBASE_PurgesOnlyOldQuarantinedRowsAndOldUnreturnedVouchers_AfterDeferredOperations()
        {
            string vieux = "now() - interval '2 months'";
            // Only purge combines quarantine 1 with a last change two months old. The row recent
            // is quarantined but recently changed, and actif is old but not quarantined.
            long purge = (long)Sql("INSERT INTO entech (quarantaine, t_lastmodif) VALUES (1, " + vieux + ") RETURNING no_entech");
            long recent = (long)Sql("INSERT INTO entech (quarantaine) VALUES (1) RETURNING no_entech");
            long actif = (long)Sql("INSERT INTO entech (quarantaine, t_lastmodif) VALUES (0, " + vieux + ") RETURNING no_entech");
            long mvtent = (long)Sql("INSERT INTO mvtent (quarantaine, t_lastmodif) VALUES (1, " + vieux + ") RETURNING no_mvtent");
            // A quarantined mvtent with a chain mvtmagasin → mvtlig → mvtdet under it. The mvtdet
            // row is expected gone with its head.
            long mvtdet = (long)Sql("WITH m AS (INSERT INTO mvtmagasin (no_mvtent) VALUES (@p0) RETURNING no_mvtmagasin), l AS (INSERT INTO mvtlig (no_mvtmagasin) SELECT no_mvtmagasin FROM m RETURNING no_mvtlig) " +
                "INSERT INTO mvtdet (no_mvtlig) SELECT no_mvtlig FROM l RETURNING no_mvtdet", mvtent);
            // Both vouchers were issued 13 months ago. Only rendu has a return date, and only it
            // must survive.
            long bon = (long)Sql("INSERT INTO bon (type_bon, date_emis) VALUES (1, now() - interval '13 months') RETURNING no_bon");
            long rendu = (long)Sql("INSERT INTO bon (type_bon, date_emis, date_retour) VALUES (1, now() - interval '13 months', now()) RETURNING no_bon");
            // While this operations row with flag 2 exists, the job postpones itself.
            long operation = (long)Sql("INSERT INTO operations (flag) VALUES (2) RETURNING no_operations");
            Func<string, long, long> existe = (table, no) => (long)Sql("SELECT count(*) FROM " + table + " WHERE no_" + table + " = @p0", no);
            using (var ctx = Ctx())
            {
                // The first run reports a 24-hour postponement and deletes nothing, so the old
                // quarantined row is still there.
                Assert.Contains("reporté de 24 h", new TacheCronSuppressionBASE().Executer(ctx).Message);
                Assert.Equal(1L, existe("entech", purge));
                Sql("DELETE FROM operations WHERE no_operations = @p0", operation);
                // With the pending operation deleted, the second run carries out the purge.
                Assert.Contains("Suppression de ", new TacheCronSuppressionBASE().Executer(ctx).Message);
            }
            // The expected counts are, in order: purge 0, recent 1, actif 1, mvtent 0, mvtdet 0,
            // unreturned voucher 0, returned voucher 1.
            Assert.Equal(new long[] { 0, 1, 1, 0, 0, 0, 1 }, new[] { existe("entech", purge), existe("entech", recent), existe("entech", actif),
                existe("mvtent", mvtent), existe("mvtdet", mvtdet), existe("bon", bon), existe("bon", rendu) });
        }
    

        [Fact]
        public void PATemporel_RecomputesTheWeightedAveragePriceInTimeOrder()
        {
            long mag = (long)Sql("INSERT INTO magasin (code_magasin) VALUES (12) RETURNING no_magasin");
            // The article starts with a purchase price and a weighted average price (pamp) of 10.
            long article = (long)Sql("WITH m AS (INSERT INTO modele (code_modele) VALUES ('m1') RETURNING no_modele), c AS (INSERT INTO critmod (no_modele) SELECT no_modele FROM m RETURNING no_critmod), " +
                "t AS (INSERT INTO libtaille (libelle) VALUES ('xl') RETURNING no_libtaille) INSERT INTO article (no_magasin, no_critmod, no_libtaille, pa, pamp) " +
                "SELECT @p0, no_critmod, no_libtaille, 10, 10 FROM c, t RETURNING no_article", mag);
            // Two receipts of 10 units each: 20 days ago at price 10 and 10 days ago at price 20.
            foreach (var r in new[] { new object[] { -20, 10m }, new object[] { -10, 20m } })
                Sql("WITH e AS (INSERT INTO entmvt (no_magasin, date_ent, keytlr) VALUES (@p0, current_date + @p1, 1) RETURNING no_entmvt), l AS (INSERT INTO ligmvt (no_entmvt) SELECT no_entmvt FROM e RETURNING no_ligmvt) " +
                    "INSERT INTO detmvt (no_ligmvt, no_article, pa, qt_liv, t_flag_type, t_maj) SELECT no_ligmvt, @p2, @p3, 10, 1, 2 FROM l", mag, r[0], article, r[1]);
            // A sale of 5 units dated 5 days ago, after both receipts. Its pamp starts at 0 so
            // that the recalculation can be seen on it.
            long detvte = (long)Sql("WITH e AS (INSERT INTO entvte (no_magasin, date_vte, caisse) VALUES (@p0, current_date - 5, 1) RETURNING no_entvte), l AS (INSERT INTO ligvte (no_entvte, keytlr) SELECT no_entvte, 1 FROM e RETURNING no_ligvte) " +
                "INSERT INTO detvte (no_ligvte, no_article, pamp, qt_vte, date_vte, maj) SELECT no_ligvte, @p1, 0, 5, current_date - 5, 2 FROM l RETURNING no_detvte", mag, article);

            using (var ctx = Ctx())
            {
                // A run given tomorrow's date leaves the article's pamp at 10.
                new MetierPATemporel().ReCalCul(ctx, DateTime.Now.AddDays(1));
                Assert.Equal(10m, Sql("SELECT pamp FROM article WHERE no_article = @p0", article));
                // A run with no date recomputes the price in date order: (10 × 10 + 10 × 20) / 20
                // = 15.
                new MetierPATemporel().ReCalCul(ctx);
            }

            // The values are read after the context is disposed. The sale line, dated after both
            // receipts, takes the same 15 as the article.
            Assert.Equal(15m, Sql("SELECT pamp FROM article WHERE no_article = @p0", article));
            Assert.Equal(15m, Sql("SELECT pamp FROM detvte WHERE no_detvte = @p0", detvte));
        }
    }
}
