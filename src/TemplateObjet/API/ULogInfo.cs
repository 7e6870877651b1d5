using System;
using logger;

namespace TemplateObjet.API
{
    /// <summary>
    /// What is known of a log once written: its code and its file, and a link to view it.
    /// </summary>
    public class ULogInfo : SerializableXml<ULogInfo>
    {
        public string Code;
        public string Fichier;

        public ULogInfo()
        {
        }

        public ULogInfo(ULog Log)
        {
            Code = Log.Code;
            Fichier = Log.Fichier;
        }

        /// <summary>
        /// An HTML link to the log.
        /// </summary>
        public string GetLien()
        {
            return string.Format("<a href=\"{0}\">{1}</a>", new Uri(Fichier).AbsoluteUri, Code);
        }
    }
}
