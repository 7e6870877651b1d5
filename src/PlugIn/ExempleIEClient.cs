using System;
using System.Drawing;
using System.Windows.Forms;
using DesignProgress;
using RepGestionBase.Replication;
using VegaControl;

namespace PlugIn
{
    /// <summary>
    /// Example window of the import/export engine's side in the program (the engine is not in the program): a brand
    /// sent through IEClient to the replication server, the id it got or the error shown.
    /// </summary>
    public class ExempleIEClient : AvForm.VForm
    {
        public ExempleIEClient()
        {
            Text = "IEClient";
            ClientSize = new Size(420, 90);
            VTextBox nom = new VTextBox { Location = new Point(12, 12), Width = 290, Text = "Nouvelle marque" };
            VButton envoyer = new VButton { Text = "Envoyer", Location = new Point(318, 10), Size = new Size(90, 24) };
            VLabel resultat = new VLabel { Location = new Point(12, 48), Size = new Size(396, 30) };
            envoyer.Click += delegate
            {
                IEClient ie = new IEClient(new Traitment(), null);
                try
                {
                    resultat.Text = "no_marque = " + ie.SendToReplicateur(null, new InstructionInsert("marque", new Field("nom", nom.Text))).Ids[0] + " ; " + ie.TmpPath;
                }
                catch (Exception ex)
                {
                    resultat.Text = ex.Message;
                }
            };
            Controls.AddRange(new Control[] { nom, envoyer, resultat });
        }
    }
}
