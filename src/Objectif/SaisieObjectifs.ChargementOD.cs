/*
 * Loads a year of objectives and actual figures for the current entity, plus the same window one
 * year earlier, and turns them into monthly, cumulative and variation series for the yearly chart.
 * LoadObjectifsAnnee hands the two reads to a Traitment dialog. When that work finishes without
 * error, its completion handler walks twelve months, appends points to the shared Serie fields,
 * and pushes those series into statistiqueAnnee under three group headings.
 */
using System;
using AvForm;
using DesignProgress;
using LienSGBDM;
using LoadResources;
using Objectif.Object;
using RepGestionSQL;
using TemplateObjet;
using GraphStat;
using VegaControl;

namespace Objectif
{
    public partial class SaisieObjectifs : VForm
    {
        /// <summary>
        /// Each series gets one point per month, labelled with the month name. Series ending Ann_1
        /// take their values from _AN1Objectifs, and the AAnn_1 series hold current variation
        /// divided by prior-year variation.
        /// </summary>
        private Serie SerieObjectif, SerieRealise, SerieObjectifAnn_1, SerieRealiseAnn_1, SerieVariation, SerieObjectifCumul, SerieRealiseCumul, SerieObjectifCumulAnn_1, SerieRealiseCumulAnn_1, SerieVariationCumul, SerieVariationAnn_1, SerieVariationAAnn_1, SerieVariationCumulAnn_1, SerieVariationCumulAAnn_1;

        private void LoadObjectifsAnnee(DateTime date)
        {
            // The checkbox is read once here and captured by the closure, so both reads use the
            // same value.
            bool tous = this.vCheckTout.Checked;

            Traitment dlgMessage = new Traitment();

            dlgMessage.TraitmentProc += (p, stats) =>
                {
                    this._CurrentObjectifs.LectureSurUnAn(p, SGBDM.ListeConnexions, date, tous, this._NoEntite);
                    // The second read uses date.AddYears(-1), so the comparison window lies
                    // exactly one year earlier.
                    this._AN1Objectifs.LectureSurUnAn(p, SGBDM.ListeConnexions, date.AddYears(-1), tous, this._NoEntite);
                };
            dlgMessage.Titre = "Chargement des objectifs";
            dlgMessage.TraitmentComplete += (Traitment s, Exception e, ref bool exceptionHandled) =>
            {
                // If a read failed or the form is already disposed, nothing is built or drawn, and
                // exceptionHandled is left as it came in.
                if (e != null || IsDisposed) return;
                // The window ends at the month of date. For date 2024-03-15, current keys run from
                // 2023-4 to 2024-3 and prior-year keys from 2022-4 to 2023-3.
                DateTime dateD = date.AddMonths(-11);
                DateTime dateDAnnee1 = date.AddMonths(-23);

                decimal totalObj = 0;
                decimal totalReal = 0;
                decimal totalObj_1Y = 0;
                decimal totalReal_1Y = 0;

                for (int i = 0; i < 12; i++)
                {
                    // The month is not zero-padded, so March 2024 gives "2024-3", and the lookups
                    // receive exactly this string.
                    string dateS = string.Format("{0}-{1}", dateD.Year, dateD.Month);
                    string dateSAnnee1 = string.Format("{0}-{1}", dateDAnnee1.Year, dateDAnnee1.Month);
                    // The label comes from the current-year month in the current culture.
                    // Prior-year points reuse it, so both years line up on the same category.
                    string dateMois = string.Format("{0:MMMM}", dateD);

                    // Totals are accumulated before the cumulative series are appended, so each
                    // cumulative point includes its own month.
                    totalObj += this._CurrentObjectifs.GetObjectifsAn(dateS);
                    totalReal += this._CurrentObjectifs.GetRealiserAn(dateS);
                    totalObj_1Y += this._AN1Objectifs.GetObjectifsAn(dateSAnnee1);
                    totalReal_1Y += this._AN1Objectifs.GetRealiserAn(dateSAnnee1);
                    this.SerieObjectif.Add(dateMois, this._CurrentObjectifs.GetObjectifsAn(dateS));
                    this.SerieRealise.Add(dateMois, this._CurrentObjectifs.GetRealiserAn(dateS));
                    this.SerieObjectifAnn_1.Add(dateMois, this._AN1Objectifs.GetObjectifsAn(dateSAnnee1));
                    this.SerieRealiseAnn_1.Add(dateMois, this._AN1Objectifs.GetRealiserAn(dateSAnnee1));

                    decimal currentVar = this.Variation(this._CurrentObjectifs.GetObjectifsAn(dateS), this._CurrentObjectifs.GetRealiserAn(dateS), this.vCheckRelatif.Checked);
                    decimal currentVarAn1 = this.Variation(this._AN1Objectifs.GetObjectifsAn(dateSAnnee1), this._AN1Objectifs.GetRealiserAn(dateSAnnee1), this.vCheckRelatif.Checked);
                    this.SerieVariation.Add(dateMois, currentVar);
                    this.SerieVariationAnn_1.Add(dateMois, currentVarAn1);
                    // This is the ratio of current variation to prior-year variation. A zero
                    // divisor yields 0 instead of throwing DivideByZeroException.
                    this.SerieVariationAAnn_1.Add(dateMois, currentVarAn1 == 0 ? 0 : (currentVar / currentVarAn1));

                    this.SerieObjectifCumul.Add(dateMois, totalObj);
                    this.SerieRealiseCumul.Add(dateMois, totalReal);
                    this.SerieObjectifCumulAnn_1.Add(dateMois, totalObj_1Y);
                    this.SerieRealiseCumulAnn_1.Add(dateMois, totalReal_1Y);

                    // currentVar and currentVarAn1 are reassigned here to the cumulative
                    // variations, so the ratio appended for the AAnn_1 cumulative series divides
                    // these, not the monthly values.
                    currentVar = this.Variation(totalObj, totalReal, this.vCheckRelatif.Checked);
                    currentVarAn1 = this.Variation(totalObj_1Y, totalReal_1Y, this.vCheckRelatif.Checked);
                    this.SerieVariationCumul.Add(dateMois,
                        this.Variation(totalObj, totalReal, this.vCheckRelatif.Checked));
                    this.SerieVariationCumulAnn_1.Add(dateMois,
                        this.Variation(totalObj_1Y, totalReal_1Y, this.vCheckRelatif.Checked));

                    this.SerieVariationCumulAAnn_1.Add(dateMois, currentVarAn1 == 0 ? 0 : (currentVar / currentVarAn1));


                    dateD = dateD.AddMonths(1);
                    dateDAnnee1 = dateDAnnee1.AddMonths(1);
                }

                // BeginGraph and EndGraph are paired through try/finally, so EndGraph still runs
                // if any Add throws.
                this.statistiqueAnnee.BeginGraph();
                try
                {
                    // Stat is cleared so the chart holds only the series added below. The first
                    // argument groups series under a shared heading.
                    this.statistiqueAnnee.Stat.Clear();

                    this.statistiqueAnnee.Stat.Add("Objectif", this.SerieObjectif);
                    this.statistiqueAnnee.Stat.Add("Objectif", this.SerieRealise);
                    this.statistiqueAnnee.Stat.Add("Objectif", this.SerieObjectifAnn_1);
                    this.statistiqueAnnee.Stat.Add("Objectif", this.SerieRealiseAnn_1);

                    this.statistiqueAnnee.Stat.Add("Cumule", this.SerieObjectifCumul);
                    this.statistiqueAnnee.Stat.Add("Cumule", this.SerieRealiseCumul);
                    this.statistiqueAnnee.Stat.Add("Cumule", this.SerieObjectifCumulAnn_1);
                    this.statistiqueAnnee.Stat.Add("Cumule", this.SerieRealiseCumulAnn_1);

                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.SerieVariation);
                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.SerieVariationCumul);
                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.SerieVariationAnn_1);
                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.SerieVariationAAnn_1);
                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.SerieVariationCumulAnn_1);
                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.SerieVariationCumulAAnn_1);
                }
                finally
                {
                    this.statistiqueAnnee.EndGraph();
                }
            };
            // This starts the work with this form as owner, so both handlers must already be
            // attached before this call.
            dlgMessage.BeginExecute(this);
        }
    }
}
