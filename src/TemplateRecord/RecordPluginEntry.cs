using System;
using System.Windows.Forms;
using AvTextBox;
using IOLicence;

namespace TemplateRecord
{
    /// <summary>
    /// A menu entry that opens a record screen: the rows of SqlListe (id, label) are listed to choose the one to update;
    /// a row of null id opens the screen in creation.
    /// </summary>
    public class RecordPluginEntry : PlugIns.PluginEntry
    {
        public Type RecordType { get; private set; }
        public string SqlListe { get; private set; }

        public RecordPluginEntry(string Menu, Type RecordType, string SqlListe, CSTRights[] Rights)
            : base(Menu, Rights)
        {
            this.RecordType = RecordType;
            this.SqlListe = SqlListe;
        }

        public override void Execute(Form Owner)
        {
            object[] choisi;
            using (FenetreRecherche f = new FenetreRecherche(Menu.Substring(Menu.LastIndexOf('|') + 1).Replace("&", ""),
                new[] { "Libellé" }, FenetreRecherche.Lire(SqlListe), System.Drawing.Size.Empty))
            {
                if (f.ShowDialog(Owner) != DialogResult.OK)
                    return;
                choisi = f.Choisi;
            }
            string reference = choisi[0] == null ? null : Convert.ToString(choisi[0]);
            new RecordForm((RecordSQLObject)Activator.CreateInstance(RecordType), reference).Show(Owner);
        }
    }
}
