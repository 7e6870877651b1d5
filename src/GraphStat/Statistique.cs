/*
 * Chart control painted by hand. Stat holds (group, series) pairs. OnPaint splits the height into
 * equal bands, one per distinct group in order of first appearance, and DessineGroupe draws each
 * band's axes, labels, lines or bars and legend. BeginGraph and EndGraph nest a counter; above
 * zero, painting shows only the background, and the outermost EndGraph repaints once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GraphStat
{
    /// <summary>
    /// A chart: the series of Stat, group by group (one band each, its series as lines or bars over the same labels).
    /// Changes are made between BeginGraph and EndGraph.
    /// </summary>
    public class Statistique : Control
    {
        /// <summary>
        /// Colours follow the series index within a group, so a seventh series reuses the first
        /// colour.
        /// </summary>
        private static readonly Color[] _Couleurs = { Color.SteelBlue, Color.OrangeRed, Color.SeaGreen, Color.Goldenrod, Color.MediumPurple, Color.Sienna };
        private int _Maj;

        public Statistique()
        {
            Stat = new Series();
            // The control is double-buffered, and ResizeRedraw repaints on every resize because
            // band sizes depend on the client size.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
        }

        public bool Animate { get; set; }
        public string BrowseText { get; set; }

        /// <summary>
        /// The series shown, each with its group.
        /// </summary>
        public Series Stat { get; private set; }

        /// <summary>
        /// Series of a chart, each with its group.
        /// </summary>
        public class Series : List<KeyValuePair<string, Serie>>
        {
            public void Add(string Groupe, Serie Serie)
            {
                Add(new KeyValuePair<string, Serie>(Groupe, Serie));
            }
        }

        public void BeginGraph()
        {
            _Maj++;
        }

        public void EndGraph()
        {
            // Extra EndGraph calls reset the counter to 0 instead of going negative.
            if (--_Maj <= 0)
            {
                _Maj = 0;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            string[] groupes = Stat.Select(s => s.Key).Distinct().ToArray();
            // The background is cleared first, so an empty chart, or one being updated, shows
            // blank.
            if (groupes.Length == 0 || _Maj > 0)
                return;
            // Integer division: a height of 301 with 2 groups gives bands of 150, leaving 1 pixel
            // unused.
            int h = ClientSize.Height / groupes.Length;
            for (int i = 0; i < groupes.Length; i++)
                DessineGroupe(g, groupes[i], Stat.Where(s => s.Key == groupes[i]).Select(s => s.Value).ToList(), new Rectangle(0, i * h, ClientSize.Width, h));
        }

        private void DessineGroupe(Graphics g, string Groupe, List<Serie> Series, Rectangle Zone)
        {
            // Leaves 110 px on the left for the group name and scale, 120 px on the right for the
            // legend, 8 px at the top and 22 px at the bottom for labels.
            Rectangle r = new Rectangle(Zone.X + 110, Zone.Y + 8, Zone.Width - 230, Zone.Height - 30);
            TextRenderer.DrawText(g, Groupe, Font, new Rectangle(Zone.X + 2, Zone.Y + 2, 106, Zone.Height), ForeColor, TextFormatFlags.WordBreak);
            // A band too small for a plot still shows its group name.
            if (r.Width <= 10 || r.Height <= 10)
                return;
            List<string> labels = Series.SelectMany(s => s.Points.Select(p => p.Key)).Distinct().ToList();
            // The scale always includes zero: values 5..40 give 0..40. All-zero values or no
            // points give 0..1, which avoids a division by zero.
            decimal max = Math.Max(0, Series.SelectMany(s => s.Points).Select(p => p.Value).DefaultIfEmpty(0).Max());
            decimal min = Math.Min(0, Series.SelectMany(s => s.Points).Select(p => p.Value).DefaultIfEmpty(0).Min());
            if (max == min)
                max = min + 1;
            // With min 0, max 40, r.Bottom 200 and height 100, the value 10 maps to 200 - 0.25 *
            // 100 = 175.
            Func<decimal, float> y = v => r.Bottom - (float)((v - min) / (max - min)) * r.Height;
            g.DrawLine(Pens.Gray, r.Left, y(0), r.Right, y(0));
            g.DrawLine(Pens.Gray, r.Left, r.Top, r.Left, r.Bottom);
            // Only the maximum is labelled, formatted with the first series' Format.
            TextRenderer.DrawText(g, max.ToString(Series[0].Format), Font, new Point(r.Left - 60, r.Top - 6), Color.Gray);
            if (labels.Count == 0)
                return;
            float pas = (float)r.Width / labels.Count;
            // Thins the labels: 30 labels give a step of 2, so 15 are drawn.
            for (int l = 0; l < labels.Count; l += Math.Max(1, labels.Count / 12))
                TextRenderer.DrawText(g, labels[l], Font, new Point(r.Left + (int)(l * pas), r.Bottom + 2), ForeColor);
            // Bar (Char) series share each slot side by side; b is the current bar's position.
            int barres = Math.Max(1, Series.Count(s => s.Type == TypeGraphSerie.Char)), b = 0;
            for (int s = 0; s < Series.Count; s++)
            {
                Color c = _Couleurs[s % _Couleurs.Length];
                using (Pen p = new Pen(c, 2))
                using (SolidBrush br = new SolidBrush(Color.FromArgb(160, c)))
                {
                    PointF? avant = null;
                    foreach (KeyValuePair<string, decimal> pt in Series[s].Points)
                    {
                        // A point goes to its label's slot, not to its position in the list.
                        float x = r.Left + labels.IndexOf(pt.Key) * pas;
                        if (Series[s].Type == TypeGraphSerie.Line)
                        {
                            PointF ici = new PointF(x + pas / 2, y(pt.Value));
                            if (avant.HasValue)
                                g.DrawLine(p, avant.Value, ici);
                            avant = ici;
                        }
                        else
                        {
                            // Bars fill 80% of a slot, split among the bar series and starting 10%
                            // in. They grow from the zero line, so negative values go below it.
                            float w = pas * 0.8f / barres, haut = Math.Min(y(pt.Value), y(0));
                            g.FillRectangle(br, x + pas * 0.1f + b * w, haut, Math.Max(1, w), Math.Abs(y(pt.Value) - y(0)));
                        }
                    }
                    if (Series[s].Type == TypeGraphSerie.Char)
                        b++;
                    g.DrawLine(p, r.Right + 8, r.Top + 6 + s * 14, r.Right + 22, r.Top + 6 + s * 14);
                    TextRenderer.DrawText(g, Series[s].Nom, Font, new Point(r.Right + 24, r.Top + s * 14), ForeColor);
                }
            }
        }
    }
}
