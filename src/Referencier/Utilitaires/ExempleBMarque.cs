using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LienSGBDM;
using Listes;
using VegaControl;

namespace Referencier.Utilitaires
{
    /// <summary>
    /// Example window of the brand grid of the EDI export settings (its settings control is not in the program): the
    /// brands of the database, ticked and given their supplier's identifier; "Vérifier" marks an active brand
    /// without identifier.
    /// </summary>
    public class ExempleBMarque : AvForm.VForm
    {
        public ExempleBMarque()
        {
            Text = "BMarque";
            ClientSize = new Size(420, 300);
            BMarque grille = new BMarque { Location = new Point(12, 12), Size = new Size(396, 240) };
            grille.Columns.AddRange(new[] { new BColumnHeader { Text = "Marque", Width = 200 }, new BColumnHeader { Text = "Identifiant du fournisseur", Width = 180, ColonneEdit = true } });
            List<RefMarques> marques = new List<RefMarques>();
            using (ContexteFrontEnd ctx = new ContexteFrontEnd(new TemplateObjet.ProgressTraitment()))
                ctx.SQLReader("SELECT no_marque, nom FROM marque ORDER BY nom", d => { marques.Add(new RefMarques { No_Marque = d.DataReader.GetString(0), Nom = d.DataReader.GetString(1) }); });
            grille.Liste = marques;
            VButton verifier = new VButton { Text = "Vérifier", Location = new Point(318, 262), Size = new Size(90, 24) };
            verifier.Click += delegate { grille.Check(); };
            Controls.Add(grille);
            Controls.Add(verifier);
        }
    }
}
