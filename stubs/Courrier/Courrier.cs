// Stand-in for the mail server to which the scheduler sends the message of each task run. It writes the message
// (subject and HTML body) to a file of the folder named by the setting "DossierMails" and returns the file's path.
using System;
using System.Configuration;
using System.IO;

namespace ralrifen_Systeme.Utilitaire
{
    public static class Courrier
    {
        public static string Envoyer(string Sujet, string Corps)
        {
            string dossier = ConfigurationManager.AppSettings["DossierMails"];
            if (string.IsNullOrEmpty(dossier))
                dossier = Path.Combine(Path.GetTempPath(), "Enterprise", "mails");
            Directory.CreateDirectory(dossier);
            string fichier = Path.Combine(dossier, string.Format("{0:yyyyMMdd-HHmmss-fff}-{1}.html", DateTime.Now, Guid.NewGuid().ToString("N").Substring(0, 6)));
            File.WriteAllText(fichier, "Subject: " + Sujet + Environment.NewLine + Environment.NewLine + Corps);
            return fichier;
        }
    }
}
