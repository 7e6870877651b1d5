/*
 * Drives an objectives entry form: a list shows per-day objectives and achieved values for the
 * current entity and for the previous year, with cumulative columns, week subtotal lines and a
 * totals row. Cell edits and bulk buttons write into _CurrentObjectifs, then the list or the
 * affected rows are recalculated and redrawn. Work that reads or writes other entities runs in a
 * Traitment background job that loads a ManageObjectifs, saves it and sends any resulting
 * instructions to the replicator. The column-group checkboxes and the sort choice are derived from
 * the list's column state in _CalculCheck, and _Action keeps the checkbox handlers from pushing
 * that state back onto the columns. Display preferences are read and written through ConfortParams
 * under NomDeSauveGarde.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Listes;
using TemplateObjet.ParamsControl;
using DesignProgress;
using Parametre;
using AvTextBox;
using RepCommon;
using LienSGBDM;
using RepGestionSQL;
using AvControl;
using System.ComponentModel.Design;
using Objectif.Object;
using InfosReaders;
using GraphStat;
using LoadResources;
using TemplateObjet;
using RepGestionBase;
using RepGestionBase.Replication;
using TemplateObjet.API;

namespace Objectif
{
    public partial class SaisieObjectifs : AvForm.VForm
    {
        /// <summary>
        /// Runs after the list is built and fills the totals row. Each amount cell gets an [amount,
        /// currency symbol] pair, and the C columns get the same grand totals as the plain ones.
        /// The totals row is then recalculated and the graph refreshed.
        /// </summary>
        private void listeObjectif1_ApresConstructionListe(object sender, EventBrowseArgs e)
        {
            listeObjectif1.InitTotal();
            // With no entity or with either objective set not loaded, the totals row is left as
            // InitTotal made it and the graph is not recomputed.
            if (_NoEntite == null || _NoEntite == "" || _CurrentObjectifs == null || _AN1Objectifs == null)
                return;
            listeObjectif1.donneeTotal.data[bObjectif.Index].donnee = new object[] { _CurrentObjectifs.TotalObjectifsToDo, _SymboleMonetaire };
            listeObjectif1.donneeTotal.data[bRealiser.Index].donnee = new object[] { _CurrentObjectifs.TotalObjectifsDone, _SymboleMonetaire };
            listeObjectif1.donneeTotal.data[bOjectifAnn_1.Index].donnee = new object[] { _AN1Objectifs.TotalObjectifsToDo, _SymboleMonetaire };
            listeObjectif1.donneeTotal.data[bRaliserAnn_1.Index].donnee = new object[] { _AN1Objectifs.TotalObjectifsDone, _SymboleMonetaire };
            // The day and variation cells of the totals row get appearance 3 instead of an amount.
            listeObjectif1.donneeTotal.data[bJour.Index].Apparence = 3;
            listeObjectif1.donneeTotal.data[bJour2.Index].Apparence = 3;
            listeObjectif1.donneeTotal.data[bVariation.Index].Apparence = 3;
            listeObjectif1.donneeTotal.data[bVariationAnn_1.Index].Apparence = 3;
            listeObjectif1.donneeTotal.data[bObjectifC.Index].donnee = new object[] { _CurrentObjectifs.TotalObjectifsToDo, _SymboleMonetaire };
            listeObjectif1.donneeTotal.data[bRealiserC.Index].donnee = new object[] { _CurrentObjectifs.TotalObjectifsDone, _SymboleMonetaire };
            listeObjectif1.donneeTotal.data[bOjectifAnn_1C.Index].donnee = new object[] { _AN1Objectifs.TotalObjectifsToDo, _SymboleMonetaire };
            listeObjectif1.donneeTotal.data[bRaliserAnn_1C.Index].donnee = new object[] { _AN1Objectifs.TotalObjectifsDone, _SymboleMonetaire };
            listeObjectif1.donneeTotal.data[bJourC.Index].Apparence = 3;
            listeObjectif1.donneeTotal.data[bJour2C.Index].Apparence = 3;
            listeObjectif1.donneeTotal.data[bVariationC.Index].Apparence = 3;
            listeObjectif1.donneeTotal.data[bVariationAnn_1C.Index].Apparence = 3;
            // Runs after every amount above is set, so the row calculation sees the new totals.
            _CalculSurLaLigne(listeObjectif1.donneeTotal);
            CalculGraph(avDate.Date, vCheckTout.Checked, Choix());
        }

        /// <summary>
        /// Runs before list generation. It clears the four cumulative accumulators so each
        /// regeneration starts from zero.
        /// </summary>
        private void listeObjectif1_EventAvantGesliste(object sender, EventArgs e)
        {
            _TotalCumulObjToDoA = 0;
            _TotalCumulObjToDoA1 = 0;
            _TotalCumulObjDoneA = 0;
            _TotalCumulObjDoneA1 = 0;
            // When avMagasin is checked, in-list entry and the entry helper panel are both
            // disabled. Otherwise both are re-enabled.
            if (avMagasin.Checked)
            {
                listeObjectif1.SaisieBox = false;
                vAideSaisie.vPanelContainer.Enabled = false;
            }
            else
            {
                listeObjectif1.SaisieBox = true;
                vAideSaisie.vPanelContainer.Enabled = true;
            }
        }

        /// <summary>
        /// Text for the reference cell. A DateTime becomes the weekday name from PJourSemaine
        /// followed by the day of the month, so a date on the 14th reads "&lt;name&gt; 14". Any
        /// other value is cast to int and shown as "Sem n". Reader[0] must be a DateTime or a boxed
        /// int, because any other type makes the cast throw.
        /// </summary>
        private string _Transform(IParamsValues UserParams, IDonneeTransform IDonneeTransform, object[] Reader)
        {
            if (Reader[0] is DateTime)
            {
                string NomJour = RepCommon.ProcedureFormatage.PJourSemaine(UserParams, IDonneeTransform, Reader);
                return string.Format("{0} {1}", NomJour, ((DateTime)Reader[0]).Day);
            }
            return LoadPack.StringFormat( "Sem {0}", (int)Reader[0]);
        }

        public override void UpdateIU(TemplateObjet.UserConfort UserConfort)
        {
            // Does nothing in design mode, where the current user's theme is not consulted.
            if (Parametre.Params.DesignMode) return;
            base.UpdateIU(UserConfort);
            bSamedi.SelectForeColor = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurImportant2;
            bSamedi.ForeColor = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurImportant2;
            bSamedi.CadreColor = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurGrille;
            bSeparateur.CadreColor = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurGrille;
            bStyle1.CadreColor = Parametre.CurrentUser.Params.LocalComportement.Theme.ParamsCouleurGrille;
            // Regenerates synchronously so the list is redrawn with the new theme colours.
            listeObjectif1.GeneListeNonThread();
        }

        private void vOk_Click(object sender, EventArgs e)
        {
            Sauvegarde(false);
        }

        protected override bool ContainHasBeenModified()
        {
            // Calls AnnuleSaisie on an open entry box before the modified flag of
            // _CurrentObjectifs is read.
            if (listeObjectif1.SaisieBox) listeObjectif1.AnnuleSaisie();
            return _CurrentObjectifs.HasBeenModified;
        }

        /// <summary>
        /// The copy-source chooser and its date are only usable while vRSelection is checked.
        /// vApRepoter_Click reads them in that mode.
        /// </summary>
        private void vRSelection_CheckedChanged(object sender, EventArgs e)
        {
            if (this.vRSelection.Checked)
            {
                this.avRechFileObjCopie.Enabled = true;
                this.avDateObjCopieMag.Enabled = true;
            }
            else
            {
                this.avRechFileObjCopie.Enabled = false;
                this.avDateObjCopieMag.Enabled = false;
            }
        }

        /// <summary>
        /// Validates an edited objective cell and stores the new value for that line's day. It then
        /// refreshes the totals and rebuilds the running sums over all lines.
        /// </summary>
        private void listeObjectif1_ValideChampSaisie(object sender, EventArgsEdit e)
        {
            // The edited line's reference value must be a DateTime, or the cast throws. The
            // entered amount is the first element of the object[] held by ControlSaisies[1].
            DateTime Jour = (DateTime)listeObjectif1.GetChampDeReference(e.Ligne);
            _CurrentObjectifs.ModifierObjectif(_NoEntite, Jour, Convert.ToDecimal(((object[])listeObjectif1.ControlSaisies[1].Donnee)[0]));
            ((object[])listeObjectif1.donneeTotal.data[bObjectif.Index].Donnees)[0] = _CurrentObjectifs[_NoEntite].TotalObjectifsToDo;
            ((object[])listeObjectif1.donneeTotal.data[bObjectifC.Index].Donnees)[0] = _CurrentObjectifs[_NoEntite].TotalObjectifsToDo;
            // Writes the entered value into the edited line, which shares the same object[]
            // reference.
            listeObjectif1.Items[e.Ligne].data[bObjectif.Index].donnee = listeObjectif1.ControlSaisies[1].Donnee;
            _TotalCumulObjToDoA = 0;
            _TotalCumulSemObjToDoA = 0;
            // Lines whose bJourC cell holds no DateTime are week subtotal lines. Such a line
            // receives the week sum gathered since the previous subtotal line, and the week sum
            // then restarts. Day lines add their objective to both sums and write the overall
            // running sum into bObjectifC. Example: days of 10 and 20 followed by a subtotal line
            // give C cells of 10 and 30, and the subtotal line shows 30; the next week starts at 0
            // while the C column continues from 30.
            for (int i = 0; i < listeObjectif1.Items.Count; i++)
            {
                if ((((object[])listeObjectif1.Items[i].data[bJourC.Index].Donnees)[0] as DateTime?) == null)
                {
                    ((object[])listeObjectif1.Items[i].data[bObjectif.Index].Donnees)[0] = _TotalCumulSemObjToDoA;
                    _TotalCumulSemObjToDoA = 0;
                    continue;
                }
                DateTime d = (DateTime)((object[])listeObjectif1.Items[i].data[bJourC.Index].Donnees)[0];
                _TotalCumulObjToDoA += _CurrentObjectifs[_NoEntite, d].ObjectifToDo;
                _TotalCumulSemObjToDoA += _CurrentObjectifs[_NoEntite, d].ObjectifToDo;
                ((object[])listeObjectif1.Items[i].data[bObjectifC.Index].Donnees)[0] = _TotalCumulObjToDoA;
            }
            // Only the edited line and the totals row are recalculated here, after the cumulative
            // cells are updated. Invalidate then repaints the list.
            _CalculSurLaLigne(listeObjectif1.Items[e.Ligne]);
            _CalculSurLaLigne(listeObjectif1.donneeTotal);
            listeObjectif1.Invalidate();
        }

        /// <summary>
        /// Switches the current entity and takes the currency symbol and opening days from
        /// GetCurrentMagasin. With no result, the symbol is empty and all seven days count as open.
        /// </summary>
        private void ChangeEntite(string NoEntite)
        {
            _NoEntite = NoEntite;
            InfosMagasin Mag = GetCurrentMagasin();

            if (Mag != null)
            {
                _SymboleMonetaire = Mag.Monnaie.Symbole;
                _JoursOuverture = Mag.JourOuvertures;
            }
            else
            {
                _SymboleMonetaire = "";
                _JoursOuverture = FormatDate.JourBase.Lundi | FormatDate.JourBase.Mardi | FormatDate.JourBase.Mercredi | FormatDate.JourBase.Jeudi | FormatDate.JourBase.Vendredi | FormatDate.JourBase.Samedi | FormatDate.JourBase.Dimanche;
            }
            UpdateBrowseName();
        }

        /// <summary>
        /// Empty hook here. Derived forms can override it to react to an entity change.
        /// </summary>
        protected virtual void UpdateBrowseName()
        {
        }
        /// <summary>
        /// Sets vSaisieJObjectif's value on every listed date whose weekday appears in
        /// avSelectDays1.DaysList. The test searches for ",n", where n is the DayOfWeek number with
        /// Sunday as 0. For example, ",1,3" selects Mondays and Wednesdays. The list is then
        /// regenerated to show the changes.
        /// </summary>
        private void vApSJour_Click(object sender, EventArgs e)
        {
            listeObjectif1.AnnuleSaisie();
            decimal Value = vSaisieJObjectif.Value;
            foreach (DateTime d in listeObjectif1.Liste)
            {
                if (avSelectDays1.DaysList.IndexOf(string.Format(",{0}", (int)d.DayOfWeek)) >= 0)
                {
                    _CurrentObjectifs.ModifierObjectif(_NoEntite, d, Value);
                }
            }
            listeObjectif1.GeneListeNonThread();
        }
        /// <summary>
        /// Copies the current entity's objectives onto every entity returned by avMultiMag1, for
        /// the month containing avDate, from its first day to its last.
        /// </summary>
        private void vDupliquation_Click(object sender, EventArgs e)
        {
            listeObjectif1.AnnuleSaisie();
            List<string> listEntites = avMultiMag1.GetListMags();
            // Removes the current entity so it is not copied onto itself. Remove does nothing if
            // the entity is absent.
            listEntites.Remove(_NoEntite);
            DateTime dateDebut = avDate.Date.PremierJourDuMois();
            DateTime dateFin = avDate.Date.DernierJourDuMois();

            Traitment t = new Traitment(LoadResources.LoadPack.Translate("Copier la sélection sur les autres objectifs..."));
            t.TraitmentProc += delegate(Traitment Source, ProgressStats Stats)
            {
                // Each target loads its own month, takes the copy, and is saved. Instructions go
                // to the replicator only when the save produced some. A non-OK answer throws
                // RepException, which ends the loop, and targets handled before it have already
                // gone through Sauvegarde.
                foreach (string magasin in listEntites)
                {
                    ManageObjectifs m = new ManageObjectifs(_CurrentObjectifs.TypeObjectif);
                    m.LoadObjectifs(Source, SGBDM.ListeConnexions, dateDebut, dateFin, false, new string[] { magasin });
                    m[magasin].CopyFrom(_CurrentObjectifs[_NoEntite]);
                    Instructions i = m.Sauvegarde(Source, SGBDM.ListeConnexions);
                    if (i.Count > 0)
                    {
                        RepClient.RepMessage a = SGBDM.SendToReplicateur(Source, i);
                        if (a.AnswerCode != Constantes.AnswerCode.CodeOk) throw new RepException(a);
                    }
                }
            };
            t.BeginExecute(this);
        }

        /// <summary>
        /// Same copy as vDupliquation_Click, but the targets come from
        /// avMultiVd1.GetListVendeurs(). The loop variable named magasin holds those entries.
        /// </summary>
        private void vButtonDVendeur_Click(object sender, EventArgs e)
        {
            listeObjectif1.AnnuleSaisie();
            List<string> listEntites = avMultiVd1.GetListVendeurs();
            listEntites.Remove(_NoEntite);

            DateTime dateDebut = avDate.Date.PremierJourDuMois();
            DateTime dateFin = avDate.Date.DernierJourDuMois();

            Traitment t = new Traitment(LoadResources.LoadPack.Translate("Copier la sélection sur les autres objectifs..."));
            t.TraitmentProc += delegate(Traitment Source, ProgressStats Stats)
            {
                foreach (string magasin in listEntites)
                {
                    ManageObjectifs m = new ManageObjectifs(_CurrentObjectifs.TypeObjectif);
                    m.LoadObjectifs(Source, SGBDM.ListeConnexions, dateDebut, dateFin, false, new string[] { magasin });
                    m[magasin].CopyFrom(_CurrentObjectifs[_NoEntite]);
                    Instructions i = m.Sauvegarde(Source, SGBDM.ListeConnexions);
                    if (i.Count > 0)
                    {
                        RepClient.RepMessage a = SGBDM.SendToReplicateur(Source, i);
                        if (a.AnswerCode != Constantes.AnswerCode.CodeOk) throw new RepException(a);
                    }
                }
            };
            t.BeginExecute(this);
        }

        /// <summary>
        /// Rewrites the listed days from another source, scaled by vNmoins1 read as a percentage.
        /// For example, 110 gives a Taux of 1.1.
        /// </summary>
        private void vApRepoter_Click(object sender, EventArgs e)
        {
            listeObjectif1.AnnuleSaisie();
            decimal Taux = vNmoins1.Value / 100;
            if (vRAnnee_1.Checked)
            {
                foreach (DateTime d in listeObjectif1.Liste)
                {
                    DateTime dAn_1 = d;
                    if (vCheckMJ.Checked)
                    {
                        // With vCheckMJ checked, the counterpart comes from
                        // FormatDate.MemeJourAnn_1. Otherwise it is the same calendar date one
                        // year back.
                        dAn_1 = FormatDate.MemeJourAnn_1(d);
                    }
                    else
                    {
                      // AddYears(-1) maps 29 February to 28 February.
                      dAn_1 = d.AddYears(-1); 
                    }
                    if (vRObjectif.Checked)
                    {
                        _CurrentObjectifs.ModifierObjectif(_NoEntite,d, _AN1Objectifs[_NoEntite][dAn_1].ObjectifToDo*Taux);
                    }
                    else
                    {
                        _CurrentObjectifs.ModifierObjectif(_NoEntite, d, _AN1Objectifs[_NoEntite][dAn_1].ObjectifDone * Taux);
                    }
                }
                listeObjectif1.GeneListeNonThread();
            }
            else if (vRSelection.Checked)
            {
                // Stops here when CheckMustExist(true) on the source chooser fails.
                if (!avRechFileObjCopie.CheckMustExist(true)) return;
                // These control values are copied into locals before the job starts. The delegate
                // uses the locals, not the controls.
                string copyNoEntite = avRechFileObjCopie.Choix;
                DateTime copyDate = avDateObjCopieMag.Date.PremierJourDuMois();
                bool copyObjectif = vRObjectif.Checked;

                Traitment t = new Traitment();
                t.TraitmentProc += delegate(Traitment Source, ProgressStats Stats)
                {
                    // Returns when there are no listed dates. The completion handler still
                    // regenerates the list in that case.
                    if (listeObjectif1.Liste.Count == 0) return;
                    // On cherche le jour sur le quel on demarre le calcul de posistion dans la semaine.
                    while (copyDate.DayOfWeek != listeObjectif1.Liste[0].DayOfWeek) copyDate = copyDate.AddDays(1);

                    // At this point copyDate has been moved forward from the first of the source
                    // month to the first day with the same weekday as the first listed date, at
                    // most 6 days later. Source objectives are loaded from copyDate through
                    // copyDate plus 38 days.
                    ManageObjectifs mm = new ManageObjectifs(_CurrentObjectifs.TypeObjectif);
                    mm.LoadObjectifs(Source, SGBDM.ListeConnexions, copyDate, copyDate.AddDays(38), false, new string[] { copyNoEntite });
                    // The current entity's objectives are emptied before they are refilled from
                    // the source.
                    _CurrentObjectifs.Empty(_NoEntite);
                    DateTime dl = listeObjectif1.Liste[0];
                    foreach (DateTime d in listeObjectif1.Liste)
                    {
                        // The source date advances by the same gap as consecutive listed dates, so
                        // weekday alignment is kept. For example, listed days 1, 2 and 5 move the
                        // source by 0, 1 and 3 days.
                        copyDate = copyDate.AddDays((d - dl).TotalDays);
                        if (copyObjectif)
                        {
                            _CurrentObjectifs.ModifierObjectif(_NoEntite, d, mm[copyNoEntite, copyDate].ObjectifToDo * Taux);
                        }
                        else
                        {
                            _CurrentObjectifs.ModifierObjectif(_NoEntite, d, mm[copyNoEntite, copyDate].ObjectifDone * Taux);
                        }
                        dl = d;
                    }
                };
                // Regenerates the list once the job completes. e2 and ExceptionHandled are left
                // untouched.
                t.TraitmentComplete += new Traitment.TraitmentCompleteEventHandler(delegate(Traitment sender2, Exception e2, ref bool ExceptionHandled)
                {
                        listeObjectif1.GeneListeNonThread();
                });
                t.BeginExecute(this);

            }
        }

        /// <summary>
        /// Splits the current entity's objective across the entities selected in avMultiVendeurs1,
        /// over avDate's month. noMagasin is "" when GetCurrentMagasin returns null.
        /// </summary>
        private void vButtonVentilObj_Click(object sender, EventArgs e)
        {
            listeObjectif1.AnnuleSaisie();
            List<string> listEntites = avMultiVendeurs1.GetListVendeurs();
            DateTime dateDebut = avDate.Date.PremierJourDuMois(); 
            DateTime dateFin = avDate.Date.DernierJourDuMois();
            decimal perc = vVentilObjPerc.Value;
            InfosMagasin mag = GetCurrentMagasin();
            string noMagasin = mag == null ? "" : mag.NoMagasin;

            Traitment t = new Traitment(LoadResources.LoadPack.Translate("Ventiler les objectifs magasins sur les vendeurs séléctionnés..."));
            t.TraitmentProc += delegate(Traitment Source, ProgressStats Stats)
            {
                ManageObjectifs mm = new ManageObjectifs(_CurrentObjectifs.TypeObjectif);
                mm.LoadObjectifs(Source, SGBDM.ListeConnexions, dateDebut, dateFin, false, listEntites.ToArray());
                // The objectives of noMagasin are loaded as TypesObjectif.Magasin, separately from
                // the selected entities' objectives held in mm.
                ManageObjectifs objMagasin = new ManageObjectifs(ManageObjectifs.TypesObjectif.Magasin);
                objMagasin.LoadObjectifs(Source, SGBDM.ListeConnexions, dateDebut, dateFin, false, noMagasin);
                int nbVd = listEntites.Count;
                // With nothing selected, the job stops after both loads, without writing or
                // saving.
                if (nbVd == 0) return;
                foreach (DateTime d in listeObjectif1.Liste)
                {
                    Stats.Doing = d.ToString();
                    decimal value = objMagasin[noMagasin, d].ObjectifToDo / nbVd * perc / 100;
                    foreach (string vendeur in listEntites)
                    {
                        mm.ModifierObjectif(vendeur, d, value);
                    }
                }
                // Saves every modified objective at once and replicates only when instructions
                // exist. A non-OK answer throws RepException.
                Instructions i = mm.Sauvegarde(Source, SGBDM.ListeConnexions);
                if (i.Count > 0)
                {
                    RepClient.RepMessage a = SGBDM.SendToReplicateur(Source, i);
                    if (a.AnswerCode != Constantes.AnswerCode.CodeOk) throw new RepException(a);
                }
            };
            t.TraitmentComplete += new Traitment.TraitmentCompleteEventHandler(delegate(Traitment sender2, Exception e2, ref bool ExceptionHandled)
            {
                // Reloads the form's objectives for avDate once the job completes, so the list
                // reflects what was saved.
                LoadObjectifs(avDate.Date);
            });
            t.BeginExecute(this);
        }

        private void vCheckMJ_CheckedChanged(object sender, EventArgs e)
        {
            // Regenerates only while _Action is true, not while _CalculCheck is adjusting
            // controls. vTSemaine is usable only while vCheckMJ is checked.
            if (_Action) listeObjectif1.GeneListeNonThread();
            vTSemaine.Enabled = vCheckMJ.Checked;
        }

        private void vCheckRelatif_CheckedChanged(object sender, EventArgs e)
        {
            if (_Action) listeObjectif1.GeneListeNonThread();
        }

        private void vCheckO_CheckedChanged(object sender, EventArgs e)
        {
            // While _Action is false, _CalculCheck is setting this box from the columns, so the
            // change must not be written back to them.
            if (!_Action) return;
            if (vCheckO.Checked)
            {
                bJour.Montrer();
                bObjectif.Montrer();
                bRealiser.Montrer();
                bVariation.Montrer();
            }
            else
            {
                bJour.Cacher();
                bObjectif.Cacher();
                bRealiser.Cacher();
                bVariation.Cacher();
            }

            // The cross-year variation column is shown only while both the current group and the
            // previous-year group are checked.
            if (vCheckO.Checked && vCheckOn.Checked)
            {
                bVariationAAnn_1.Montrer();
            }
            else
            {
                bVariationAAnn_1.Cacher();
            }
            listeObjectif1.Invalidate();
        }

        private void vCheckOn_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as vCheckO_CheckedChanged, for the previous-year columns.
            if (!_Action) return;
            if (vCheckOn.Checked)
            {
                bJour2.Montrer();
                bOjectifAnn_1.Montrer();
                bRaliserAnn_1.Montrer();
                bVariationAnn_1.Montrer();
            }
            else
            {
                bJour2.Cacher();
                bOjectifAnn_1.Cacher();
                bRaliserAnn_1.Cacher();
                bVariationAnn_1.Cacher();
            }

            if (vCheckO.Checked && vCheckOn.Checked)
            {
                bVariationAAnn_1.Montrer();
            }
            else
            {
                bVariationAAnn_1.Cacher();
            }
            listeObjectif1.Invalidate();
        }

        private void vCheckC_CheckedChanged(object sender, EventArgs e)
        {
            // Cumulative counterpart of vCheckO_CheckedChanged, acting on the C columns.
            if (!_Action) return;
            if (vCheckC.Checked)
            {
                bJourC.Montrer();
                bObjectifC.Montrer();
                bRealiserC.Montrer();
                bVariationC.Montrer();
            }
            else
            {
                bJourC.Cacher();
                bObjectifC.Cacher();
                bRealiserC.Cacher();
                bVariationC.Cacher();
            }

            if (vCheckC.Checked && vCheckCn.Checked)
            {
                bVariationAAnn_1C.Montrer();
            }
            else
            {
                bVariationAAnn_1C.Cacher();
            }
            listeObjectif1.Invalidate();
        }

        private void vCheckCn_CheckedChanged(object sender, EventArgs e)
        {
            // Cumulative counterpart of vCheckOn_CheckedChanged. bVariationAAnn_1C depends on both
            // vCheckC and vCheckCn.
            if (!_Action) return;
            if (vCheckCn.Checked)
            {
                bJour2C.Montrer();
                bOjectifAnn_1C.Montrer();
                bRaliserAnn_1C.Montrer();
                bVariationAnn_1C.Montrer();
            }
            else
            {
                bJour2C.Cacher();
                bOjectifAnn_1C.Cacher();
                bRaliserAnn_1C.Cacher();
                bVariationAnn_1C.Cacher();
            }

            if (vCheckC.Checked && vCheckCn.Checked)
            {
                bVariationAAnn_1C.Montrer();
            }
            else
            {
                bVariationAAnn_1C.Cacher();
            }
            listeObjectif1.Invalidate();
        }

        /// <summary>
        /// Restores the saved preferences, or the defaults given here, when the form's settings are
        /// read. The (bool) casts require the stored values to be booleans.
        /// </summary>
        private void SaisieObjectifs_ApresLectureXml(object sender, EventArgs e)
        {
            vCheckMJ.Checked = (bool)Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "CheckMJ", true);
            vCheckRelatif.Checked = (bool)Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "CheckRelatif", false);
            vTSemaine.Checked = (bool)Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "CheckSem" , false);
            // Syncs the checkboxes and sort choice with the restored columns before anything is
            // loaded. The entity changes only when Choix() is neither "" nor "0".
            _CalculCheck();
            if (Choix() != "" && Choix() != "0") ChangeEntite(Choix());
            LoadObjectifs(avDate.Date);

            // The default daily weights are 10, 10, 20, 10, 10, 40 and 0, which total 100. The key
            // "mecredi" must match the key written in SaisieObjectifs_AvantSauvegardXml.
            vLundi.Value = Convert.ToDecimal( Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "lundi", 10));
            vMardi.Value = Convert.ToDecimal(Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "mardi", 10));
            vMercredi.Value = Convert.ToDecimal(Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "mecredi", 20));
            vJeudi.Value = Convert.ToDecimal(Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "jeudi", 10));
            vVendredi.Value = Convert.ToDecimal(Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "vendredi", 10));
            vSamedi.Value = Convert.ToDecimal(Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "samedi", 40));
            vDimanche.Value = Convert.ToDecimal(Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "dimanche", 0));
            vEnFJMontant.Checked = (bool)Parametre.CurrentUser.ConfortParams.GetParam( NomDeSauveGarde, "EnFJMontant", false);
        }

        /// <summary>
        /// Maps how many of a group's four columns are visible to a checkbox state: 0 gives
        /// unchecked, 4 gives checked, and 1 to 3 give indeterminate.
        /// </summary>
        private void _CheckBoxState(CheckBox CB, int cpt)
        {
            switch (cpt)
            {
                case 0: CB.CheckState = CheckState.Unchecked;
                    break;
                case 4: CB.CheckState = CheckState.Checked;
                    break;
                default: CB.CheckState = CheckState.Indeterminate;
                    break;
            }
        }

        /// <summary>
        /// Derives the four group checkboxes from column visibility and the sort choice from column
        /// order. _Action is false throughout, so the CheckedChanged handlers return early while
        /// these states are set.
        /// </summary>
        private void _CalculCheck()
        {
            _Action = false;
            int cpt = 0;
            if (!bJour.IsCacher()) cpt++;
            if (!bObjectif.IsCacher()) cpt++;
            if (!bRealiser.IsCacher()) cpt++;
            if (!bVariation.IsCacher()) cpt++;
            _CheckBoxState(vCheckO, cpt);
            cpt = 0;
            if (!bJour2.IsCacher()) cpt++;
            if (!bOjectifAnn_1.IsCacher()) cpt++;
            if (!bRaliserAnn_1.IsCacher()) cpt++;
            if (!bVariationAnn_1.IsCacher()) cpt++;
            _CheckBoxState(vCheckOn, cpt);
            cpt = 0;
            if (!bJourC.IsCacher()) cpt++;
            if (!bObjectifC.IsCacher()) cpt++;
            if (!bRealiserC.IsCacher()) cpt++;
            if (!bVariationC.IsCacher()) cpt++;
            _CheckBoxState(vCheckC, cpt);
            cpt = 0;
            if (!bJour2C.IsCacher()) cpt++;
            if (!bOjectifAnn_1C.IsCacher()) cpt++;
            if (!bRaliserAnn_1C.IsCacher()) cpt++;
            if (!bVariationAnn_1C.IsCacher()) cpt++;
            _CheckBoxState(vCheckCn, cpt);

            bool ok = true;
            // Each TrieRapide value indexes a stored layout in _Buffer. The first layout whose
            // columns all match the list's current columns position by position is selected. Each
            // _Buffer entry needs at least Columns.Count elements.
            foreach (TrieRapide i in Enum.GetValues(typeof(TrieRapide)))
            {
                ok = true;
                for (int j = 0; j < listeObjectif1.Columns.Count; j++)
                {
                    if (listeObjectif1.Columns[j] != _Buffer[(int)i][j])
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok) { vTrie.SelectedItem = i; break; }
            }
            // ok is false here only when the last layout tried failed to match, so no sort choice
            // applies.
            if (!ok) vTrie.SelectedItem = null;

            _Action = true;
        }

        /// <summary>
        /// Writes the same keys SaisieObjectifs_ApresLectureXml reads, so the two lists must stay
        /// in step.
        /// </summary>
        private void SaisieObjectifs_AvantSauvegardXml(object sender, EventArgs e)
        {
            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "CheckMJ", vCheckMJ.Checked);
            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "CheckRelatif", vCheckRelatif.Checked);
            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "CheckSem", vTSemaine.Checked);

            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "lundi", vLundi.Value);
            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "mardi", vMardi.Value);
            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "mecredi", vMercredi.Value);
            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "jeudi", vJeudi.Value);
            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "vendredi", vVendredi.Value);
            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "samedi", vSamedi.Value);
            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "dimanche", vDimanche.Value);
            Parametre.CurrentUser.ConfortParams.SetParam( NomDeSauveGarde, "EnFJMontant", vEnFJMontant.Checked);
        }

        /// <summary>
        /// After restoring or resetting columns, the checkboxes and sort choice are recomputed to
        /// match.
        /// </summary>
        private void listeObjectif1_ApresRestaureColonnes(object sender, EventArgs e)
        {
            _CalculCheck();
        }

        private void listeObjectif1_ApresDefautColonne(object sender, EventArgs e)
        {
            _CalculCheck();
        }

        private void listeObjectif1_EventResizeColonne(object sender, System.EventArgs e)
        {
            // Resizing or moving a column resyncs only while _Action is true.
            if (!_Action) return;
            _CalculCheck();
        }

        private void listeObjectif1_ChangeColonneDePlace(object sender, EventArgsColonneChange e)
        {
            if (!_Action) return;
            _CalculCheck();
        }
        /// <summary>
        /// Returns "" here. Derived forms can override it.
        /// </summary>
        protected virtual string RequestMois()
        {
            return "";
        }

        /// <summary>
        /// Switching tabs recomputes the graph for the current date, vCheckTout and Choix().
        /// </summary>
        private void vTabControlObjectif_SelectedIndexChanged(object sender, EventArgs e)
        {
            CalculGraph(avDate.Date, vCheckTout.Checked, Choix());
        }
    }
}
