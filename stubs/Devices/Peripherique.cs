// Stand-in for the devices of the till (ticket, facturette and label printers, cash drawer): what a device is
// given is written to a text file in the folder named by the setting "DossierPeripheriques" of App.config.
using System;
using System.Configuration;
using System.IO;
using System.Text;

namespace Port
{
    /// <summary>
    /// Stand-in of a device: writes what it is given into the devices' folder.
    /// </summary>
    public abstract class Peripherique
    {
        public static string Dossier
        {
            get
            {
                string d = ConfigurationManager.AppSettings["DossierPeripheriques"] ?? "peripheriques";
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, d);
            }
        }

        public bool IsParametrage { get { return true; } }

        /// <summary>
        /// Writes one document of the device into a new file named after the device and the document.
        /// </summary>
        protected string Ecrire(string Document, string Texte)
        {
            Directory.CreateDirectory(Dossier);
            string f = Path.Combine(Dossier, string.Format("{0}-{1}-{2:yyyyMMddHHmmssfff}-{3}.txt",
                GetType().Name, Document, DateTime.Now, Guid.NewGuid().ToString("N").Substring(0, 6)));
            File.WriteAllText(f, Texte, Encoding.UTF8);
            return f;
        }
    }
}
