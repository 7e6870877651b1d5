using System;
using System.Collections.Generic;
using System.Linq;
using norteRo.Metier.Mouvement;
using Xunit;
using static Enterprise.Tests.Part007Tests;

namespace Enterprise.Tests
{
    public class Part007MouvementTests
    {
        [Fact]
        public void Modele_LoadedWithItsCriteriaOrOneOfThem()
        {
            long mod = (long)Sql("INSERT INTO modele (code_modele) VALUES ('M1') RETURNING no_modele");
            long n1 = (long)Sql("INSERT INTO niveau1 (libelle) VALUES ('Rouge') RETURNING no_niveau1");
            long n2 = (long)Sql("INSERT INTO niveau2 (libelle) VALUES ('Coton') RETURNING no_niveau2");
            long c1 = (long)Sql("INSERT INTO critmod (no_modele, no_niveau1, no_niveau2) VALUES (@p0, @p1, @p2) RETURNING no_critmod", mod, n1, n2);
            long c2 = (long)Sql("INSERT INTO critmod (no_modele, no_niveau1) VALUES (@p0, @p1) RETURNING no_critmod", mod, n1);
            using (var ctx = Ctx())
            {
                var m = MetierModele.LoadFromModele(ctx, mod);
                Assert.Equal(new long?[] { c1, c2 }, m.GetCritMods().Select(c => c.No_CritMod));
                Assert.Equal(new[] { "Rouge", "Coton", "" }, new[] { m.GetCritMods()[0].Niveau1, m.GetCritMods()[0].Niveau2, m.GetCritMods()[1].Niveau2 });
                Assert.Equal(c2, MetierModele.LoadFromCritMod(ctx, c2, false).GetCritMods().Single().No_CritMod);
            }
        }

        /// <summary>
        /// Two stores, a model of sizes S and M with a stock of 5 each in store A; returns (A, B, critmod, article S of A).
        /// </summary>
        internal static long[] Stock()
        {
            long a = (long)Sql("INSERT INTO magasin (code_magasin, nom, ville, t_nomsociete) VALUES (1, 'A', 'Paris', 'S') RETURNING no_magasin");
            long b = (long)Sql("INSERT INTO magasin (code_magasin, nom, ville, t_nomsociete) VALUES (2, 'B', 'Lyon', 'S') RETURNING no_magasin");
            long g = (long)Sql("INSERT INTO grille_taille (libelle) VALUES ('G') RETURNING no_grille_taille");
            long s = (long)Sql("INSERT INTO libtaille (no_grille_taille, libelle, ordre) VALUES (@p0, 'S', 1) RETURNING no_libtaille", g);
            long m = (long)Sql("INSERT INTO libtaille (no_grille_taille, libelle, ordre) VALUES (@p0, 'M', 2) RETURNING no_libtaille", g);
            long mod = (long)Sql("INSERT INTO modele (code_modele, no_grille_taille) VALUES ('T', @p0) RETURNING no_modele", g);
            long cm = (long)Sql("INSERT INTO critmod (no_modele) VALUES (@p0) RETURNING no_critmod", mod);
            long art = (long)Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp, pva) VALUES (@p0, @p1, @p2, 5, 10, 10, 25) RETURNING no_article", cm, s, a);
            Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp, pva) VALUES (@p0, @p1, @p2, 5, 10, 10, 25)", cm, m, a);
            return new[] { a, b, cm, art };
        }

        internal static string StockDe(long critmod) { return Sql("SELECT string_agg(no_magasin || ':' || stock, ' ' ORDER BY no_magasin, no_libtaille) FROM article WHERE no_critmod = @p0", critmod).ToString(); }

        internal static MetierMvt.LigneTra Ligne(long e, long r, long critmod, int qteS, int qteM)
        {
            var l = new MetierMvt.LigneTra { No_MagasinE = e.ToString(), No_MagasinR = r.ToString(), No_CritMod = critmod.ToString(), No_Collection = "1" };
            l.Tailles.Add("S", new MetierMvt.LigneTra.CTailles(1) { Qte = qteS });
            l.Tailles.Add("M", new MetierMvt.LigneTra.CTailles(2) { Qte = qteM });
            return l;
        }

        [Fact]
        public void Transfert_ImportedValidatedCancelledCopiedAndMoved()
        {
            long[] d = Stock();
            using (var ctx = Ctx())
            {
                var bons = new Dictionary<string, MetierMvt>();
                MetierMvt.ImportationTransfert(ctx, new Dictionary<string, MetierMvt.LigneTra> { { "1", Ligne(d[0], d[1], d[2], 2, 1) } }, bons, "Essai", 1m);
                Assert.Equal(d[0] + ":3 " + d[0] + ":4 " + d[1] + ":2 " + d[1] + ":1", StockDe(d[2]));
                long ent = (long)Sql("SELECT no_mvtent FROM mvtent WHERE libelle = 'Essai'");
                Assert.Equal("-1:2:2,1:2:2", Sql("SELECT string_agg(sens || ':' || maj || ':' || (SELECT count(*) FROM mvtdet JOIN mvtlig USING(no_mvtlig) WHERE no_mvtmagasin = m.no_mvtmagasin), ',' ORDER BY sens) FROM mvtmagasin AS m WHERE no_mvtent = @p0", ent));
                Assert.Equal(bons.Values.Single().GetListCodeEnt().Single(), (long)Sql("SELECT code_ent FROM mvtmagasin WHERE no_mvtent = @p0 LIMIT 1", ent));

                // Modifié après sa validation, le bon est annulé par un contre-bon de quantités opposées.
                Sql("UPDATE mvtmagasin SET maj = 1 WHERE no_mvtent = @p0", ent);
                long rec = (long)Sql("SELECT no_mvtmagasin FROM mvtmagasin WHERE no_mvtent = @p0 AND sens = 1", ent);
                MetierMvt.LoadFromMetierMvtMagasinSeulement(ctx, rec.ToString()).SetCloneMvt(ctx, MetierMvt.CloneType.Annule);
                Assert.Equal(d[0] + ":5 " + d[0] + ":5 " + d[1] + ":0 " + d[1] + ":0", StockDe(d[2]));
                Assert.Equal(2L, Sql("SELECT count(*) FROM mvtmagasin WHERE no_mvtent = @p0 AND annulation AND maj = 3", ent));
                long contre = (long)Sql("SELECT no_mvtent FROM mvtmagasin WHERE no_mvtent <> @p0 AND maj = 3 LIMIT 1", ent);
                Assert.Equal("-2,-1,-2,-1", Sql("SELECT string_agg(d.qt_mvt::text, ',' ORDER BY m.sens, d.no_mvtdet) FROM mvtdet d JOIN mvtlig USING(no_mvtlig) JOIN mvtmagasin m USING(no_mvtmagasin) WHERE m.no_mvtent = @p0", contre));
                Assert.Equal(2L, Sql("SELECT count(*) FROM mvtmagasinlien k JOIN mvtmagasin m ON(m.no_mvtmagasin = k.no_mvtmagasinvers) WHERE m.no_mvtent = @p0", contre));

                // Un second transfert est copié en brouillon, puis déplacé dans la collection 2.
                bons.Clear();
                MetierMvt.ImportationTransfert(ctx, new Dictionary<string, MetierMvt.LigneTra> { { "1", Ligne(d[0], d[1], d[2], 2, 1) } }, bons, "Second", 1m);
                long second = (long)Sql("SELECT no_mvtent FROM mvtent WHERE libelle = 'Second'");
                Sql("UPDATE mvtmagasin SET maj = 1 WHERE no_mvtent = @p0", second);
                rec = (long)Sql("SELECT no_mvtmagasin FROM mvtmagasin WHERE no_mvtent = @p0 AND sens = 1", second);
                MetierMvt.LoadFromMetierMvtMagasinSeulement(ctx, rec.ToString()).SetCloneMvt(ctx, MetierMvt.CloneType.Brouillon);
                Assert.Equal("0:2,0:1,0:2,0:1", Sql("SELECT string_agg(d.qt_mvt || ':' || d.qt_cde, ',' ORDER BY m.sens, d.no_mvtdet) FROM mvtdet d JOIN mvtlig USING(no_mvtlig) JOIN mvtmagasin m USING(no_mvtmagasin) WHERE m.no_mvtent = (SELECT max(no_mvtent) FROM mvtent)"));
                MetierMvt.LoadFromMetierMvtMagasinSeulement(ctx, rec.ToString()).SetCloneMvt(ctx, MetierMvt.CloneType.CollectionMagasin, 2);
                Assert.Equal(2L, Sql("SELECT count(*) FROM mvtmagasin WHERE no_collection = 2 AND maj = 2 AND NOT annulation"));
                Assert.Equal(d[0] + ":3 " + d[0] + ":4 " + d[1] + ":2 " + d[1] + ":1", StockDe(d[2]));
            }
        }
    }
}
