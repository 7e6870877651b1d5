using System;
using AvForm;
using AvToolBox;
using DesignProgress;
using LienSGBDM;
using LoadResources;
using Objectif.API;
using Objectif.Object;
using RepGestionSQL;
using TemplateObjet;
using VegaControl;
using VReport.Graphs;
using VReport.Graphs.TypeDonnees;

namespace Objectif
{
    public partial class SaisieObjectifs : VForm
    {
        private void LoadObjectifs(DateTime date)
        {
            bool tous = this.vTagMagasin.SelectedReaders.Count == 0;

            this.avGlassPrincipal.StartGlass();

            dlgMessage.OnShow = p =>
                {
                    this._CurrentObjectifs.LectureSurUnAn(p, SGBDM.ListeConnexions, date, tous, this._NoEntite);
                    this._AN1Objectifs.LectureSurUnAn(p, SGBDM.ListeConnexions, date.AddYears(-1), tous, this._NoEntite);
                };
            dlgMessage.TraitmentName = "Chargement des objectifs";
            dlgMessage.OnCompleted = (s, e, exceptionHandled) =>
            {
                DateTime dateD = date.AddMonths(-11);
                DateTime dateDAnnee1 = date.AddMonths(-23);

                decimal totalObj = 0;
                decimal totalReal = 0;
                decimal totalObj_1Y = 0;
                decimal totalReal_1Y = 0;

                for (int i = 0; i < 12; i++)
                {
                    string dateS = string.Format("{0}-{1}", dateD.Year, dateD.Month);
                    string dateSAnnee1 = string.Format("{0}-{1}", dateDAnnee1.Year, dateDAnnee1.Month);
                    string dateMois = string.Format("{0:MMMM}", dateD);

                    totalObj += this._CurrentObjectifs.GetObjectifsAn(dateS);
                    totalReal += this._CurrentObjectifs.GetRealiserAn(dateS);
                    totalObj_1Y += this._AN1Objectifs.GetObjectifsAn(dateSAnnee1);
                    totalReal_1Y += this._AN1Objectifs.GetRealiserAn(dateSAnnee1);
                    this.Serie1.Add(dateMois, this._CurrentObjectifs.GetObjectifsAn(dateS));
                    this.Serie2.Add(dateMois, this._CurrentObjectifs.GetRealiserAn(dateS));
                    this.Serie3.Add(dateMois, this._AN1Objectifs.GetObjectifsAn(dateSAnnee1));
                    this.Serie4.Add(dateMois, this._AN1Objectifs.GetRealiserAn(dateSAnnee1));

                    decimal currentVar = this.Variation(this._CurrentObjectifs.GetObjectifsAn(dateS), this._CurrentObjectifs.GetRealiserAn(dateS), this.vCheckRelatif.Checked);
                    decimal currentVarAn1 = this.Variation(this._AN1Objectifs.GetObjectifsAn(dateSAnnee1), this._AN1Objectifs.GetRealiserAn(dateSAnnee1), this.vCheckRelatif.Checked);
                    this.Serie5.Add(dateMois, currentVar);
                    this.Serie11.Add(dateMois, currentVarAn1);
                    this.Serie12.Add(dateMois, currentVar == 0 ? 0 : ((currentVarAn1) / currentVar));

                    this.Serie6.Add(dateMois, totalObj);
                    this.Serie7.Add(dateMois, totalReal);
                    this.Serie8.Add(dateMois, totalObj_1Y);
                    this.Serie9.Add(dateMois, totalReal_1Y);

                    currentVar = this.Variation(totalObj, totalReal, this.vCheckRelatif.Checked);
                    currentVarAn1 = this.Variation(totalObj_1Y, totalReal_1Y, this.vCheckRelatif.Checked);
                    this.Serie10.Add(dateMois,
                        this.Variation(totalObj, totalReal, this.vCheckRelatif.Checked));
                    this.Serie13.Add(dateMois,
                        this.Variation(totalObj_1Y, totalReal_1Y, this.vCheckRelatif.Checked));

                    this.Serie14.Add(dateMois, currentVar == 0 ? 0 : ((currentVarAn1) / currentVar));


                    dateD = dateD.AddMonths(1);
                    dateDAnnee1 = dateDAnnee1.AddMonths(1);
                }

                this.statistiqueAnnee.BeginGraph();
                try
                {
                    this.statistiqueAnnee.Stat.Clear();

                    this.statistiqueAnnee.Stat.Add("Objectif", this.Serie1);
                    this.statistiqueAnnee.Stat.Add("Objectif", this.Serie2);
                    this.statistiqueAnnee.Stat.Add("Objectif", this.Serie3);
                    this.statistiqueAnnee.Stat.Add("Objectif", this.Serie4);

                    this.statistiqueAnnee.Stat.Add("Cumule", this.Serie6);
                    this.statistiqueAnnee.Stat.Add("Cumule", this.Serie7);
                    this.statistiqueAnnee.Stat.Add("Cumule", this.Serie8);
                    this.statistiqueAnnee.Stat.Add("Cumule", this.Serie9);

                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.Serie5);
                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.Serie10);
                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.Serie11);
                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.Serie12);
                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.Serie13);
                    this.statistiqueAnnee.Stat.Add("Variation\n(En pourcentage)", this.Serie14);
                }
                finally
                {
                    this.statistiqueAnnee.EndGraph();
                }
            };
            this.dlgMessage.Start();
        }
    }
}
