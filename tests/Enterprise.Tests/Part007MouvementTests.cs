/*
 * Covers models and stock movements. It checks models loaded with their criteria, and transfers
 * imported from lines, which are validated, cancelled by a counter-voucher, copied as a draft or
 * moved to another collection. It also covers receptions saved and reloaded, and barcode files of
 * each type applied by MAJBar. Stock builds the shared data, StockDe prints the stock of a critmod
 * per store and size, and Ligne builds one transfer line. Every check reads the database back with
 * Sql.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using norteRo.Metier.Mouvement;
using Xunit;
using static Enterprise.Tests.Part007Tests;
using static Enterprise.Tests.Outils;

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
            // c2 has no niveau2, which is expected to load as an empty string.
            long c2 = (long)Sql("INSERT INTO critmod (no_modele, no_niveau1) VALUES (@p0, @p1) RETURNING no_critmod", mod, n1);
            using (var ctx = Ctx())
            {
                var m = MetierModele.LoadFromModele(ctx, mod);
                // Both criteria come back in insertion order.
                Assert.Equal(new long?[] { c1, c2 }, m.GetCritMods().Select(c => c.No_CritMod));
                Assert.Equal(new[] { "Rouge", "Coton", "" }, new[] { m.GetCritMods()[0].Niveau1, m.GetCritMods()[0].Niveau2, m.GetCritMods()[1].Niveau2 });
                // Loaded from one critmod with false, the model holds only that criterion.
                Assert.Equal(c2, MetierModele.LoadFromCritMod(ctx, c2, false).GetCritMods().Single().No_CritMod);
            }
        }

        /// <summary>
        /// Two stores, a model of sizes S and M with a stock of 5 each in store A; returns (A, B, critmod, article S of A).
        /// </summary>
        internal static long[] Stock()
        {
            // Stores A and B are codes 1 and 2. Every call creates a new pair.
            long a = (long)Sql("INSERT INTO magasin (code_magasin, nom, ville, t_nomsociete) VALUES (1, 'A', 'Paris', 'S') RETURNING no_magasin");
            long b = (long)Sql("INSERT INTO magasin (code_magasin, nom, ville, t_nomsociete) VALUES (2, 'B', 'Lyon', 'S') RETURNING no_magasin");
            long g = (long)Sql("INSERT INTO grille_taille (libelle) VALUES ('G') RETURNING no_grille_taille");
            long s = (long)Sql("INSERT INTO libtaille (no_grille_taille, libelle, ordre) VALUES (@p0, 'S', 1) RETURNING no_libtaille", g);
            long m = (long)Sql("INSERT INTO libtaille (no_grille_taille, libelle, ordre) VALUES (@p0, 'M', 2) RETURNING no_libtaille", g);
            long mod = (long)Sql("INSERT INTO modele (code_modele, no_grille_taille) VALUES ('T', @p0) RETURNING no_modele", g);
            long cm = (long)Sql("INSERT INTO critmod (no_modele) VALUES (@p0) RETURNING no_critmod", mod);
            long art = (long)Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp, pa_hc, pva, pvaht) VALUES (@p0, @p1, @p2, 5, 10, 10, 10, 25, 20.83) RETURNING no_article", cm, s, a);
            // Article M of A has the same stock but is not returned.
            Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp, pa_hc, pva, pvaht) VALUES (@p0, @p1, @p2, 5, 10, 10, 10, 25, 20.83)", cm, m, a);
            return new[] { a, b, cm, art };
        }

        /// <summary>
        /// Gives "store:stock" pairs ordered by store and then by size key; S was created before M,
        /// so S comes first. Example: "A:3 A:4 B:2 B:1".
        /// </summary>
        internal static string StockDe(long critmod) { return Sql("SELECT string_agg(no_magasin || ':' || stock, ' ' ORDER BY no_magasin, no_libtaille) FROM article WHERE no_critmod = @p0", critmod).ToString(); }

        internal static MetierMvt.LigneTra Ligne(long e, long r, long critmod, int qteS, int qteM)
        {
            // A transfer of one critmod from e to r in collection 1, with quantities for sizes S
            // and M.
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
                // Transfers 2 S and 1 M from A to B. A falls to 3 and 4, and B gets 2 and 1.
                MetierMvt.ImportationTransfert(ctx, new Dictionary<string, MetierMvt.LigneTra> { { "1", Ligne(d[0], d[1], d[2], 2, 1) } }, bons, "Essai", 1m);
                Assert.Equal(d[0] + ":3 " + d[0] + ":4 " + d[1] + ":2 " + d[1] + ":1", StockDe(d[2]));
                long ent = (long)Sql("SELECT no_mvtent FROM mvtent WHERE libelle = 'Essai'");
                // The voucher has one sending side (sens -1) and one receiving side (sens 1), each
                // with maj 2 and two details.
                Assert.Equal("-1:2:2,1:2:2", Sql("SELECT string_agg(sens || ':' || maj || ':' || (SELECT count(*) FROM mvtdet JOIN mvtlig USING(no_mvtlig) WHERE no_mvtmagasin = m.no_mvtmagasin), ',' ORDER BY sens) FROM mvtmagasin AS m WHERE no_mvtent = @p0", ent));
                Assert.Equal(bons.Values.Single().GetListCodeEnt().Single(), (long)Sql("SELECT code_ent FROM mvtmagasin WHERE no_mvtent = @p0 LIMIT 1", ent));
                // Loading store voucher "0" gives no entry codes.
                Assert.Empty(MetierMvt.LoadFromMetierMvtMagasinSeulement(ctx, "0").GetListCodeEnt());

                // Modifié après sa validation, le bon est annulé par un contre-bon de quantités opposées.
                Sql("UPDATE mvtmagasin SET maj = 1 WHERE no_mvtent = @p0", ent);
                long rec = (long)Sql("SELECT no_mvtmagasin FROM mvtmagasin WHERE no_mvtent = @p0 AND sens = 1", ent);
                // Cancelling brings A back to 5 and 5 and B to 0 and 0.
                MetierMvt.LoadFromMetierMvtMagasinSeulement(ctx, rec.ToString()).SetCloneMvt(ctx, MetierMvt.CloneType.Annule);
                Assert.Equal(d[0] + ":5 " + d[0] + ":5 " + d[1] + ":0 " + d[1] + ":0", StockDe(d[2]));
                // Both original sides are marked as cancelled with maj 3.
                Assert.Equal(2L, Sql("SELECT count(*) FROM mvtmagasin WHERE no_mvtent = @p0 AND annulation AND maj = 3", ent));
                long contre = (long)Sql("SELECT no_mvtent FROM mvtmagasin WHERE no_mvtent <> @p0 AND maj = 3 LIMIT 1", ent);
                // The counter-voucher repeats the quantities negated on both sides, and each of
                // its two sides is linked back.
                Assert.Equal("-2,-1,-2,-1", Sql("SELECT string_agg(d.qt_mvt::text, ',' ORDER BY m.sens, d.no_mvtdet) FROM mvtdet d JOIN mvtlig USING(no_mvtlig) JOIN mvtmagasin m USING(no_mvtmagasin) WHERE m.no_mvtent = @p0", contre));
                Assert.Equal(2L, Sql("SELECT count(*) FROM mvtmagasinlien k JOIN mvtmagasin m ON(m.no_mvtmagasin = k.no_mvtmagasinvers) WHERE m.no_mvtent = @p0", contre));

                // Un second transfert, validé, est copié en brouillon, puis déplacé dans la collection 2 et enfin annulé.
                bons.Clear();
                MetierMvt.ImportationTransfert(ctx, new Dictionary<string, MetierMvt.LigneTra> { { "1", Ligne(d[0], d[1], d[2], 2, 1) } }, bons, "Second", 1m);
                long second = (long)Sql("SELECT no_mvtent FROM mvtent WHERE libelle = 'Second'");
                rec = (long)Sql("SELECT no_mvtmagasin FROM mvtmagasin WHERE no_mvtent = @p0 AND sens = 1", second);
                // The draft copy holds no moved quantity (qt_mvt 0) and keeps the requested
                // quantities 2 and 1 in qt_cde.
                MetierMvt.LoadFromMetierMvtMagasinSeulement(ctx, rec.ToString()).SetCloneMvt(ctx, MetierMvt.CloneType.Brouillon);
                Assert.Equal("0:2,0:1,0:2,0:1", Sql("SELECT string_agg(d.qt_mvt || ':' || d.qt_cde, ',' ORDER BY m.sens, d.no_mvtdet) FROM mvtdet d JOIN mvtlig USING(no_mvtlig) JOIN mvtmagasin m USING(no_mvtmagasin) WHERE m.no_mvtent = (SELECT max(no_mvtent) FROM mvtent)"));
                // Moving the voucher to collection 2 leaves it validated and not cancelled, and
                // leaves the stock as imported.
                MetierMvt.LoadFromMetierMvtMagasinSeulement(ctx, rec.ToString()).SetCloneMvt(ctx, MetierMvt.CloneType.CollectionMagasin, 2);
                Assert.Equal(2L, Sql("SELECT count(*) FROM mvtmagasin WHERE no_collection = 2 AND maj = 2 AND NOT annulation"));
                Assert.Equal(d[0] + ":3 " + d[0] + ":4 " + d[1] + ":2 " + d[1] + ":1", StockDe(d[2]));
                rec = (long)Sql("SELECT no_mvtmagasin FROM mvtmagasin WHERE no_collection = 2 AND sens = 1");
                MetierMvt.LoadFromMetierMvtMagasinSeulement(ctx, rec.ToString()).SetCloneMvt(ctx, MetierMvt.CloneType.Annule);
                Assert.Equal(d[0] + ":5 " + d[0] + ":5 " + d[1] + ":0 " + d[1] + ":0", StockDe(d[2]));
            }
        }

        [Fact]
        public void Transfert_ImportedInTwoVouchers_EachValidated_AnUnknownOrderTagGivesAPlainTransfer()
        {
            long[] d = Stock();
            long c = (long)Sql("INSERT INTO magasin (code_magasin, nom, ville, t_nomsociete) VALUES (3, 'C', 'Lille', 'S') RETURNING no_magasin");
            long e = (long)Sql("INSERT INTO magasin (code_magasin, nom, ville, t_nomsociete) VALUES (4, 'D', 'Nice', 'S') RETURNING no_magasin");
            // A line from A to C whose order tag matches no order is expected to go through as a
            // plain transfer.
            var sansCde = Ligne(d[0], c, d[2], 1, 1);
            sansCde.TagCde = "CDE-INCONNUE";
            using (var ctx = Ctx())
            {
                var bons = new Dictionary<string, MetierMvt>();
                // Three lines: A to B (2, 1), A to C (1, 1) and A to D (1, 1), imported as
                // EmissionTra into two vouchers.
                MetierMvt.ImportationTransfert(ctx, new Dictionary<string, MetierMvt.LigneTra> { { "1", Ligne(d[0], d[1], d[2], 2, 1) }, { "2", sansCde }, { "3", Ligne(d[0], e, d[2], 1, 1) } }, bons, "Deux bons", 1m, MetierMvt.TypeUniversalMvt.EmissionTra);
                Assert.Equal(2, bons.Count);
            }
            // Le premier bon va de A vers B et vers D : D reçoit le sien.
            Assert.Equal(d[0] + ":1 " + d[0] + ":2 " + d[1] + ":2 " + d[1] + ":1 " + c + ":1 " + c + ":1 " + e + ":1 " + e + ":1", StockDe(d[2]));
            // All six sides, two for each transfer, are validated with maj 2.
            Assert.Equal("2,2,2,2,2,2", Sql("SELECT string_agg(m.maj::text, ',') FROM mvtmagasin m JOIN mvtent e USING(no_mvtent) WHERE e.libelle = 'Deux bons'"));

            // Un second bon refusé (transfert d'un magasin vers lui-même) annule l'import : le premier bon n'est pas écrit.
            var versLuiMeme = Ligne(d[0], d[0], d[2], 1, 1);
            versLuiMeme.No_Collection = "3";
            using (var ctx = Ctx())
                MetierMvt.ImportationTransfert(ctx, new Dictionary<string, MetierMvt.LigneTra> { { "1", Ligne(d[0], d[1], d[2], 1, 1) }, { "2", versLuiMeme } }, new Dictionary<string, MetierMvt>(), "Refusé", 1m);
            // Stocks are the same as after the first import.
            Assert.Equal(d[0] + ":1 " + d[0] + ":2 " + d[1] + ":2 " + d[1] + ":1 " + c + ":1 " + c + ":1 " + e + ":1 " + e + ":1", StockDe(d[2]));
            Assert.Equal(0L, Sql("SELECT count(*) FROM mvtent WHERE libelle = 'Refusé'"));
        }

        [Fact]
        public void Transfert_BothWaysBetweenTwoStoresInOneVoucher_EachWayBookedAndCopied()
        {
            // d2 is a second model in two new stores.
            long[] d = Stock(), d2 = Stock();
            // Gives store B of d stock of 5 in each size of d2's model, so that B can send it.
            Sql("INSERT INTO article (no_critmod, no_libtaille, no_magasin, stock, pa, pamp) SELECT no_critmod, no_libtaille, @p0, 5, pa, pamp FROM article WHERE no_critmod = @p1", d[1], d2[2]);
            using (var ctx = Ctx())
            {
                // A sends d's model to B (2, 1), and B sends d2's model to A (1, 1).
                MetierMvt.ImportationTransfert(ctx, new Dictionary<string, MetierMvt.LigneTra> { { "1", Ligne(d[0], d[1], d[2], 2, 1) }, { "2", Ligne(d[1], d[0], d2[2], 1, 1) } }, new Dictionary<string, MetierMvt>(), "Aller-retour", 1m);
                Assert.Equal(d[0] + ":3 " + d[0] + ":4 " + d[1] + ":2 " + d[1] + ":1", StockDe(d[2]));
                // For d2, A receives 1 and 1 and B drops to 4 and 4, while d2's own store keeps 5
                // and 5.
                Assert.Equal(d[0] + ":1 " + d[0] + ":1 " + d[1] + ":4 " + d[1] + ":4 " + d2[0] + ":5 " + d2[0] + ":5", StockDe(d2[2]));

                // Le brouillon d'un sens du bon n'en copie que les deux entêtes, avec leurs quantités demandées.
                long ent = (long)Sql("SELECT no_mvtent FROM mvtent WHERE libelle = 'Aller-retour'");
                // The receiving side at A belongs to the B-to-A direction.
                long rec = (long)Sql("SELECT no_mvtmagasin FROM mvtmagasin WHERE no_mvtent = @p0 AND sens = 1 AND no_magasin = @p1", ent, d[0]);
                MetierMvt.LoadFromMetierMvtMagasinSeulement(ctx, rec.ToString()).SetCloneMvt(ctx, MetierMvt.CloneType.Brouillon);
                Assert.Equal("-1:" + d[1] + ":0:1,-1:" + d[1] + ":0:1,1:" + d[0] + ":0:1,1:" + d[0] + ":0:1", Sql("SELECT string_agg(m.sens || ':' || m.no_magasin || ':' || d.qt_mvt || ':' || d.qt_cde, ',' ORDER BY m.sens, d.no_mvtdet) FROM mvtdet d JOIN mvtlig USING(no_mvtlig) JOIN mvtmagasin m USING(no_mvtmagasin) WHERE m.no_mvtent = (SELECT max(no_mvtent) FROM mvtent)"));
            }
        }

        [Fact]
        public void Reception_LinesAddedSavedAndReloaded()
        {
            long[] d = Stock();
            long s = Convert.ToInt64(Sql("SELECT no_libtaille FROM article WHERE no_article = @p0", d[3]));
            using (var ctx = Ctx())
            {
                var rec = MetierEntrer.CreateReception(ctx);
                // Two headers, one for A and one for B. AddLigne by critmod then returns one line
                // for each.
                rec.AddEntete(d[0], null);
                rec.AddEntete(d[1], null);
                rec.SetAllLibelle("Arrivage");
                // Les détails de la taille M restent vides : écartés à la sauvegarde, ils laissent leur article.
                foreach (var ligne in rec.AddLigne(ctx, No_Critmod: d[2]))
                {
                    // Size S receives 3. The stored row shows pa 9 and pv 25, taken from the
                    // second price and from SetPV.
                    ligne.AddDetail(ctx, null, s, 3, 8m, 9m, null).SetPV(25m, 20.83m);
                    // s + 1 is expected to be the key of size M, created right after S in Stock.
                    ligne.AddDetail(ctx, null, s + 1, 0, 8m, 9m, null);
                }
                rec.Sauvegarde(ctx);
                // A's S goes from 5 to 8 and its M stays at 5. B gains a single S article with 3.
                Assert.Equal(d[0] + ":8 " + d[0] + ":5 " + d[1] + ":3", StockDe(d[2]));
                long lig = (long)Sql("SELECT no_ligmvt FROM ligmvt JOIN entmvt USING(no_entmvt) WHERE libelle = 'Arrivage' AND no_magasin = @p0", d[1]);
                Assert.Equal(d[2], rec.LoadNoLigne(ctx, lig).Single().No_CritMod);
                Assert.Equal("3:9:25", Sql("SELECT qt_liv || ':' || pa || ':' || pv FROM detmvt WHERE no_ligmvt = @p0", lig));
            }
        }

        [Fact]
        public void MAJBar_FilesOfEachTypeApplied()
        {
            long[] d = Stock();
            long s = Convert.ToInt64(Sql("SELECT no_libtaille FROM article WHERE no_article = @p0", d[3]));
            // The code text is '370' followed by the critmod number.
            string cb = "370" + d[2];
            long code = (long)Sql("INSERT INTO code (code, type) VALUES (@p0, 0) RETURNING no_code", cb);
            Sql("INSERT INTO critcode (no_code, no_critmod, no_libtaille) VALUES (@p0, @p1, @p2)", code, d[2], s);
            long col = (long)Sql("INSERT INTO collection (libelle) VALUES ('Été') RETURNING no_collection");
            // Writes a file of the given type into ent{type}bar with one {type}code line of
            // quantity 2 at price 30, and returns the file number.
            Func<string, long, long> fichier = (type, mag) =>
            {
                long no = (long)Sql("INSERT INTO ent" + type + "bar (no_magasin, date, libelle, no_collection) VALUES (@p0, current_date, 'F', @p1) RETURNING no_ent" + type + "bar", mag, col);
                Sql("INSERT INTO " + type + "code (no_ent" + type + "bar, code, qte_d, pv) VALUES (@p0, @p1, 2, 30)", no, cb);
                return no;
            };
            using (var ctx = Ctx())
            {
                long rec = fichier("rec", d[0]);
                MetierEntrer.MAJBar("rec", ctx, rec, false, null);
                long mvt = fichier("mvt", d[0]);
                MetierEntrer.MAJBar("mvt", ctx, mvt, false, null);
                // The reception adds 2 and the movement file takes 2 away, so the stock is back at
                // 5.
                Assert.Equal(5, Sql("SELECT stock FROM article WHERE no_article = @p0", d[3]));
                Assert.Equal(2L, Sql("SELECT count(*) FROM entmvt WHERE libelle = 'F' AND no_collection = @p0", col));
                // Movement details of type mvtSorMAJBar are negated, giving 2 for the reception
                // and -2 for the removal.
                Assert.Equal("2,-2", Sql("SELECT string_agg(qt_liv * CASE WHEN t_flag_type = @p0 THEN -1 ELSE 1 END || '', ',' ORDER BY no_detmvt) FROM detmvt WHERE no_article = @p1", (int)RepGestionBase.TypeMvt.mvtSorMAJBar, d[3]));

                long cde = (long)Sql("INSERT INTO entcde (no_magasin, date_ent) VALUES (@p0, current_date) RETURNING no_entcde", d[0]);
                long lc = (long)Sql("INSERT INTO ligcde (no_entcde, no_critmod) VALUES (@p0, @p1) RETURNING no_ligcde", cde, d[2]);
                Sql("INSERT INTO detcde (no_ligcde, no_article, qt_cde, pa) VALUES (@p0, @p1, 4, 10)", lc, d[3]);
                long reccde = (long)Sql("INSERT INTO entrecbar (no_magasin, date, libelle, no_collection) VALUES (@p0, current_date, 'R', @p1) RETURNING no_entrecbar", d[0], col);
                Sql("INSERT INTO lienrecbar (no_entrecbar, no_entcde) VALUES (@p0, @p1)", reccde, cde);
                // A reception linked to an order must book the ordered 4, not the file's 2: 5 + 4
                // = 9.
                MetierEntrer.MAJBar("reccde", ctx, reccde, false, null);
                Assert.Equal(9, Sql("SELECT stock FROM article WHERE no_article = @p0", d[3]));

                long se = (long)Sql("INSERT INTO soldeentete (ndemarque, no_critmod) VALUES (1, @p0) RETURNING no_soldeentete", d[2]);
                Sql("INSERT INTO soldemagasin (no_soldeentete, no_magasin) VALUES (@p0, @p1)", se, d[0]);
                long prix = fichier("prix", d[0]);
                Sql("UPDATE entprixbar SET no_soldeentete = @p0 WHERE no_entprixbar = @p1", se, prix);
                MetierEntrer.MAJBar("prix", ctx, prix, false, null);
                // Under a markdown, the price file gives the article flag 127 in soldemagasin.
                Assert.Equal(127, Sql("SELECT flag FROM soldemagasin WHERE no_soldeentete = @p0 AND no_article = @p1", se, d[3]));
                // The four files of this test — rec, mvt, reccde and prix — end with maj 2 and
                // quarantaine 1.
                Assert.Equal(4L, Sql("SELECT count(*) FROM (SELECT maj, quarantaine FROM entrecbar UNION ALL SELECT maj, quarantaine FROM entmvtbar UNION ALL SELECT maj, quarantaine FROM entprixbar) AS f WHERE maj = 2 AND quarantaine = 1"));

                // Sans démarque, le fichier de prix change le prix de vente des articles (fournisseur de la marque).
                long marque = (long)Sql("INSERT INTO marque (nom) VALUES ('M') RETURNING no_marque");
                Sql("INSERT INTO lienfourmarque (no_marque, no_fournisseur) VALUES (@p0, 1)", marque);
                Sql("UPDATE modele SET no_marque = @p0 WHERE no_modele = (SELECT no_modele FROM critmod WHERE no_critmod = @p1)", marque, d[2]);
                MetierEntrer.MAJBar("prix", ctx, fichier("prix", d[0]), false, null);
                // With no markdown, the file's price of 30 becomes the article's pva.
                Assert.Equal(30m, Sql("SELECT pva FROM article WHERE no_article = @p0", d[3]));
            }
        }
    }
}
