/*
 * Builds applied stock-adjustment vouchers (entmvt, ligmvt, detmvt) from sales data and sends each
 * one as a replicated batch. AjustementSurVente collects one store's articles that have a negative
 * stock and were sold in a date range. AjustementDefectueux collects, per store, defective returns
 * not yet linked to an adjustment. Both hand LigneAjustement lists to _CreerAjustement, which
 * writes the voucher, adds each quantity to article.stock and stamps returned sale details so they
 * are not picked again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LoadResources;
using RepCommon;
using RepGestionBase;
using RepGestionBase.Replication;

namespace norteRo.Metier.Mouvement
{
    public partial class MetierEntrer
    {
        /// <summary>
        /// Une quantité d'un article à ajuster.
        /// </summary>
        private class LigneAjustement
        {
            public long No_Article;
            public long No_CritMod;
            /// <summary>
            /// Signed quantity added to stock: positive to refill a negative stock, negative to
            /// take defective articles out.
            /// </summary>
            public int Qte;
            public decimal Pa;
            /// <summary>
            /// Set only for defective returns; when present, the sale detail is stamped with the
            /// new detmvt.
            /// </summary>
            public long? No_DetVte;
        }

        /// <summary>
        /// Remet à zéro le stock négatif des articles vendus par le magasin pendant la période : un bon d'ajustement
        /// (entrée) reçoit, pour chacun, la quantité qui manque.
        /// </summary>
        public static void AjustementSurVente(ContexteMetier ContexteMetier, long No_Magasin, DateTime Debut, DateTime Fin)
        {
            List<LigneAjustement> lignes = new List<LigneAjustement>();
            // Reading -a.stock makes the missing quantity positive: a stock of -3 gives Qte 3, so
            // the voucher brings the stock back to 0. Both range bounds are passed without time,
            // and ordering by critmod keeps one critmod's rows together.
            ContexteMetier.SQLReader("SELECT a.no_article, a.no_critmod, -a.stock, COALESCE(a.pa, 0) FROM article AS a WHERE a.no_magasin = @p0 AND a.stock < 0 AND a.no_article IN("
                + "SELECT d.no_article FROM detvte AS d JOIN ligvte AS l ON(l.no_ligvte = d.no_ligvte) JOIN entvte AS e ON(e.no_entvte = l.no_entvte) "
                + "WHERE e.no_magasin = @p0 AND e.date_vte >= @p1 AND e.date_vte <= @p2) ORDER BY a.no_critmod, a.no_article",
                d => lignes.Add(new LigneAjustement { No_Article = d.DataReader.GetInt64(0), No_CritMod = d.DataReader.GetInt64(1), Qte = d.DataReader.GetInt32(2), Pa = d.DataReader.GetDecimal(3) }),
                No_Magasin, Debut.Date, Fin.Date);
            // No article with negative stock was sold in the range, so no voucher and no log line
            // are written.
            if (lignes.Count == 0)
                return;
            long code = _CreerAjustement(ContexteMetier, No_Magasin, TypeMvt.EntrerAjustement,
                LoadPack.StringFormat("Ajustement sur ventes du {0:d} au {1:d}", Debut, Fin), Fin, lignes);
            ContexteMetier.Logs.Info(LoadPack.StringFormat("Création de l'ajustement {0} : {1} article(s)", ProcedureFormatage.PCode(ContexteMetier.UserParams, null, code), lignes.Count));
        }

        /// <summary>
        /// Sort du stock les articles rendus défectueux aux caisses et pas encore ajustés : un bon d'ajustement par magasin,
        /// dont la liste est ajoutée au message (HTML).
        /// </summary>
        public static void AjustementDefectueux(ContexteMetier ContexteMetier, StringBuilder Html)
        {
            Dictionary<long, List<LigneAjustement>> parMagasin = new Dictionary<long, List<LigneAjustement>>();
            Dictionary<long, string> magasins = new Dictionary<long, string>();
            // qt_vte < 0 selects returns. -d.qt_vte reads a return of -2 as 2, and the row builder
            // negates it again, so Qte is -2 and the stock drops by 2.
            ContexteMetier.SQLReader("SELECT e.no_magasin, d.no_detvte, d.no_article, a.no_critmod, -d.qt_vte, COALESCE(a.pa, 0), m.code_magasin, m.nom, m.ville, m.t_nomsociete "
                + "FROM detvte AS d JOIN ligvte AS l ON(l.no_ligvte = d.no_ligvte) JOIN entvte AS e ON(e.no_entvte = l.no_entvte) "
                + "JOIN article AS a ON(a.no_article = d.no_article) LEFT JOIN magasin AS m ON(m.no_magasin = e.no_magasin) "
                + "WHERE d.defectueux AND d.no_detmvtdefectueux IS NULL AND d.qt_vte < 0 ORDER BY e.no_magasin, a.no_critmod, d.no_detvte", d =>
            {
                long no_magasin = d.DataReader.GetInt64(0);
                // On a store's first row, opens its list and formats its label once, from the
                // code, name, city and company columns.
                if (!parMagasin.ContainsKey(no_magasin))
                {
                    parMagasin.Add(no_magasin, new List<LigneAjustement>());
                    magasins.Add(no_magasin, ProcedureFormatage.PMagasin(ContexteMetier.UserParams, null, d.DataReader.GetInt32(6), d.DataReader.GetString(7), d.DataReader.GetString(8), d.DataReader.GetString(9)));
                }
                parMagasin[no_magasin].Add(new LigneAjustement { No_DetVte = d.DataReader.GetInt64(1), No_Article = d.DataReader.GetInt64(2), No_CritMod = d.DataReader.GetInt64(3), Qte = -d.DataReader.GetInt32(4), Pa = d.DataReader.GetDecimal(5) });
            });

            Html.AppendLine("<ul>");
            foreach (KeyValuePair<long, List<LigneAjustement>> kp in parMagasin)
            {
                long code = _CreerAjustement(ContexteMetier, kp.Key, TypeMvt.DefDispo, LoadPack.Translate("Articles défectueux"), DateTime.Today, kp.Value);
                // Qte values are negative here, so the negated sum is the number of articles taken
                // out: -2 and -1 show 3.
                Html.AppendLine(LoadPack.StringFormat("<li>{0} : bon {1}, {2} article(s)</li>", magasins[kp.Key], ProcedureFormatage.PCode(ContexteMetier.UserParams, null, code), -kp.Value.Sum(l => l.Qte)));
            }
            Html.AppendLine("</ul>");
            // The empty list is still written before the message when no store has defective
            // returns.
            if (parMagasin.Count == 0)
                Html.AppendLine(LoadPack.Translate("Aucun article défectueux à ajuster."));
        }

        /// <summary>
        /// Écrit un bon d'ajustement appliqué (entmvt, une ligne par critère, un détail par article) et le stock qu'il
        /// change ; les lignes de vente ajustées le nomment. Retourne son numéro.
        /// </summary>
        private static long _CreerAjustement(ContexteMetier ContexteMetier, long No_Magasin, TypeMvt TypeMvt, string Libelle, DateTime Date, List<LigneAjustement> Lignes)
        {
            // The next voucher code is the highest code_ent plus one, or 1 when entmvt is empty.
            long code = Convert.ToInt64(ContexteMetier.SqlQueryValue("SELECT COALESCE(max(code_ent), 0) + 1 FROM entmvt"));
            Instructions ins = new Instructions();
            MagicNumber entete = new MagicNumber();
            // The voucher takes the smallest collection number, or a null field when there is no
            // collection.
            ins.Add(new InstructionInsert("entmvt", entete, new Field("no_magasin", No_Magasin), new Field("date_ent", Date.Date), new Field("code_ent", code),
                new Field("flag_type", (int)TypeMvt), new Field("libelle", Libelle), new Field("no_collection", ContexteMetier.SqlQueryValue("SELECT min(no_collection) FROM collection") ?? Field.Nil)));
            // One ligmvt per critmod. MagicField ties each child row to its parent's MagicNumber,
            // inserted earlier in the same batch.
            foreach (IGrouping<long, LigneAjustement> critmod in Lignes.GroupBy(l => l.No_CritMod))
            {
                MagicNumber ligne = new MagicNumber();
                ins.Add(new InstructionInsert("ligmvt", ligne, new MagicField("no_entmvt", "entmvt", entete), new Field("no_critmod", critmod.Key), new Field("date_liv", Date.Date)));
                foreach (LigneAjustement l in critmod)
                {
                    MagicNumber detail = new MagicNumber();
                    ins.Add(new InstructionInsert("detmvt", detail, new MagicField("no_ligmvt", "ligmvt", ligne), new Field("no_article", l.No_Article), new Field("qt_liv", l.Qte),
                        new Field("pa", l.Pa), new Field("t_flag_type", (int)TypeMvt), new Field("t_maj", (int)OpMaj.Valide)));
                    // COALESCE treats a null stock as 0 before adding the signed quantity.
                    ins.Add(new InstructionSQL("UPDATE article SET stock = COALESCE(stock, 0) + @p0 WHERE no_article = @p1", l.Qte, l.No_Article));
                    if (l.No_DetVte != null)
                        ins.Add(new InsUpdateMagic("detvte", new Field[] { new MagicField("no_detmvtdefectueux", "detmvt", detail) }, l.No_DetVte.Value));
                }
            }
            // Every insert, stock update and sale-detail stamp goes out together as one
            // Instructions batch.
            ContexteMetier.SendToReplicateur(ins);
            return code;
        }
    }
}
