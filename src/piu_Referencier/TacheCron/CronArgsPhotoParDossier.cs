using TemplateObjet;

namespace piu_Referencier.TacheCron
{
    /// <summary>
    /// The arguments of the scheduled import of photos by folder: the files to fetch from the FTP location, how their
    /// names and barcodes are made, what to do with the photos already there and with the files on the server.
    /// </summary>
    public class CronArgsPhotoParDossier : SerializableXml<CronArgsPhotoParDossier>
    {
        public string NameFiles = "";
        public string URL = "";
        public bool Modifier;
        public bool DeleteServeur;
        public string FormeNom = "<Modele>-<Niveau1>-<Niveau2>-<Niveau3>-<Niveau4>*.jpg";
        public string FormeCode = "";
        public bool NonReTelechargement;
    }
}
