using System;
using System.Configuration;
using System.IO;

namespace logger
{
    /// <summary>
    /// A log: dated lines (info, warning, error) appended to a file of the log folder (setting "DossierLogs").
    /// </summary>
    public class ULog
    {
        private static ULog _AppLog;
        [ThreadStatic]
        private static ULog _ThreadLog;

        /// <summary>
        /// The log of the application.
        /// </summary>
        public static ULog AppLog
        {
            get { return _AppLog ?? (_AppLog = new ULog("APP")); }
        }

        /// <summary>
        /// The log of the current thread (the application's when the thread opened none).
        /// </summary>
        public static ULog ThreadLog
        {
            get { return _ThreadLog ?? AppLog; }
            set { _ThreadLog = value; }
        }

        public string Code { get; private set; }
        public string Fichier { get; private set; }

        public ULog(string Code)
        {
            this.Code = Code;
            string dossier = ConfigurationManager.AppSettings["DossierLogs"];
            if (string.IsNullOrEmpty(dossier))
                dossier = Path.Combine(Path.GetTempPath(), "Enterprise", "logs");
            Directory.CreateDirectory(dossier);
            Fichier = Path.Combine(dossier, string.Format("{0}-{1:yyyyMMdd-HHmmss-fff}-{2}.log", Code, DateTime.Now, Guid.NewGuid().ToString("N").Substring(0, 6)));
        }

        private void _Ecrire(string Niveau, string Texte)
        {
            lock (this)
                File.AppendAllText(Fichier, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", DateTime.Now, Niveau, Texte, Environment.NewLine));
        }

        public void Info(string Texte) { _Ecrire("INFO", Texte); }
        public void Info(string Format, params object[] Args) { _Ecrire("INFO", string.Format(Format, Args)); }
        public void Warning(string Texte) { _Ecrire("WARNING", Texte); }
        public void Warning(Exception Ex) { _Ecrire("WARNING", Ex.ToString()); }
        public void Error(string Texte) { _Ecrire("ERROR", Texte); }
        public void Error(Exception Ex) { _Ecrire("ERROR", Ex.ToString()); }

        /// <summary>
        /// The NF525 audit events of this log.
        /// </summary>
        public AuditNF525 NF525 { get { return new AuditNF525(this); } }

        /// <summary>
        /// Writes the NF525 audit events (event number and message) into their log.
        /// </summary>
        public class AuditNF525
        {
            private readonly ULog _Log;

            public AuditNF525(ULog Log)
            {
                _Log = Log;
            }

            /// <summary>
            /// Event 150: the printer is unavailable (a document is not printed).
            /// </summary>
            public void Audit150_ImprimanteIndisponible(string Message)
            {
                _Log._Ecrire("NF525", "150 " + Message);
            }
        }
    }
}
