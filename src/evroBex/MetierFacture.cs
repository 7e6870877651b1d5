/*
 * Loads, creates, saves, cancels and prints sale invoices, each held as a dictionary of facture
 * column values. Creation first reuses the sale line's latest non-cancelled invoice. Otherwise it
 * refuses a sale line without detail rows or a recipient without a complete address. The member
 * overload fills the fields not given from the member's record before setting the member number.
 * Sauvegarde sends an insert while no_facture is absent and an update afterwards, storing the new
 * number so that later saves take the update path. Printing reloads each invoice and builds one
 * report with the recipient lines, the sale details and the total.
 */
using System;
using System.Collections.Generic;
using CustomReports;
using LienSGBDM;
using logger;
using ManagedReports.Elements;
using RepGestionBase;
using RepGestionBase.Replication;

namespace evroBex
{
    /// <summary>
    /// La facture d'une vente, au nom d'un membre ou d'un client saisi (le destinataire, "ac_")
    /// </summary>
    public class MetierFacture
    {
        /// <summary>
        /// The eleven recipient columns that Sauvegarde writes on every insert and update, in this
        /// order.
        /// </summary>
        private static readonly string[] ColonnesAc = { "ac_nom", "ac_addr1", "ac_addr2", "ac_addr3", "ac_ville", "ac_codeposte", "ac_pays",
            "ac_raisonsociale", "ac_codenaf", "ac_siret", "ac_tvaintra" };

        /// <summary>
        /// For a loaded invoice this holds the whole row from SELECT *. For a new one it holds only
        /// no_ligvte, the ac_ values and possibly no_membre; no no_facture key means the invoice is
        /// not yet saved.
        /// </summary>
        private Dictionary<string, object> _Facture = new Dictionary<string, object>();

        #region Chargement
        public static MetierFacture LoadFromNoFacture(ContexteMetier ContexteMetier, string No_Facture)
        {
            // The number is parsed with Convert.ToInt64, so a non-numeric string throws instead of
            // yielding null.
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT * FROM facture WHERE no_facture = @p0", Convert.ToInt64(No_Facture));
            // Only the first matching row is kept; null when no row matches.
            return l.Count == 0 ? null : new MetierFacture { _Facture = l[0] };
        }

        /// <summary>
        /// Charge la facture pour la modifier : une facture annulée ne se modifie plus
        /// </summary>
        public static MetierFacture ModifyFromNoFacture(ContexteMetier ContexteMetier, string No_Facture)
        {
            MetierFacture mf = LoadFromNoFacture(ContexteMetier, No_Facture);
            // A missing invoice and a cancelled one raise the same error code, so the caller
            // cannot tell them apart.
            if (mf == null || mf.IsAnnulee())
                throw new UEG_Exception(16777378);
            return mf;
        }

        /// <summary>
        /// Le numéro de la facture de la vente ("" si aucune) ; SansAnnulee ignore les factures annulées
        /// </summary>
        public static string GetNoFactureFromLigVte(ContexteMetier ContexteMetier, string No_LigVte, bool SansAnnulee)
        {
            // @p1 carries SansAnnulee: when it is false, NOT @p1 is true and cancelled invoices
            // count too; when it is true, only rows with annulee false qualify. max keeps the
            // highest number when the sale line has several invoices.
            object no = RequeteSQL.Valeur("SELECT max(no_facture) FROM facture WHERE no_ligvte = @p0 AND (NOT annulee OR NOT @p1)",
                Convert.ToInt64(No_LigVte), SansAnnulee);
            return no == null ? "" : no.ToString();
        }
        #endregion

        #region Création
        /// <summary>
        /// Facture de la vente au nom du membre : les informations non données sont celles du membre
        /// </summary>
        public static MetierFacture CreateOrFacture(ContexteMetier ContexteMetier, string No_LigVte, bool Enregistrer, string No_Membre, string Nom,
            string Addr1, string Addr2, string Addr3, string Ville, string CodePostal, string Pays, string RaisonSociale, string NAF,
            string Siret, string TvaIntra)
        {
            long no_membre = Convert.ToInt64(No_Membre);
            // The name is the upper-cased last name, a space and the initcap first name, trimmed,
            // so a member with nom "abc" and no first name gives "ABC". The left joins keep the
            // member row even without a family, address or country, leaving those columns empty.
            List<Dictionary<string, object>> l = RequeteSQL.Lire("SELECT trim(upper(m.nom) || ' ' || initcap(coalesce(m.prenom, ''))) AS nom, m.raison_sociale, m.naf, " +
                "m.siret, m.tvaintra, a.adresse1, a.adresse2, a.adresse3, a.ville, a.code_postal, p.pays FROM membre AS m " +
                "LEFT JOIN familleclient AS f USING(no_familleclient) LEFT JOIN adresses AS a ON (a.no_adresses = f.no_adresses) " +
                "LEFT JOIN pays AS p ON (p.no_pays = a.no_pays) WHERE m.no_membre = @p0", no_membre);
            // An unknown member gives an empty dictionary, so every field not given stays null and
            // ends up as "" through the setters.
            Dictionary<string, object> m = l.Count > 0 ? l[0] : new Dictionary<string, object>();
            // Only a null argument falls back to the member's column; an empty string passed in
            // stays empty.
            Func<string, string, string> v = (donne, col) => donne ?? (m.TryGetValue(col, out object o) ? (string)o : null);
            // Enregistrer is passed as false so that the save happens below, after no_membre is
            // set, and the insert carries it.
            MetierFacture mf = CreateOrFacture(ContexteMetier, No_LigVte, v(Nom, "nom"), v(Addr1, "adresse1"), v(Addr2, "adresse2"),
                v(Addr3, "adresse3"), v(Ville, "ville"), v(CodePostal, "code_postal"), v(Pays, "pays"), v(RaisonSociale, "raison_sociale"),
                v(NAF, "naf"), v(Siret, "siret"), v(TvaIntra, "tvaintra"), false);
            // An invoice returned by the inner call that already has a number is neither given
            // this member nor saved again.
            if (mf != null && mf.IsCreation())
            {
                mf.SetFactureNoMembre(no_membre);
                if (Enregistrer)
                    mf.Sauvegarde(ContexteMetier, true);
            }
            return mf;
        }

        /// <summary>
        /// Facture de la vente au nom du client saisi ; la facture déjà faite de la vente s'il y en a une.
        /// Null pour une vente sans article ou un client sans adresse complète.
        /// </summary>
        public static MetierFacture CreateOrFacture(ContexteMetier ContexteMetier, string No_LigVte, string Nom, string Addr1, string Addr2,
            string Addr3, string Ville, string CodePostal, string Pays, string RaisonSociale, string NAF, string Siret, string TvaIntra,
            bool Enregistrer)
        {
            // Only non-cancelled invoices are reused, so a sale line whose invoices are all
            // cancelled gets a new one.
            string no = GetNoFactureFromLigVte(ContexteMetier, No_LigVte, true);
            if (no != "")
                return LoadFromNoFacture(ContexteMetier, no);
            // A sale line with no detvte row gets no invoice.
            if (Convert.ToInt64(RequeteSQL.Valeur("SELECT count(*) FROM detvte WHERE no_ligvte = @p0", Convert.ToInt64(No_LigVte))) == 0)
                return null;
            MetierFacture mf = new MetierFacture();
            // Stored as a long because printing reads it back with a (long) cast.
            mf._Facture["no_ligvte"] = Convert.ToInt64(No_LigVte);
            mf.SetFactureAcNom(Nom);
            mf.SetFactureAcAddr1(Addr1);
            mf.SetFactureAcAddr2(Addr2);
            mf.SetFactureAcAddr3(Addr3);
            mf.SetFactureAcVille(Ville);
            mf.SetFactureAcCodePoste(CodePostal);
            mf.SetFactureAcPays(Pays);
            mf.SetFactureAcRaisonSociale(RaisonSociale);
            mf.SetFactureAcCodeNaf(NAF);
            mf.SetFactureAcSiret(Siret);
            mf.SetFactureAcTvaintra(TvaIntra);
            // The check runs after every setter, since the setters turn null into "". Nom "" with
            // RaisonSociale "X", a city, a postal code and a country counts as complete.
            if (!mf.IsAdresseComplete())
                return null;
            if (Enregistrer)
                mf.Sauvegarde(ContexteMetier, true);
            return mf;
        }
        #endregion

        #region Enregistrement
        private bool IsCreation()
        {
            // A row loaded from the table has no_facture; only a new invoice lacks it until its
            // first save.
            return !GetFactureNoFacture().HasValue;
        }

        private bool IsAnnulee()
        {
            // Only a boxed boolean true counts; a missing key or another value type means not
            // cancelled.
            return _Facture.TryGetValue("annulee", out object o) && o is bool b && b;
        }

        private bool IsAdresseComplete()
        {
            // Requires either the name or the company name, plus the city, the postal code and the
            // country; the three address lines may be empty.
            return (GetFactureAcNom() != "" || GetFactureAcRaisonSociale() != "") && GetFactureAcVille() != ""
                && GetFactureAcCodePoste() != "" && GetFactureAcPays() != "";
        }

        /// <summary>
        /// Enregistre la facture ; Verification refuse un destinataire sans adresse complète
        /// </summary>
        public void Sauvegarde(ContexteMetier ContexteMetier, bool Verification)
        {
            // With Verification false, an invoice whose recipient is incomplete can still be
            // saved, as cancellation does.
            if (Verification && !IsAdresseComplete())
                throw new UEG_Exception(16777378);
            // The member number is null for an invoice made for a typed-in client.
            List<Field> champs = new List<Field> { new Field("no_membre", GetFactureNoMembre()), new Field("annulee", IsAnnulee()) };
            foreach (string c in ColonnesAc)
                champs.Add(new Field(c, Get(c)));
            if (IsCreation())
            {
                // The insert instruction is given this MagicNumber, and its Id is then stored as
                // no_facture. This switches later saves to the update branch.
                MagicNumber no = new MagicNumber();
                // no_ligvte is sent only on insert, so an update never changes the sale line.
                champs.Add(new Field("no_ligvte", _Facture["no_ligvte"]));
                ContexteMetier.SendToReplicateur(new InstructionInsert("facture", no, champs.ToArray()));
                _Facture["no_facture"] = no.Id;
            }
            else
                ContexteMetier.SendToReplicateur(new InstructionUpdate("facture", champs.ToArray(), GetFactureNoFacture().ToString()));
        }

        /// <summary>
        /// Annule la facture (elle reste, marquée annulée) ; Enregistrer l'enregistre aussitôt
        /// </summary>
        public void AnnulationFacture(ContexteFrontEnd ContexteFrontEnd, bool Enregistrer)
        {
            // Only the in-memory flag changes; without Enregistrer nothing is written until a
            // later Sauvegarde. Once saved, ModifyFromNoFacture refuses the invoice.
            _Facture["annulee"] = true;
            if (Enregistrer)
                Sauvegarde(ContexteFrontEnd, false);
        }
        #endregion

        #region Impression
        /// <summary>
        /// Les états des factures (une facture annulée a pour titre son annulation)
        /// </summary>
        public static CustomReport[] GetFacturesReports(ContexteMetier ContexteMetier, string[] No_Factures, ref bool Options,
            EMElementLibrary Library = null)
        {
            List<CustomReport> l = new List<CustomReport>();
            // Numbers with no invoice are skipped, so the array can be shorter than No_Factures.
            foreach (string no in No_Factures)
            {
                MetierFacture mf = LoadFromNoFacture(ContexteMetier, no);
                if (mf == null)
                    continue;
                CustomReport r = new CustomReport(ContexteMetier, "FACTURE");
                // The title uses the number string as passed in, not the stored no_facture.
                r.Titre = (mf.IsAnnulee() ? "ANNULATION DE LA FACTURE n° " : "FACTURE n° ") + no;
                r.Lignes.AddRange(mf.GetLignesAdresse());
                MetierDebit md = MetierDebit.LoadFromLigVte(ContexteMetier, (long)mf._Facture["no_ligvte"]);
                foreach (MetierDebit.DetVte dv in md.GetDetVtes())
                    r.Lignes.Add(string.Format("{0}\t{1}\t{2:0.00}", dv.Code, dv.QT_Vte, dv.PVTTTC_Reel));
                r.Lignes.Add(string.Format("TOTAL TTC\t{0:0.00}", md.GetTotalTTC()));
                l.Add(r);
            }
            return l.ToArray();
        }

        /// <summary>
        /// Le destinataire, une ligne par information renseignée
        /// </summary>
        public List<string> GetLignesAdresse()
        {
            List<string> l = new List<string>();
            // The order is company, name, three address lines, postal code with city, then
            // country. Trim removes the joining space when a part is empty: code "75000" with no
            // city gives "75000", and neither gives "", which is dropped.
            foreach (string s in new[] { GetFactureAcRaisonSociale(), GetFactureAcNom(), GetFactureAcAddr1(), GetFactureAcAddr2(), GetFactureAcAddr3(),
                (GetFactureAcCodePoste() + " " + GetFactureAcVille()).Trim(), GetFactureAcPays() })
                if (s != "")
                    l.Add(s);
            // Company identifiers follow the address, each with its prefix and only when filled.
            if (GetFactureAcSiret() != "")
                l.Add("SIRET " + GetFactureAcSiret());
            if (GetFactureAcCodeNaf() != "")
                l.Add("NAF " + GetFactureAcCodeNaf());
            if (GetFactureAcTvaintra() != "")
                l.Add("TVA " + GetFactureAcTvaintra());
            return l;
        }
        #endregion

        #region Get / Set
        private string Get(string Colonne)
        {
            // A missing key or a null value gives ""; the cast expects the stored value to be a
            // string.
            return _Facture.TryGetValue(Colonne, out object o) && o != null ? (string)o : "";
        }

        public long? GetFactureNoFacture()
        {
            // The cast expects a boxed long; a missing key or a stored null gives null.
            return _Facture.TryGetValue("no_facture", out object o) ? (long?)o : null;
        }

        public long? GetFactureNoMembre()
        {
            return _Facture.TryGetValue("no_membre", out object o) ? (long?)o : null;
        }

        public void SetFactureNoMembre(long No_Membre)
        {
            _Facture["no_membre"] = No_Membre;
        }

        /// <summary>
        /// Prend l'adresse du destinataire dans l'adresse no_adresses
        /// </summary>
        public void SetAcFromAdresses(ContexteFrontEnd ContexteFrontEnd, long No_Adresses)
        {
            // Only the address parts are replaced; the name, company name and identifiers keep
            // their values.
            Clients.MetierAdresses ma = Clients.MetierAdresses.LoadFromAdresses(ContexteFrontEnd, No_Adresses);
            SetFactureAcAddr1(ma.GetAdressesAdresse1());
            SetFactureAcAddr2(ma.GetAdressesAdresse2());
            SetFactureAcAddr3(ma.GetAdressesAdresse3());
            SetFactureAcCodePoste(ma.GetAdressesCodePostal());
            SetFactureAcVille(ma.GetAdressesVille());
            SetFactureAcPays(ma.GetAdressesPays());
        }

        public string GetFactureAcNom() { return Get("ac_nom"); }
        public string GetFactureAcAddr1() { return Get("ac_addr1"); }
        public string GetFactureAcAddr2() { return Get("ac_addr2"); }
        public string GetFactureAcAddr3() { return Get("ac_addr3"); }
        public string GetFactureAcVille() { return Get("ac_ville"); }
        public string GetFactureAcCodePoste() { return Get("ac_codeposte"); }
        public string GetFactureAcPays() { return Get("ac_pays"); }
        public string GetFactureAcRaisonSociale() { return Get("ac_raisonsociale"); }
        public string GetFactureAcCodeNaf() { return Get("ac_codenaf"); }
        public string GetFactureAcSiret() { return Get("ac_siret"); }
        public string GetFactureAcTvaintra() { return Get("ac_tvaintra"); }

        /// <summary>
        /// Each setter stores "" for null, so Get and IsAdresseComplete compare against "" and
        /// never meet null for these columns.
        /// </summary>
        public void SetFactureAcNom(string Valeur) { _Facture["ac_nom"] = Valeur ?? ""; }
        public void SetFactureAcAddr1(string Valeur) { _Facture["ac_addr1"] = Valeur ?? ""; }
        public void SetFactureAcAddr2(string Valeur) { _Facture["ac_addr2"] = Valeur ?? ""; }
        public void SetFactureAcAddr3(string Valeur) { _Facture["ac_addr3"] = Valeur ?? ""; }
        public void SetFactureAcVille(string Valeur) { _Facture["ac_ville"] = Valeur ?? ""; }
        public void SetFactureAcCodePoste(string Valeur) { _Facture["ac_codeposte"] = Valeur ?? ""; }
        public void SetFactureAcPays(string Valeur) { _Facture["ac_pays"] = Valeur ?? ""; }
        public void SetFactureAcRaisonSociale(string Valeur) { _Facture["ac_raisonsociale"] = Valeur ?? ""; }
        public void SetFactureAcCodeNaf(string Valeur) { _Facture["ac_codenaf"] = Valeur ?? ""; }
        public void SetFactureAcSiret(string Valeur) { _Facture["ac_siret"] = Valeur ?? ""; }
        public void SetFactureAcTvaintra(string Valeur) { _Facture["ac_tvaintra"] = Valeur ?? ""; }
        #endregion
    }
}
