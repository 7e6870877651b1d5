using System;
using System.Collections.Generic;
using System.Text;
using LienSGBDM;
using ManagedReports.Elements;
using RepGestionBase;

namespace CustomReports
{
    /// <summary>
    /// A report: its title and its lines. A report defined in the table customreport takes its title there and its
    /// lines from the definition's query, run on the keys it is built for.
    /// </summary>
    public class CustomReport
    {
        public readonly string Code;
        public string Titre;
        public readonly List<string> Lignes = new List<string>();
        private readonly string _Requete;

        public CustomReport(ContexteMetier ContexteMetier, string Code)
        {
            this.Code = Code;
            Titre = Code;
            foreach (Dictionary<string, object> d in RequeteSQL.Lire("SELECT titre, requete FROM customreport WHERE code = @p0", Code))
            {
                Titre = (string)d["titre"];
                _Requete = (string)d["requete"];
            }
        }

        /// <summary>
        /// Builds the report for these keys (the definition's query gets them as @p0) and renders it into a new document
        /// </summary>
        public CustomReportFormater BuildAndRender(ContexteMetier ContexteMetier, object Parametres, object Filtres, EMElementLibrary Library,
            bool Specimen, string[] Cles)
        {
            if (_Requete != null)
                foreach (Dictionary<string, object> d in RequeteSQL.Lire(_Requete, (object)Cles))
                {
                    List<string> v = new List<string>();
                    foreach (object o in d.Values)
                        v.Add(Convert.ToString(o));
                    Lignes.Add(string.Join("\t", v));
                }
            CustomReportFormater f = new CustomReportFormater(Specimen || ContexteMetier.IsolatedMode || ContexteMetier.ModeEcoleCaisse);
            RenderInto(ContexteMetier, f, Library);
            return f;
        }

        /// <summary>
        /// Adds the report's page to a document
        /// </summary>
        public void RenderInto(ContexteMetier ContexteMetier, CustomReportFormater Formater, EMElementLibrary Library = null)
        {
            StringBuilder t = new StringBuilder();
            t.AppendLine(Titre);
            foreach (string l in Lignes)
                t.AppendLine(l);
            Formater.Pages.Add(t.ToString());
        }
    }
}
