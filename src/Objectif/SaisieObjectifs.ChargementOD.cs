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
        private Serie Serie1, Serie2, Serie3, Serie4, Serie5, Serie6, Serie7, Serie8, Serie9, Serie10, Serie11, Serie12, Serie13, Serie14;

        private void LoadObjectifsAnnee(DateTime date)
        {
            bool tous = this.vCheckTout.Checked;

            Traitment dlgMessage = new Traitment();

            dlgMessage.TraitmentProc += (p, stats) =>
                {
                    this._CurrentObjectifs.LectureSurUnAn(p, SGBDM.ListeConnexions, date, tous, this._NoEntite);
                    this._AN1Objectifs.LectureSurUnAn(p, SGBDM.ListeConnexions, date.AddYears(-1), tous, this._NoEntite);
                };
            dlgMessage.Titre = "Chargement des objectifs";
            dlgMessage.TraitmentComplete += (Traitment s, Exception e, ref bool exceptionHandled) =>
            {
                if (e != null || IsDisposed) return;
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
                    this.Serie12.Add(dateMois, currentVarAn1 == 0 ? 0 : (currentVar / currentVarAn1));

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

                    this.Serie14.Add(dateMois, currentVarAn1 == 0 ? 0 : (currentVar / currentVarAn1));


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
            dlgMessage.BeginExecute(this);
        }
    }
}
