using System;
using System.Collections.Generic;
using evroBex;
using LienSGBDM;
using RepGestionBase;
using Xunit;
using static Enterprise.Tests.Part007Tests;
using static Enterprise.Tests.Part007MouvementTests;

namespace Enterprise.Tests
{
    public class Part008Tests
    {
        /// <summary>
        /// A sales day of store A today, with one sale of n articles (article given) not yet applied to the stock.
        /// </summary>
        static long Journee(long magasin, long article, int n, bool controle = false)
        {
            long e = (long)Sql("INSERT INTO entvte (no_magasin, date_vte, caisse, n_detail, controle) VALUES (@p0, current_date, 1, 1, @p1) RETURNING no_entvte", magasin, controle ? "x" : "");
            long l = (long)Sql("INSERT INTO ligvte (no_entvte, n_debit) VALUES (@p0, 16385) RETURNING no_ligvte", e);
            Sql("INSERT INTO detvte (no_ligvte, no_article, qt_vte, date_vte) VALUES (@p0, @p1, @p2, current_date)", l, article, n);
            return e;
        }

        [Fact]
        public void ControleVentes_ListsTheDaysToControl()
        {
            long[] d = Stock();
            Journee(d[0], d[3], 1, true);
            var tache = new TacheCronControleVentes();
            using (var ctx = Ctx())
            {
                var r = tache.Executer(ctx);
                Assert.True(r.IsError);
                Assert.Contains("magasin 1 A", r.Message);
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
                Assert.Contains("caisse 1 (Journée à jour)", r.Message);
            }
            Assert.Equal(3, Sql("SELECT stock FROM article WHERE no_article = @p0", d[3]));
            Assert.Equal(0, Sql("SELECT n_detail - n_maj FROM entvte WHERE no_entvte = @p0", e));
        }

        [Fact]
        public void MettreAJour_MendsNegativeStockByTransferAndAdjustmentThenClosesTheDay()
        {
            long[] d = Stock();
            long c = (long)Sql("INSERT INTO magasin (code_magasin, nom, ville, t_nomsociete) VALUES (3, 'C', 'Nice', 'S') RETURNING no_magasin");
            long artC = (long)Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp) SELECT no_critmod, no_libtaille, @p0, -9, pa, pamp FROM article WHERE no_article = @p1 RETURNING no_article", c, d[3]);
            long e = Journee(c, artC, 0);
            var p = new ParameCaisse { OptionAuto = ParameCaisse.TOptionAuto.OuiPartout, Cloture = true, DateDeb = DateTime.Today, DateFin = DateTime.Today };
            p.ListMagasin.Add(c.ToString());
            p.ListMagasinTra.AddRange(new[] { 1, 2 });
            using (var ctx = Ctx())
            {
                ctx.UserParams.LocalComportement.CollectionDefaut = Sql("INSERT INTO collection (libelle) VALUES ('Hiver') RETURNING no_collection").ToString();
                new MAJJourneeNF525(p).MettreAJour(ctx);
            }
            // Store A gives its 5 (not more), the adjustment gives the 4 still missing; the day is closed.
            Assert.Equal(0, Sql("SELECT stock FROM article WHERE no_article = @p0", d[3]));
            Assert.Equal(0, Sql("SELECT stock FROM article WHERE no_article = @p0", artC));
            Assert.Equal(4, Sql("SELECT d.qt_liv FROM detmvt d JOIN ligmvt USING(no_ligmvt) JOIN entmvt e USING(no_entmvt) WHERE e.no_magasin = @p0", c));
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
