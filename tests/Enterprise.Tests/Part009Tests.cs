using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using DesignProgress;
using LienSGBDM;
using Listes;
using logger;
using piu_Referencier.TacheCron;
using PlugIn;
using Referencier.Utilitaires;
using RepGestionBase.Replication;
using Xunit;

namespace Enterprise.Tests
{
    public class Part009Tests
    {
        static Part009Tests()
        {
            SGBDM.Connecter(ConfigurationManager.ConnectionStrings["Enterprise"].ConnectionString);
        }

        [Fact]
        public void ArgsPhotoParDossier_RefusesAnEmptyFieldThenSavesItsSettingsToXmlThatReadsBack()
        {
            using (var f = new Form())
            {
                var c = new ArgsPhotoParDossier();
                f.Controls.Add(c);
                f.Show();
                c.LoadFromString("");
                Assert.Equal("", c.SaveToString());
                Assert.Equal("Erreur 150994945", f.Controls.OfType<AvForm.VCtrlHotSpot>().Single().Text);

                var args = new CronArgsPhotoParDossier { NameFiles = "P*.JPG", URL = "ftp://photo:secret@localhost:2121/depot", DeleteServeur = true, FormeCode = "???<codebarre>*" };
                c.LoadFromString(args.ToXml());
                var lu = CronArgsPhotoParDossier.LoadFromXML(c.SaveToString());
                Assert.Equal(args.ToXml(), lu.ToXml());
            }
        }

        [Fact]
        public void IEClient_SendsAnInstructionToTheDatabaseAndRaisesARefusedAnswer()
        {
            var ie = new IEClient(new Traitment(), null);

            ie.SendToReplicateur(null, new InstructionInsert("marque", new Field("nom", "IEClient")));
            Assert.Equal(1L, Convert.ToInt64(Outils.Sql("SELECT count(*) FROM marque WHERE nom = 'IEClient'")));
            var e = Assert.Throws<UEG_Exception>(() => ie.SendToReplicateur(null, new InstructionInsert("table_absente", new Field("nom", "x"))));
            Assert.Equal(16777327, e.UError.IdErr);
        }

        private class BMarqueEssai : BMarque
        {
            public void Clic(int X, int Y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, X, Y, 0)); }
        }

        [Fact]
        public void BMarque_ABrandTickedAndItsIdentifierEditedChangeItsObject()
        {
            var g = new BMarqueEssai { Width = 300, Height = 200 };
            g.Columns.AddRange(new[] { new BColumnHeader { Text = "Marque", Width = 150 }, new BColumnHeader { Text = "Identifiant", Width = 150, ColonneEdit = true } });
            var marque = new RefMarques { Nom = "ACME" };
            g.Liste = new List<RefMarques> { marque };

            g.Clic(5, g.TailleHeader + 5);
            Assert.True(marque.Marque.Actif);
            Assert.True(g.Check());
            g.Edite(0, 1);
            g.ControlSaisies[0].Text = "F-42";
            g.ValideSaisie();
            Assert.Equal("F-42", marque.Marque.IdentificationDuFournisseur);
            Assert.False(g.Check());
        }
    }
}
