/*
 * A form that checks a report written by PrestaShopConvertor against the PrestaShop base. Test
 * reads the file, opens the base named in its first line on the same server as
 * SGBDM.ConnectionString, and checks each publication line for a ps_product row with both its id
 * and its reference. Every line is listed with its check result, Erreurs counts the failures, and
 * the top label gives a summary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AvForm;
using LienSGBDM;
using Npgsql;

namespace piu_iCatalog.GestionCdes
{
    /// <summary>
    /// Checks a conversion report: each publication it lists must be a product of the base it names, under its reference.
    /// </summary>
    public class RapportConversion : VForm
    {
        public readonly ListView Liste = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        public readonly Label vLabelResultat = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };

        /// <summary>
        /// The number of lines found wrong by the last Test.
        /// </summary>
        public int Erreurs { get; private set; }

        public RapportConversion()
        {
            Text = "Contrôle d'un rapport de conversion";
            Size = new System.Drawing.Size(600, 400);
            StartPosition = FormStartPosition.CenterParent;
            Liste.Columns.Add("Publication", 100);
            Liste.Columns.Add("Référence", 150);
            Liste.Columns.Add("Produit", 80);
            Liste.Columns.Add("Contrôle", 220);
            Controls.Add(Liste);
            Controls.Add(vLabelResultat);
        }

        /// <summary>
        /// Each call clears the previous list and count, so Erreurs always reflects the last file
        /// tested.
        /// </summary>
        public void Test(string filePath)
        {
            Liste.Items.Clear();
            Erreurs = 0;
            string[] lignes = File.ReadAllLines(filePath);
            // A file with fewer than three lines or the wrong headers counts as one error and
            // never touches the database.
            if (lignes.Length < 3 || !lignes[0].StartsWith("base;") || !lignes[1].StartsWith("site;"))
            {
                Erreurs = 1;
                vLabelResultat.Text = "Ce fichier n'est pas un rapport de conversion";
                return;
            }
            NpgsqlConnectionStringBuilder b = new NpgsqlConnectionStringBuilder(SGBDM.ConnectionString);
            // Substring(5) removes the "base;" prefix, leaving the database name.
            b.Database = lignes[0].Substring(5);
            using (NpgsqlConnection c = PrestaShopConvertor.Ouvrir(b.ConnectionString))
                for (int i = 3; i < lignes.Length; i++)
                {
                    string[] l = lignes[i].Split(';');
                    string controle = "Produit absent du site";
                    long id;
                    // A line without exactly three fields, or with a non-numeric id, is marked
                    // unreadable and counted as an error.
                    if (l.Length != 3 || !long.TryParse(l[2], out id))
                        controle = "Ligne illisible";
                    else
                        using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT count(*) FROM ps_product WHERE id_product = @p0 AND reference = @p1", c))
                        {
                            cmd.Parameters.AddWithValue("p0", (int)id);
                            cmd.Parameters.AddWithValue("p1", l[1]);
                            // Only exactly one match passes; otherwise the default "Produit absent
                            // du site" is kept.
                            if (Convert.ToInt64(cmd.ExecuteScalar()) == 1)
                                controle = "Correct";
                        }
                    if (controle != "Correct")
                        Erreurs++;
                    // Missing fields show as empty cells, so unreadable lines still appear in the
                    // list.
                    Liste.Items.Add(new ListViewItem(new[] { l[0], l.Length > 1 ? l[1] : "", l.Length > 2 ? l[2] : "", controle }));
                }
            // Substring(5) removes "site;". For example, two failures give "2 ligne(s) en erreur".
            vLabelResultat.Text = Erreurs == 0 ? "Rapport conforme au site " + lignes[1].Substring(5) : Erreurs + " ligne(s) en erreur";
        }
    }
}
