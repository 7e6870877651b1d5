using System.Collections.Generic;
using System.Text;

namespace CustomReports
{
    /// <summary>
    /// A print document: the pages of the reports rendered into it, marked with a watermark when it is a specimen.
    /// </summary>
    public class CustomReportFormater
    {
        public readonly bool Specimen;
        public readonly string Filigrane;
        public readonly List<string> Pages = new List<string>();

        public CustomReportFormater(bool Specimen, string Filigrane = null)
        {
            this.Specimen = Specimen;
            this.Filigrane = Filigrane ?? "SPECIMEN";
        }

        public override string ToString()
        {
            StringBuilder t = new StringBuilder();
            foreach (string p in Pages)
            {
                if (Specimen)
                    t.AppendLine("*** " + Filigrane + " ***");
                t.AppendLine(p);
                t.AppendLine("\f");
            }
            return t.ToString();
        }
    }
}
