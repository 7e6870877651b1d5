/*
 * Splits off the optional prefix, runs a set of parameterized PostgreSQL queries on one pooled
 * connection, and appends each matching row to Informations as a RetourRecherche. Rechercher
 * stores the request and hands the work to a Traitment that runs away from the window. Chercher
 * picks the queries, Lire runs one query and maps its rows, and Texte turns NULL columns into
 * empty strings. Rechercher does not clear Informations, so a second search on the same object
 * appends to the first one's results.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DesignProgress;
using LienSGBDM;
using LoadResources;
using Npgsql;

namespace norteRo
{
    /// <summary>
    /// The search of what a code read or typed stands for: articles (barcode or model code), clients (card or name),
    /// vouchers, internal cards, sales (ticket), payments, sub-families and sellers. A prefix and the separator
    /// ("CLI*dupont") keep the search to one kind. It runs away from the window; its end gets it back as the
    /// Traitment's ContextReturnData, the results in Informations.
    /// </summary>
    public class QueVeuxTuTA
    {
        /// <summary>
        /// MVT runs only the barcode query, ART runs both article queries, and CLI and BON run
        /// their own. No prefix runs all nine queries, and any other prefix runs none.
        /// </summary>
        public readonly string ArticleModele = "ART", Client = "CLI", Bon = "BON", Mvt = "MVT";
        public readonly char Separateur = '*';

        public List<RetourRecherche> Informations = new List<RetourRecherche>();

        /// <summary>
        /// The control that started the search.
        /// </summary>
        public Control _Control;

        /// <summary>
        /// The search as it was asked (prefix included).
        /// </summary>
        public string CEstMoiQueTuRecherche = "";

        /// <summary>
        /// Exact barcode match; one row for each critcode link, with the model, critmod, size and
        /// their labels.
        /// </summary>
        private const string SqlArticle =
            "SELECT m.no_modele, cc.no_critmod, cc.no_libtaille, c.code, m.code_modele, m.code_ref, m.libelle, n1.libelle, n2.libelle, n3.libelle, n4.libelle, cm.libelle, lt.libelle, ma.nom " +
            "FROM code AS c JOIN critcode AS cc ON (cc.no_code = c.no_code) JOIN critmod AS cm ON (cm.no_critmod = cc.no_critmod) JOIN modele AS m ON (m.no_modele = cm.no_modele) " +
            "LEFT JOIN niveau1 AS n1 ON (n1.no_niveau1 = cm.no_niveau1) LEFT JOIN niveau2 AS n2 ON (n2.no_niveau2 = cm.no_niveau2) " +
            "LEFT JOIN niveau3 AS n3 ON (n3.no_niveau3 = cm.no_niveau3) LEFT JOIN niveau4 AS n4 ON (n4.no_niveau4 = cm.no_niveau4) " +
            "LEFT JOIN libtaille AS lt ON (lt.no_libtaille = cc.no_libtaille) LEFT JOIN marque AS ma ON (ma.no_marque = m.no_marque) " +
            "WHERE c.code = @t";
        /// <summary>
        /// Case-insensitive model code match. Its fourteen columns are placed like SqlArticle's, so
        /// indexes 4, 5, 6 and 13 mean the same in both.
        /// </summary>
        private const string SqlModele =
            "SELECT m.no_modele, NULL, NULL, '', m.code_modele, m.code_ref, m.libelle, '', '', '', '', '', '', ma.nom " +
            "FROM modele AS m LEFT JOIN marque AS ma ON (ma.no_marque = m.no_marque) WHERE upper(m.code_modele) = upper(@t)";
        private const string SqlClient =
            "SELECT ca.no_carte, me.no_membre, ca.code, me.raison_sociale, me.nom, me.prenom, a.adresse1, a.adresse2, a.adresse3, a.code_postal, a.ville, me.email, " +
            "(ca.no_magasin IS NULL OR ca.no_magasin = @mag) " +
            "FROM carte AS ca FULL JOIN membre AS me ON (me.no_membre = ca.no_membre) " +
            "LEFT JOIN adresses AS a ON (a.no_adresses = (SELECT min(no_adresses) FROM adresses WHERE no_membre = me.no_membre)) " +
            "WHERE ca.code = @t OR upper(me.nom) LIKE upper(@t) || '%'";
        private const string SqlBon =
            "SELECT b.no_bon, b.type_bon, b.montant, b.date_validite, d.symbole FROM bon AS b LEFT JOIN devise AS d ON (d.no_devise = b.no_devise) WHERE b.code = @t";
        private const string SqlCarteInterne =
            "SELECT ci.no_carteinterne, ci.valeur, ci.date_validite, d.symbole FROM carteinterne AS ci LEFT JOIN devise AS d ON (d.no_devise = ci.no_devise) WHERE ci.code = @t";
        /// <summary>
        /// The ticket line number is compared as text, so only the exact number matches.
        /// </summary>
        private const string SqlVente =
            "SELECT l.no_ligvte, e.date_vte, m.code_magasin, m.nom, m.t_nomsociete, m.ville, e.caisse FROM ligvte AS l JOIN entvte AS e ON (e.no_entvte = l.no_entvte) " +
            "JOIN magasin AS m ON (m.no_magasin = e.no_magasin) WHERE l.no_ligvte::text = @t";
        /// <summary>
        /// These three match the code exactly, ignoring case.
        /// </summary>
        private const string SqlReglement = "SELECT no_reglement, libelle FROM reglement WHERE upper(code) = upper(@t)";
        private const string SqlSousFamille = "SELECT no_rfs, code_rfs, libelle FROM rfs WHERE upper(code_rfs) = upper(@t)";
        private const string SqlVendeur = "SELECT no_vendeur, code_vendeur, nom, prenom FROM vendeur WHERE upper(code_vendeur) = upper(@t)";

        /// <summary>
        /// Starts the search of Recherche for Control; Fin is called on the control's thread when it is over.
        /// </summary>
        public void Rechercher(Control Control, Traitment.TraitmentCompleteEventHandler Fin, string Recherche)
        {
            _Control = Control;
            CEstMoiQueTuRecherche = Recherche;
            Traitment t = new Traitment(LoadPack.Translate("Recherche"));
            // Fin gets this object back as the ContextReturnData, so it can read Informations.
            t.ContextReturnData = this;
            t.OnDo((Source, Stats) =>
            {
                // The context and the connection are released when the search ends, even on an
                // exception.
                using (ContexteFrontEnd ctx = new ContexteFrontEnd(Source))
                using (NpgsqlConnection c = ctx.Pool.Ouvrir())
                    Chercher(c);
            }).OnEnd(Fin).BeginExecute(Control);
        }

        private void Chercher(NpgsqlConnection c)
        {
            string prefixe = "", texte = CEstMoiQueTuRecherche;
            // Only the first separator splits, so "CLI*a*b" gives the prefix "CLI" and the text
            // "a*b". A leading separator ("*dup") leaves an empty prefix, which runs every query.
            int i = texte.IndexOf(Separateur);
            if (i >= 0)
            {
                prefixe = texte.Substring(0, i);
                texte = texte.Substring(i + 1);
            }
            bool tout = prefixe == "";
            if (tout || prefixe == ArticleModele || prefixe == Mvt)
                Lire(c, SqlArticle, texte, r => new RetourArticle
                {
                    No_Modele = r.GetInt64(0), No_CritMod = r.GetInt64(1), No_LibTaille = r.IsDBNull(2) ? (long?)null : r.GetInt64(2), Code = Texte(r, 3),
                    Code_Modele = Texte(r, 4), CodeRef = Texte(r, 5), LibelleModele = Texte(r, 6), Niveau1 = Texte(r, 7), Niveau2 = Texte(r, 8),
                    Niveau3 = Texte(r, 9), Niveau4 = Texte(r, 10), LibelleCrit = Texte(r, 11), LibelleTaille = Texte(r, 12), Marque = Texte(r, 13)
                });
            if (tout || prefixe == ArticleModele)
                Lire(c, SqlModele, texte, r => new RetourArticle
                {
                    No_Modele = r.GetInt64(0), Code_Modele = Texte(r, 4), CodeRef = Texte(r, 5), LibelleModele = Texte(r, 6), Marque = Texte(r, 13)
                });
            if (tout || prefixe == Client)
                Lire(c, SqlClient, texte, r => new RetourClient
                {
                    No_Carte = r.IsDBNull(0) ? 0 : r.GetInt64(0), No_Membre = r.IsDBNull(1) ? (long?)null : r.GetInt64(1), Code = Texte(r, 2),
                    RaisonSociale = Texte(r, 3), Nom = Texte(r, 4), Premon = Texte(r, 5), Adresse1 = Texte(r, 6), Adresse2 = Texte(r, 7),
                    Adresse3 = Texte(r, 8), Code_Postal = Texte(r, 9), Ville = Texte(r, 10), Email = Texte(r, 11), IsMagasin = r.GetBoolean(12)
                });
            if (tout || prefixe == Bon)
                Lire(c, SqlBon, texte, r => new RetourBon
                {
                    No_Bon = r.GetInt64(0), Type_Bon = (TypeBon)r.GetInt32(1), Montant = r.GetDecimal(2), Date_Validite = r.GetDateTime(3), Symbole = Texte(r, 4)
                });
            // Vouchers aside, internal cards, sales, payments, sub-families and sellers are
            // searched only when there is no prefix.
            if (!tout)
                return;
            Lire(c, SqlCarteInterne, texte, r => new RetourCarteInterne
            {
                No_CarteInterne = r.GetInt64(0), Valeur = r.GetDecimal(1), Date_Validite = r.GetDateTime(2), SymboleMonataire = Texte(r, 3)
            });
            Lire(c, SqlVente, texte, r => new RetourVente
            {
                No_LigVte = r.GetInt64(0), DateVte = r.GetDateTime(1), Code_Magasin = r.GetInt32(2), NomMagasin = Texte(r, 3), NomSociete = Texte(r, 4),
                Ville = Texte(r, 5), Caisse = r.GetInt32(6)
            });
            Lire(c, SqlReglement, texte, r => new RetourReglement { No_Reglement = r.GetInt64(0), Libelle = Texte(r, 1) });
            Lire(c, SqlSousFamille, texte, r => new RetourSousFamille { No_RFS = r.GetInt64(0), Code_RFS = Texte(r, 1), Libelle = Texte(r, 2) });
            Lire(c, SqlVendeur, texte, r => new RetourVendeur { No_Vendeur = r.GetInt64(0), Code_Vendeur = Texte(r, 1), Nom = Texte(r, 2), Premon = Texte(r, 3) });
        }

        private void Lire(NpgsqlConnection c, string Sql, string Texte, Func<NpgsqlDataReader, RetourRecherche> Retour)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(Sql, c))
            {
                cmd.Parameters.AddWithValue("t", Texte);
                // @mag is the store of the current replication service and is used by the client
                // query.
                cmd.Parameters.AddWithValue("mag", SGBDM.Replicateur.CurrentService.NoMagasin);
                using (NpgsqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        Informations.Add(Retour(r));
            }
        }

        private static string Texte(NpgsqlDataReader r, int Colonne)
        {
            // NULL becomes ""; any other value goes through Convert.ToString, so an integer 12
            // becomes "12".
            return r.IsDBNull(Colonne) ? "" : Convert.ToString(r.GetValue(Colonne));
        }
    }
}
