using System.Collections.Generic;

namespace GraphStat
{
    /// <summary>
    /// A series of a chart: its name, the format of its values, the way it is drawn, and its points (label, value).
    /// </summary>
    public class Serie
    {
        public Serie(string Nom, string Format, TypeGraphSerie Type)
            : this(Nom, Format, Type, 2)
        {
        }

        /// <summary>
        /// Decimales: the decimals shown of its values.
        /// </summary>
        public Serie(string Nom, string Format, TypeGraphSerie Type, int Decimales)
        {
            this.Nom = Nom;
            this.Format = Format;
            this.Type = Type;
            this.Decimales = Decimales;
            Points = new List<KeyValuePair<string, decimal>>();
        }

        public string Nom { get; private set; }
        public string Format { get; private set; }
        public TypeGraphSerie Type { get; private set; }
        public int Decimales { get; private set; }
        public List<KeyValuePair<string, decimal>> Points { get; private set; }

        public void Add(string Label, decimal Valeur)
        {
            Points.Add(new KeyValuePair<string, decimal>(Label, Valeur));
        }
    }
}
