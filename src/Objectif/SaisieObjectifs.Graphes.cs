/*
 * Builds the monthly and yearly chart data of the objectives form and handles its option
 * checkboxes, buttons and day-percentage inputs. CalculGraph acts only while a chart tab is
 * selected. On the monthly tab it turns each dated row of listeObjectif1 into points of fourteen
 * series and hands them to statistiqueMois; on the yearly tab it calls LoadObjectifsAnnee. The
 * option handlers cancel the edit in progress or rename the browse, then either reload through
 * LoadObjectifs or save through Sauvegarde, which reloads after a successful save. The
 * day-distribution button runs one database action over the chosen stores and reloads the month
 * when it finishes.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using AvForm;
using InfosReaders;
using LienSGBDM;
using LienSGBDM.UIs;
using VegaControl;
using Listes;
using PlugIns;
using GraphStat;
using DesignProgress;
using LoadResources;
using IOLicence;
using RepGestionBase;

namespace Objectif
{
    public partial class SaisieObjectifs : VForm
    {
        //Calcul des graphes mensuel et annuel
        private void CalculGraph(DateTime DateRef, bool Tous, string NoRef)
        {
            //Graph des mois avec la date de référence
            if (vTabControlObjectif.SelectedTab == vTabGrapheMois || vTabControlObjectif.SelectedTab == vTabGrapheAnnee)
            {
                // All fourteen series are rebuilt on each call, so points from an earlier
                // computation never carry over. Amount series use the "#0.##" numeric format.
                // Variation series use the "p" percent format, under which a stored ratio of 0.25
                // shows as 25 %.
                SerieObjectif = new Serie(LoadPack.Translate("Objectif"), "#0.##", TypeGraphSerie.Line);
                SerieRealise = new Serie(LoadPack.Translate("Réalisé"), "#0.##", TypeGraphSerie.Char);
                SerieObjectifAnn_1 = new Serie(LoadPack.Translate("Objectif N-1"), "#0.##", TypeGraphSerie.Line);
                SerieRealiseAnn_1 = new Serie(LoadPack.Translate("Réalisé N-1"), "#0.##", TypeGraphSerie.Char);
                SerieVariation = new Serie(LoadPack.Translate("Variation"), "p", TypeGraphSerie.Char, 0);
                SerieVariationAnn_1 = new Serie(LoadPack.Translate("Variation N-1"), "p", TypeGraphSerie.Char, 0);
                SerieVariationAAnn_1 = new Serie(LoadPack.Translate("Variation A/AN-1"), "p", TypeGraphSerie.Char, 0);
                SerieObjectifCumul = new Serie(LoadPack.Translate("Objectif cumulé"), "#0.##", TypeGraphSerie.Line);
                SerieRealiseCumul = new Serie(LoadPack.Translate("Réalisé cumulé"), "#0.##", TypeGraphSerie.Char);
                SerieObjectifCumulAnn_1 = new Serie(LoadPack.Translate("Objectif cumulé N-1"), "#0.##", TypeGraphSerie.Line);
                SerieRealiseCumulAnn_1 = new Serie(LoadPack.Translate("Réalisé cumulé N-1"), "#0.##", TypeGraphSerie.Char);
                SerieVariationCumul = new Serie(LoadPack.Translate("Variation cumulé"), "p", TypeGraphSerie.Char, 0);
                SerieVariationCumulAnn_1 = new Serie(LoadPack.Translate("Variation cumulé N-1"), "p", TypeGraphSerie.Char, 0);
                SerieVariationCumulAAnn_1 = new Serie(LoadPack.Translate("Variation cumulé A/AN-1"), "p", TypeGraphSerie.Char, 0);


                //Calcul mensuel
                if (vTabControlObjectif.SelectedTab == vTabGrapheMois)
                {
                    // Walks the rows in Items order, so the point order follows the list's current
                    // row order.
                    for (int i = 0; i < listeObjectif1.Items.Count; i++)
                    {
                        // Only rows whose day cell holds a DateTime become points. The weekly
                        // subtotal rows built by SousTotalSemaine store an int week number there,
                        // so the as DateTime? cast yields null and they are left out of the chart.
                        if ((listeObjectif1.Items[i].data[bJour.Index].Donnees[0] as DateTime?).HasValue)
                        {
                            DateTime donneJour = (DateTime)listeObjectif1.Items[i].data[bJour.Index].Donnees[0];
                            string Label = "";
                            // The label is the day of the month, for example "15". When vCheckMJ
                            // is checked it is instead the _Transform rendering of the day cell's
                            // values.
                            if (!vCheckMJ.Checked)
                            {
                                Label = donneJour.Day.ToString();
                            }
                            else
                            {
                                Label = _Transform(Parametre.CurrentUser.Params, null, listeObjectif1.Items[i].data[bJour.Index].Donnees);
                            }

                            // Amount cells hold { value, currency symbol } arrays, hence
                            // Donnees[0]. The variation cells read below through donnee hold the
                            // single decimal written by _CalculSurLaLigne.
                            SerieObjectif.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bObjectif.Index].Donnees[0]));
                            SerieRealise.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bRealiser.Index].Donnees[0]));
                            SerieObjectifAnn_1.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bOjectifAnn_1.Index].Donnees[0]));
                            SerieRealiseAnn_1.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bRaliserAnn_1.Index].Donnees[0]));
                            SerieVariation.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bVariation.Index].donnee));
                            SerieVariationAnn_1.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bVariationAnn_1.Index].donnee));
                            SerieVariationAAnn_1.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bVariationAAnn_1.Index].donnee));

                            // The cumulative columns carry running totals filled row by row, so
                            // each point is the total up to and including that day.
                            SerieObjectifCumul.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bObjectifC.Index].Donnees[0]));
                            SerieRealiseCumul.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bRealiserC.Index].Donnees[0]));
                            SerieObjectifCumulAnn_1.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bOjectifAnn_1C.Index].Donnees[0]));
                            SerieRealiseCumulAnn_1.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bRaliserAnn_1C.Index].Donnees[0]));
                            SerieVariationCumul.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bVariationC.Index].donnee));
                            SerieVariationCumulAnn_1.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bVariationAnn_1C.Index].donnee));
                            SerieVariationCumulAAnn_1.Add(Label, Convert.ToDecimal(listeObjectif1.Items[i].data[bVariationAAnn_1C.Index].donnee));
                        }
                    }
                    //Affichage des graphes
                    statistiqueMois.BeginGraph();
                    // EndGraph sits in finally so the chart leaves its update mode even if
                    // clearing or adding a series throws.
                    try
                    {
                        statistiqueMois.Stat.Clear();
                        // The first argument names the group each series is added to. Four amount
                        // series go under "Objectif", four cumulative ones under "Cumule" and six
                        // percentage series under the variation title. In that last group the
                        // cumulative current-year variation is added second, not in creation
                        // order.
                        statistiqueMois.Stat.Add("Objectif", SerieObjectif);
                        statistiqueMois.Stat.Add("Objectif", SerieRealise);
                        statistiqueMois.Stat.Add("Objectif", SerieObjectifAnn_1);
                        statistiqueMois.Stat.Add("Objectif", SerieRealiseAnn_1);
                        statistiqueMois.Stat.Add("Cumule", SerieObjectifCumul);
                        statistiqueMois.Stat.Add("Cumule", SerieRealiseCumul);
                        statistiqueMois.Stat.Add("Cumule", SerieObjectifCumulAnn_1);
                        statistiqueMois.Stat.Add("Cumule", SerieRealiseCumulAnn_1);
                        statistiqueMois.Stat.Add("Variation\n(En pourcentage)", SerieVariation);
                        statistiqueMois.Stat.Add("Variation\n(En pourcentage)", SerieVariationCumul);
                        statistiqueMois.Stat.Add("Variation\n(En pourcentage)", SerieVariationAnn_1);
                        statistiqueMois.Stat.Add("Variation\n(En pourcentage)", SerieVariationAAnn_1);
                        statistiqueMois.Stat.Add("Variation\n(En pourcentage)", SerieVariationCumulAnn_1);
                        statistiqueMois.Stat.Add("Variation\n(En pourcentage)", SerieVariationCumulAAnn_1);
                    }
                    finally
                    {
                        statistiqueMois.EndGraph();
                    }
                }
                //Calcul annuel
                else if (vTabControlObjectif.SelectedTab == vTabGrapheAnnee)
                {
                    // The yearly tab does not read the list rows; its data comes from
                    // LoadObjectifsAnnee for the reference date.
                    LoadObjectifsAnnee(DateRef);
                }
            }
        }

        //Evenements
        //Affichage des objectifs
        private void vCheckTout_CheckedChanged(object sender, System.EventArgs e)
        {
            // Cancels any pending cell edit before the column and control states change and the
            // list is reloaded.
            listeObjectif1.AnnuleSaisie();
            // Checked means all stores at once: the objective column becomes read-only and both
            // the store and seller pickers are disabled.
            if (vCheckTout.Checked)
            {
                bObjectif.ColonneEdit = false;
                avMagasin.Enabled = false;
                avVendeur.Enabled = false;
                // Without the seller-modify right the whole tab control is disabled. With it,
                // every tab page is disabled and then vEnJour alone is enabled again.
                if (!SGBDM.Replicateur.CurrentRights[IOLicence.CSTRights.droit_Objectif_Modif_Vendeur])
                {
                    vTabControl1.Enabled = false;
                    bObjectif.ColonneEdit = false;
                }
                else
                {
                    foreach (TabPage page in vTabControl1.TabPages)
                    {
                        page.Enabled = false;
                    }
                    vEnJour.Enabled = true;
                }
            }
            else
            {
                // Unchecked restores per-entity editing. The objective column follows the
                // ModifierObjectifs right, and each picker is enabled only if it is visible, so
                // the hidden one of store or seller stays off.
                bObjectif.ColonneEdit = SGBDM.Replicateur.CurrentRights[IOLicence.CSTRights.ModifierObjectifs];
                avMagasin.Enabled = avMagasin.Visible;
                avVendeur.Enabled = avVendeur.Visible;
                vTabControl1.Enabled = true;
                // The seller-modify right is checked after re-enabling, so lacking it still
                // disables the tab control and the objective column.
                if (!SGBDM.Replicateur.CurrentRights[IOLicence.CSTRights.droit_Objectif_Modif_Vendeur])
                {
                    vTabControl1.Enabled = false;
                    bObjectif.ColonneEdit = false;
                }
                foreach (TabPage page in vTabControl1.TabPages)
                {
                    page.Enabled = true;
                }
            }
            // Reloads the month of the selected date, so each row switches between one entity's
            // values and the sum over all groups.
            LoadObjectifs(avDate.Date);
        }

        //Affichage des objectifs par semaine ou par jour
        private void vTSemaine_CheckedChanged(object sender, System.EventArgs e)
        {
            // The week option takes effect through Sauvegarde. It saves pending objectives and, on
            // success, calls LoadObjectifs, where vTSemaine widens the range to whole weeks.
            UpdateBrowseName();
            Sauvegarde(false);
        }

        
        //Affichage des graphes
        private void SaisieObjectifs_Load(object sender, System.EventArgs e)
        {
            // Choix is virtual and returns "" in the base form, so the entity chosen at load
            // depends on the derived form.
            ChangeEntite(Choix());
        }

        private void listeObjectif1_CanEditLine(object sender, Listes.EventArgsEdit e)
        {
            // Only rows tagged with their DateTime by the NewItem handler are editable. Weekly
            // subtotal rows carry an empty-string tag and are refused.
            if (!(listeObjectif1.Items[e.Ligne].Tag is DateTime))
                e.Valide = false;
        }

        //Remplir les objectifs par combinaison de touche
        private void vAppJour_Click(object sender, System.EventArgs e)
        {
            listeObjectif1.AnnuleSaisie();
            // Montant stays null unless vEnFJMontant is checked; in that case vMontantEnJour's
            // value is passed to CalculJour.
            decimal? Montant = null;
            if (vEnFJMontant.Checked)
                Montant = vMontantEnJour.Value;

            // Seven percentages in Sunday-to-Saturday order, the same order as the DayOfWeek
            // values 0 to 6.
            decimal[] pourcentage = { vDimanche.Value, vLundi.Value, vMardi.Value, vMercredi.Value, vJeudi.Value, vVendredi.Value, vSamedi.Value };
            var no_magasins = new List<long>();

            // The mode is read before the action starts. In single-store mode the list holds just
            // the store chosen in avMagasin.
            bool tous = vCheckTout.Checked;
            if (!tous)
                no_magasins.Add(Convert.ToInt64(avMagasin.Choix));

            SGBDM.Action(FindForm(), (ctx =>
            {
                // In all-stores mode the list is replaced, inside the action, by every store with
                // quarantaine = 0.
                if (tous)
                    no_magasins = ctx.SqlQueryListInt64("SELECT no_magasin FROM magasin WHERE quarantaine = 0");
                // CalculJour runs for each store over the dates currently listed. The second
                // callback then reloads the month shown by avDate.
                foreach (long no_magasin in no_magasins)
                    _CurrentObjectifs.CalculJour(ctx, no_magasin, listeObjectif1.Liste, pourcentage, Montant);
            }), t => LoadObjectifs(avDate.Date));
        }

        private void vEnFJMontant_CheckedChanged(object sender, System.EventArgs e)
        {
            // The amount field is editable only while its option is selected.
            vMontantEnJour.Enabled = vEnFJMontant.Checked;
        }

        private void vJour_DataChanged(object sender, System.EventArgs e)
        {
            // Shows the plain sum of the seven percentages without checking it against 100; for
            // example seven days at 14 give "Total des % : 98".
            vTotalp100.Text = $"Total des % : {vLundi.Value + vMardi.Value + vMercredi.Value + vJeudi.Value + vVendredi.Value + vSamedi.Value + vDimanche.Value}";
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not during
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
