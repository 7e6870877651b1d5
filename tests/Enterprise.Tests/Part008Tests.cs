using System;
using System.Collections.Generic;
using evroBex;
using LienSGBDM;
using RepGestionBase;
using Xunit;
using static Enterprise.Tests.Part007Tests;
using static Enterprise.Tests.Outils;
using static Enterprise.Tests.Part007MouvementTests;

namespace Enterprise.Tests
{
    public class Part008Tests
    {
        /// <summary>
        /// A sales day of the store today on till 1, with one sale of its lines (article, quantity) not yet applied to the stock.
        /// </summary>
        static long Journee(long magasin, string controle, params (long Article, int Qte)[] lignes)
        {
            long e = (long)Sql("INSERT INTO entvte (no_magasin, date_vte, caisse, n_detail, controle) VALUES (@p0, current_date, 1, @p1, @p2) RETURNING no_entvte", magasin, lignes.Length, controle);
            long l = (long)Sql("INSERT INTO ligvte (no_entvte, n_debit) VALUES (@p0, 16385) RETURNING no_ligvte", e);
            foreach (var v in lignes)
                Sql("INSERT INTO detvte (no_ligvte, no_article, qt_vte, date_vte) VALUES (@p0, @p1, @p2, current_date)", l, v.Article, v.Qte);
            return e;
        }

        static long Journee(long magasin, long article, int n) { return Journee(magasin, "", (article, n)); }

        [Fact]
        public void ControleVentes_ListsTheOpenDaysToControl()
        {
            long[] d = Stock();
            Journee(d[0], "x", (d[3], 1));
            Journee(d[1], d[3], 1);
            using (var ctx = Ctx())
            {
                var r = new TacheCronControleVentes().Executer(ctx);
                Assert.True(r.IsError);
                Assert.Contains("magasin 1 A (Paris S) caisse 1", r.Message);
                Assert.DoesNotContain("magasin 2 B", r.Message);
            }
        }

        [Fact]
        public void MajVentes_AppliesTheSalesOfTheDaysChangedAndReportsThem()
        {
            long[] d = Stock();
            long e = Journee(d[0], d[3], 2);
            var tache = new TacheCronMajVentes();
            var args = new CronArgsMajVente();
            args.ParameCaisse.ListMagasin.Add(d[0].ToString());
            tache.ChargerArguments(args.ToXml());
            using (var ctx = Ctx())
            {
                var r = tache.Executer(ctx);
                Assert.False(r.IsError);
                Assert.Contains("magasin 1 A (Paris S) caisse 1 (Journée à jour)", r.Message);
            }
            Assert.Equal(3, Sql("SELECT stock FROM article WHERE no_article = @p0", d[3]));
            Assert.Equal(0, Sql("SELECT n_detail - n_maj FROM entvte WHERE no_entvte = @p0", e));
        }

        [Fact]
        public void MettreAJour_MendsNegativeStockByTransfersFromEachSourceInTurnThenByAdjustment_ClosesTheDay()
        {
            long[] d = Stock();
            long c = (long)Sql("INSERT INTO magasin (code_magasin, nom, ville, t_nomsociete) VALUES (3, 'C', 'Nice', 'S') RETURNING no_magasin");
            Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp) SELECT no_critmod, no_libtaille, @p0, 4, pa, pamp FROM article WHERE no_article = @p1", d[1], d[3]);
            long s = (long)Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp) SELECT no_critmod, no_libtaille, @p0, 0, pa, pamp FROM article WHERE no_article = @p1 RETURNING no_article", c, d[3]);
            long m = (long)Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp) SELECT no_critmod, no_libtaille, @p0, 0, pa, pamp FROM article WHERE no_critmod = @p1 AND no_article <> @p2 AND no_magasin = @p3 RETURNING no_article", c, d[2], d[3], d[0]);
            long e = Journee(c, "", (s, 7), (m, 8));
            long f = (long)Sql("INSERT INTO magasin (code_magasin, nom, ville, t_nomsociete) VALUES (4, 'D', 'Nantes', 'S') RETURNING no_magasin");
            Journee(f, (long)Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp) SELECT no_critmod, no_libtaille, @p0, 0, pa, pamp FROM article WHERE no_article = @p1 RETURNING no_article", f, d[3]), 2);
            var p = new ParameCaisse { OptionAuto = ParameCaisse.TOptionAuto.OuiPartout, Cloture = true };
            p.ListMagasin.AddRange(new[] { c.ToString(), f.ToString() });
            p.ListMagasinTra.AddRange(new[] { 2, 1 });
            using (var ctx = Ctx())
            {
                ctx.UserParams.LocalComportement.CollectionDefaut = Sql("INSERT INTO collection (libelle) VALUES ('Hiver') RETURNING no_collection").ToString();
                try { new MAJJourneeNF525(p).MettreAJour(ctx); }
                finally { ctx.UserParams.LocalComportement.CollectionDefaut = null; }
            }
            // S: B first gives its 4, A the 3 still missing (not its 5), then its last 2 to D (B has none left); M: A gives its 5, the adjustment the 3 still missing.
            Assert.Equal(d[0] + ":0 " + d[0] + ":0 " + d[1] + ":0 " + c + ":0 " + c + ":0 " + f + ":0", StockDe(d[2]));
            Assert.Equal(3, Sql("SELECT d.qt_liv FROM detmvt d JOIN ligmvt USING(no_ligmvt) JOIN entmvt e USING(no_entmvt) WHERE e.no_magasin = @p0", c));
            Assert.Equal(true, Sql("SELECT cloture FROM entvte WHERE no_entvte = @p0", e));
        }

        [Fact]
        public void GDefectueux_RunThroughCron_AdjustsTheDefectiveReturns()
        {
            long[] d = Stock();
            long e = Journee(d[0], d[3], -1);
            Sql("UPDATE detvte SET defectueux = true WHERE no_ligvte IN(SELECT no_ligvte FROM ligvte WHERE no_entvte = @p0)", e);
            SGBDM.Connecter(Cs);
            Assert.Equal(0, Enterprise.Program.Cron("TacheCronGDefectueux", null));
            Assert.Equal(4, Sql("SELECT stock FROM article WHERE no_article = @p0", d[3]));
            Assert.Equal(-1, Sql("SELECT d.qt_liv FROM detmvt d JOIN detvte v ON(v.no_detmvtdefectueux = d.no_detmvt) WHERE v.no_article = @p0", d[3]));
        }
    }
}
