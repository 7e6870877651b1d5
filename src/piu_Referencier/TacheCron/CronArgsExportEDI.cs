using TemplateObjet;

namespace piu_Referencier.TacheCron
{
    /// <summary>
    /// The arguments of the scheduled EDI export: per brand, whether it is exported and its supplier's identifier.
    /// </summary>
    public class CronArgsExportEDI : SerializableXml<CronArgsExportEDI>
    {
        public class DonneParMarque
        {
            public bool Actif { get; set; }
            public string IdentificationDuFournisseur { get; set; } = "";
        }

        public class DonneParMagasin
        {
        }
    }
}
