/*
 * Covers receptions and barcode files in MetierEntrer. A reception line may be taken from an order
 * line, and MAJBar applies files of type "rec" and "prix". The stock and context come from Stock
 * and Ctx of the other Part007 test classes. Barcodes are made by CodeBarre, and each file a test
 * creates is deleted at its end.
 */
using System;
using System.Linq;
using norteRo.Metier.Mouvement;
using Xunit;
using static Enterprise.Tests.Part007Tests;
using static Enterprise.Tests.Part007MouvementTests;
using static Enterprise.Tests.Outils;

namespace Enterprise.Tests
{
    public class Part007EntrerTests
    {
        [Fact]
        public void Reception_OnOrderLineWithoutDetails_LinkedToIt()
        {
            // d holds store A, store B, the critmod and article S of A.
            long[] d = Stock();
            long cde = (long)Sql("INSERT INTO entcde (no_magasin, date_ent) VALUES (@p0, current_date) RETURNING no_entcde", d[0]);
            // The order line has no detcde rows.
            long lc = (long)Sql("INSERT INTO ligcde (no_entcde, no_critmod) VALUES (@p0, @p1) RETURNING no_ligcde", cde, d[2]);
            using (var ctx = Ctx())
            {
                var rec = MetierEntrer.CreateReception(ctx);
                rec.AddEntete(d[0], null);
                // Adding a line by order line alone must give one line linked to that order line.
                Assert.Equal(lc, rec.AddLigne(ctx, No_LigCde: lc).Single().No_LigCde);
            }
        }

        /// <summary>
        /// A barcode for the size S of the critmod (of Stock()); the files updated are removed at the end of the tests:
        /// they don't count among those of MAJBar_FilesOfEachTypeApplied.
        /// </summary>
        static string CodeBarre(long critmod, long libtaille)
        {
            // The code text is '374' followed by the critmod number. It is built the same way in
            // SQL and in C#, so the returned string matches the stored code.
            long code = (long)Sql("INSERT INTO code (code, type) VALUES ('374' || @p0, 0) RETURNING no_code", critmod);
            Sql("INSERT INTO critcode (no_code, no_critmod, no_libtaille) VALUES (@p0, @p1, @p2)", code, critmod, libtaille);
            return "374" + critmod;
        }

        [Fact]
        public void MAJBar_ReceptionFileOfTwoCriteria_EachStockMovedOnce()
        {
            long[] d = Stock();
            long s = Convert.ToInt64(Sql("SELECT no_libtaille FROM article WHERE no_article = @p0", d[3]));
            // A second critmod on the same model. art2 gives it a stock of 5 in size S in store A.
            long cm2 = (long)Sql("INSERT INTO critmod (no_modele) SELECT no_modele FROM critmod WHERE no_critmod = @p0 RETURNING no_critmod", d[2]);
            long art2 = (long)Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp, pa_hc, pva, pvaht) VALUES (@p0, @p1, @p2, 5, 10, 10, 10, 25, 20.83) RETURNING no_article", cm2, s, d[0]);
            long rec = (long)Sql("INSERT INTO entrecbar (no_magasin, date, libelle) VALUES (@p0, current_date, 'R2') RETURNING no_entrecbar", d[0]);
            // One barcode per critmod, with quantities 2 and 3. Each stock must move once: 5 + 2 =
            // 7 and 5 + 3 = 8.
            Sql("INSERT INTO reccode (no_entrecbar, code, qte_d, pv) VALUES (@p0, @p1, 2, 30), (@p0, @p2, 3, 30)", rec, CodeBarre(d[2], s), CodeBarre(cm2, s));
            using (var ctx = Ctx())
                MetierEntrer.MAJBar("rec", ctx, rec, false, null);
            Assert.Equal("7,8", Sql("SELECT string_agg(stock::text, ',' ORDER BY no_article) FROM article WHERE no_article IN (@p0, @p1)", d[3], art2));
            Sql("DELETE FROM entrecbar WHERE no_entrecbar = @p0", rec);
        }

        [Fact]
        public void MAJBar_MarkdownFileWithABarcodeWithoutArticle_FlagsTheOthers()
        {
            long[] d = Stock();
            long s = Convert.ToInt64(Sql("SELECT no_libtaille FROM article WHERE no_article = @p0", d[3]));
            // cm2 gets a barcode but no article in store A, which makes the barcode without an
            // article.
            long cm2 = (long)Sql("INSERT INTO critmod (no_modele) SELECT no_modele FROM critmod WHERE no_critmod = @p0 RETURNING no_critmod", d[2]);
            // The markdown header covers only d[2], for store A.
            long se = (long)Sql("INSERT INTO soldeentete (ndemarque, no_critmod) VALUES (1, @p0) RETURNING no_soldeentete", d[2]);
            Sql("INSERT INTO soldemagasin (no_soldeentete, no_magasin) VALUES (@p0, @p1)", se, d[0]);
            long prix = (long)Sql("INSERT INTO entprixbar (no_magasin, date, libelle, no_soldeentete) VALUES (@p0, current_date, 'P', @p1) RETURNING no_entprixbar", d[0], se);
            Sql("INSERT INTO prixcode (no_entprixbar, code, qte_d, pv) VALUES (@p0, @p1, 1, 30), (@p0, @p2, 1, 30)", prix, CodeBarre(d[2], s), CodeBarre(cm2, s));
            using (var ctx = Ctx())
                MetierEntrer.MAJBar("prix", ctx, prix, false, null);
            // The article of d[2] gets flag 127 in the markdown despite the barcode without an
            // article. The file's maj is then expected to be 2.
            Assert.Equal(127, Sql("SELECT flag FROM soldemagasin WHERE no_soldeentete = @p0 AND no_article = @p1", se, d[3]));
            Assert.Equal(2, Sql("DELETE FROM entprixbar WHERE no_entprixbar = @p0 RETURNING maj", prix));
        }
    }
}
