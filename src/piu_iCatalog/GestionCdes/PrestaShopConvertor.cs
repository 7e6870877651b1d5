/*
 * Copies a website's publications into a PostgreSQL PrestaShop base and builds a report of what it
 * did. Convert reads the publications from the program's own base, inserts a product for each
 * reference not already in ps_product, and adds one report line per publication. WriteRapportFile
 * then saves that list, so calling it before Convert writes an empty file. The report layout
 * (base;, site;, client; headers, then status;reference;id) is what RapportConversion reads back.
 * TestDBConnection and TestConnection are separate checks that Convert does not call.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using LienSGBDM;
using Npgsql;

namespace piu_iCatalog.GestionCdes
{
    /// <summary>
    /// The conversion of a website to a PrestaShop site (table website): the publications of its IPS site (si_publication)
    /// become products of the PrestaShop base (ps_product, ps_product_lang) where their reference is not there yet.
    /// The PrestaShop base is named by the setting BasePrestaShop (by default the program's base name + "_prestashop").
    /// </summary>
    public class PrestaShopConvertor : IWebSiteConvertor
    {
        private readonly long _NoWebsite;
        private readonly string _Base;
        /// <summary>
        /// This list is cleared at the start of each Convert and stays in memory until the next
        /// one.
        /// </summary>
        private readonly List<string> _Rapport = new List<string>();

        public string NickCustomer { get; set; }
        public string PasswordCustomer { get; set; }

        /// <summary>
        /// The report file written by WriteRapportFile.
        /// </summary>
        public string FichierRapport { get; private set; }

        /// <summary>
        /// The protected constructor lets a subclass choose another setting name and suffix.
        /// </summary>
        public PrestaShopConvertor(long noPrestaShop)
            : this(noPrestaShop, "BasePrestaShop", "_prestashop")
        {
        }

        protected PrestaShopConvertor(long noWebsite, string Reglage, string Suffixe)
        {
            _NoWebsite = noWebsite;
            NpgsqlConnectionStringBuilder b = new NpgsqlConnectionStringBuilder(SGBDM.ConnectionString);
            // Only the database name changes; host and credentials come from
            // SGBDM.ConnectionString. For example, base "ips" with no setting gives
            // "ips_prestashop".
            b.Database = ConfigurationManager.AppSettings[Reglage] ?? b.Database + Suffixe;
            _Base = b.ConnectionString;
        }

        /// <summary>
        /// The connection is returned open, and the caller must dispose it; RapportConversion uses
        /// this too.
        /// </summary>
        public static NpgsqlConnection Ouvrir(string Base)
        {
            NpgsqlConnection c = new NpgsqlConnection(Base);
            c.Open();
            return c;
        }

        /// <summary>
        /// Any exception, whether the connection fails or ps_product is missing, gives false
        /// instead of propagating.
        /// </summary>
        public bool TestDBConnection()
        {
            try
            {
                using (NpgsqlConnection c = Ouvrir(_Base))
                using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT count(*) FROM ps_product", c))
                    cmd.ExecuteScalar();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The query compares the email with NickCustomer and md5 of PasswordCustomer against
        /// ps_employee. Null values are sent as "". Zero matches throws; any match returns
        /// normally.
        /// </summary>
        public void TestConnection()
        {
            using (NpgsqlConnection c = Ouvrir(_Base))
            using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT count(*) FROM ps_employee WHERE email = @p0 AND passwd = md5(@p1)", c))
            {
                cmd.Parameters.AddWithValue("p0", NickCustomer ?? "");
                cmd.Parameters.AddWithValue("p1", PasswordCustomer ?? "");
                if (System.Convert.ToInt64(cmd.ExecuteScalar()) == 0)
                    throw new Exception("Le site PrestaShop refuse l'identifiant ou le mot de passe du client");
            }
        }

        public void Convert()
        {
            _Rapport.Clear();
            _Rapport.Add("base;" + new NpgsqlConnectionStringBuilder(_Base).Database);
            _Rapport.Add("site;" + _NoWebsite);
            _Rapport.Add("client;" + NickCustomer);
            // Publications are read from the program's base before the PrestaShop connection
            // opens, ordered so the report follows publication number.
            List<Dictionary<string, object>> pubs = RequeteSQL.Lire("SELECT p.reference, p.libelle, p.description, p.prix FROM si_publication AS p " +
                "JOIN website AS w ON (w.no_si_site = p.no_si_site) WHERE w.no_website = @p0 ORDER BY p.no_si_publication", _NoWebsite);
            using (NpgsqlConnection c = Ouvrir(_Base))
            using (NpgsqlTransaction t = c.BeginTransaction())
            {
                foreach (Dictionary<string, object> p in pubs)
                {
                    // A null result means the reference is absent. A present reference is only
                    // reported, for example "existante;REF;12", and left unchanged.
                    object id = Executer(c, "SELECT id_product FROM ps_product WHERE reference = @p0", p["reference"]);
                    string statut = "existante";
                    if (id == null)
                    {
                        // RETURNING gives the new id_product, which links the ps_product_lang row.
                        id = Executer(c, "INSERT INTO ps_product (reference, price) VALUES (@p0, @p1) RETURNING id_product", p["reference"], p["prix"]);
                        Executer(c, "INSERT INTO ps_product_lang (id_product, name, description) VALUES (@p0, @p1, @p2)", id, p["libelle"], p["description"]);
                        statut = "copiée";
                    }
                    _Rapport.Add(statut + ";" + p["reference"] + ";" + id);
                }
                // Commit happens only after every publication succeeds. An exception earlier
                // leaves the transaction uncommitted, and disposing it rolls back, though _Rapport
                // keeps the lines added so far.
                t.Commit();
            }
        }

        private static object Executer(NpgsqlConnection c, string Sql, params object[] Valeurs)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(Sql, c))
            {
                for (int i = 0; i < Valeurs.Length; i++)
                    cmd.Parameters.AddWithValue("p" + i, Valeurs[i] ?? DBNull.Value);
                // This returns the first column of the first row, or null when there are no rows.
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Writes the report of the conversion on the user's desktop: the base and the site, the customer, then one line
        /// per publication (copiée or existante; reference; id of the product).
        /// </summary>
        public void WriteRapportFile()
        {
            // The name includes the site number and the time to the second, so runs in different
            // seconds do not overwrite each other.
            FichierRapport = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                string.Format("Conversion PrestaShop {0} {1:yyyyMMdd-HHmmss}.txt", _NoWebsite, DateTime.Now));
            Directory.CreateDirectory(Path.GetDirectoryName(FichierRapport));
            File.WriteAllLines(FichierRapport, _Rapport);
        }
    }
}
