/*
 * Shared base of the objectives entry form, working for stores or for sellers depending on
 * IsVendeur. The constructor wires listeObjectif1's events. For each date, the per-row handler
 * reads this year's and last year's objective and realised amounts from _CurrentObjectifs and
 * _AN1Objectifs. It keeps running and weekly totals in fields, derives the ratio columns through
 * _CalculSurLaLigne and may insert a weekly subtotal row. LoadObjectifs loads both years in a
 * background task, swaps the two managers in, then rebuilds the sorted date list and regenerates
 * the rows. Sauvegarde sends changed objectives to the replicator and then reloads or closes; the
 * store and date pickers call it after each change. Virtual members such as Titre, TagLabel, Choix
 * and IsVendeur supply the entity-specific parts.
 */
#region Using

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System;
using AvTextBox;
using Libs;
using Listes;
using TemplateObjet.API;

#endregion

namespace Objectif
{
    public partial class SaisieObjectifs : AvForm.VForm
    {
        /// <summary>
        /// Code of the current store or seller. While it is empty the row handler and the edit
        /// handler do nothing. The value "TOUT" sends edits to the entry keyed "1".
        /// </summary>
        protected string _NoEntite = "";
        /// <summary>
        /// Objectives of the displayed period and of the matching prior-year period. LoadObjectifs
        /// replaces both objects together at the end of its background load. LoadObjectifs also
        /// reads _CurrentObjectifs.TypeObjectif, so it must be set before the first load. Edits are
        /// applied to _CurrentObjectifs, which Sauvegarde persists.
        /// </summary>
        protected ManageObjectifs _CurrentObjectifs;
        protected ManageObjectifs _AN1Objectifs;

        private TemplateObjet.API.FormatDate.JourBase _JoursOuverture = TemplateObjet.API.FormatDate.JourBase.Ouvrable;

        /// <summary>
        /// Currency symbol stored beside each amount in the { value, symbol } cell arrays.
        /// </summary>
        protected string _SymboleMonetaire = "";
        /// <summary>
        /// Four column orders, one per sort choice of vTrie, indexed by the selected TrieRapide
        /// value cast to int.
        /// </summary>
        private List<BColumnHeader>[] _Buffer = new List<BColumnHeader>[4];

        /// <summary>
        /// Running totals of the rows generated so far, written into the cumulative (C) columns of
        /// each row.
        /// </summary>
        private decimal _TotalCumulObjToDoA = 0;
        private decimal _TotalCumulObjToDoA1 = 0;
        private decimal _TotalCumulObjDoneA = 0;
        private decimal _TotalCumulObjDoneA1 = 0;

        /// <summary>
        /// Totals of the current week. SousTotalSemaine shows them in its subtotal row, and both it
        /// and listeObjectif1.Action set them back to zero.
        /// </summary>
        private decimal _TotalCumulSemObjToDoA = 0;
        private decimal _TotalCumulSemObjToDoA1 = 0;
        private decimal _TotalCumulSemObjDoneA = 0;
        private decimal _TotalCumulSemObjDoneA1 = 0;

        private bool _Action;

        private System.ComponentModel.IContainer components;
        private VegaControl.Templates.VButtonTemplate vFermer;
        private VegaControl.Templates.VButtonTemplate vOk;
        private VegaControl.VSeparator vSeparator1;
        private VegaControl.VSeparator vSeparator2;
        private VegaControl.VLabel vLabel1;
        private BColumnHeader bJour;
        private BColumnHeader bObjectif;
        private BColumnHeader bRealiser;
        private BColumnHeader bVariation;
        private BColumnHeader bJour2;
        private BColumnHeader bOjectifAnn_1;
        private BColumnHeader bRaliserAnn_1;
        private BColumnHeader bVariationAnn_1;
        private BColumnHeader bVariationAAnn_1;
        private BColumnHeader bColumnHeader1;
        private BColumnHeader bJourC;
        private BColumnHeader bObjectifC;
        private BColumnHeader bRealiserC;
        private BColumnHeader bVariationC;
        private BColumnHeader bJour2C;
        private BColumnHeader bOjectifAnn_1C;
        private BColumnHeader bRaliserAnn_1C;
        private BColumnHeader bVariationAnn_1C;
        private BColumnHeader bVariationAAnn_1C;
        private VegaControl.VButton vPlusMois;
        private VegaControl.VButton vMoinsMois;
        private VegaControl.VPanel vPanel1;
        private BStyle bSamedi;
        private BStyle bSeparateur;
        private VegaControl.AvComboBoxEnum vTrie;
        private VegaControl.VRetractGroup2 vAideSaisie;
        private VegaControl.VGroupBox vGroupBoxNmoins1;
        private VegaControl.VLabel vLabel3;
        private VegaControl.VRadioButton vRObjectif;
        private VegaControl.VRadioButton vRCa;
        private AvTextBox.AvSelectDays avSelectDays1;
        private VegaControl.VGroupBox vGroupBox1;
        private AvForm.AvDate avDateObjCopieMag;
        private VegaControl.VLabel vLabelObjCopie;
        private VegaControl.VLabel vLabel4;
        private AvTextBox.AvRechFile avRechFileObjCopie;
        private VegaControl.VRadioButton vRSelection;
        private VegaControl.VRadioButton vRAnnee_1;
        private VegaControl.VSplitContainer vSplitContainer1;
        private VegaControl.VTabControl vTabControl1;
        private VegaControl.VTabPage vTabReport;
        private VegaControl.VTabPage vTabSJour;
        private VegaControl.VGroupBox vGroupBox2;
        private VegaControl.VLabel vLabel6;
        private VegaControl.Templates.VButtonTemplate vApRepoter;
        private VegaControl.Templates.VButtonTemplate vApSJour;
        private LienSGBDM.UIs.FileSchema fileobjectif;
        private LienSGBDM.UIs.SchemaNumericUpDown vSaisieJObjectif;
        private VegaControl.VNumericUpDown vNmoins1;
        private VegaControl.VTabPage vTabMagasin;
        private VegaControl.Templates.VButtonTemplate vDupliquation;
        private AvControl.AvMultiMag avMultiMag1;
        private VegaControl.VLabel vTagLabel;
        private VegaControl.VTabControl vTabControlObjectif;
        private VegaControl.VTabPage vTabObjectif;
        private VegaControl.VTabPage vTabGrapheMois;
        private VegaControl.VTabPage vTabGrapheAnnee;
        private VegaControl.VCheckBox vCheckCn;
        private VegaControl.VCheckBox vCheckC;
        private VegaControl.VCheckBox vCheckOn;
        private VegaControl.VCheckBox vCheckO;
        private VegaControl.VCheckBox vCheckRelatif;
        private VegaControl.VCheckBox vCheckMJ;
        protected AvTextBox.AvMagasin avMagasin;
        protected AvTextBox.AvVendeur avVendeur;
        protected AvForm.AvDate avDate;
        protected Objectif.Object.NewListeObjectif listeObjectif1;
        private VegaControl.VTabPage vTabDispatchMags;
        private VegaControl.VNumericUpDown vVentilObjPerc;
        private VegaControl.VLabel vLabel14;
        private VegaControl.VLabel vLabel15;
        private VegaControl.Templates.VButtonTemplate vButtonVentilObj;
        private AvControl.AvMultiVendeurs avMultiVendeurs1;
        private VegaControl.VLabel vLabel16;
        private GraphStat.Statistique statistiqueMois;
        private GraphStat.Statistique statistiqueAnnee;
        private VegaControl.VCheckBox vCheckTout;
        private VegaControl.VTabPage vTabVendeur;
        private VegaControl.Templates.VButtonTemplate vButtonDVendeur;
        private AvControl.AvMultiVendeurs avMultiVd1;
        private VegaControl.VCheckBox vTSemaine;
        private BStyle bStyle1;
        private BStyle bStyle2;
        private VegaControl.VTabPage vEnJour;
        private VegaControl.VGroupBox vGroupBox3;
        private VegaControl.VRadioButton vEnFJMontant;
        private VegaControl.VRadioButton vEnFJAnn;
        private VegaControl.VLabel label6;
        private VegaControl.VLabel label5;
        private VegaControl.VLabel label4;
        private VegaControl.VLabel label3;
        private VegaControl.VLabel label2;
        private LienSGBDM.UIs.SchemaNumericUpDown vMontantEnJour;
        private VegaControl.VNumericUpDown vDimanche;
        private VegaControl.VNumericUpDown vSamedi;
        private VegaControl.VNumericUpDown vVendredi;
        private VegaControl.VNumericUpDown vJeudi;
        private VegaControl.VNumericUpDown vMercredi;
        private VegaControl.VLabel label1;
        private VegaControl.VNumericUpDown vMardi;
        private VegaControl.VNumericUpDown vLundi;
        private VegaControl.VLabel label8;
        private VegaControl.VLabel label7;
        private VegaControl.Templates.VButtonTemplate vAppJour;
        private VegaControl.VLabel vTotalp100;



        public SaisieObjectifs()
        {
            // InitializeComponent must run first, because it creates the column headers placed in
            // _Buffer and used by the handlers below.
            InitializeComponent();

            // Order 0: the daily columns come first, current year then prior year ending with the
            // daily A/AN-1 variation. The cumulative columns follow in the same layout.
            _Buffer[0] = new List<BColumnHeader>();
            _Buffer[0].Add(bJour);
            _Buffer[0].Add(bObjectif);
            _Buffer[0].Add(bRealiser);
            _Buffer[0].Add(bVariation);
            _Buffer[0].Add(bJour2);
            _Buffer[0].Add(bOjectifAnn_1);
            _Buffer[0].Add(bRaliserAnn_1);
            _Buffer[0].Add(bVariationAnn_1);
            _Buffer[0].Add(bVariationAAnn_1);
            _Buffer[0].Add(bJourC);
            _Buffer[0].Add(bObjectifC);
            _Buffer[0].Add(bRealiserC);
            _Buffer[0].Add(bVariationC);
            _Buffer[0].Add(bJour2C);
            _Buffer[0].Add(bOjectifAnn_1C);
            _Buffer[0].Add(bRaliserAnn_1C);
            _Buffer[0].Add(bVariationAnn_1C);
            _Buffer[0].Add(bVariationAAnn_1C);

            // Order 1: current daily, current cumulative, prior daily, then prior cumulative, with
            // both A/AN-1 variations last.
            _Buffer[1] = new List<BColumnHeader>();
            _Buffer[1].Add(bJour);
            _Buffer[1].Add(bObjectif);
            _Buffer[1].Add(bRealiser);
            _Buffer[1].Add(bVariation);
            _Buffer[1].Add(bJourC);
            _Buffer[1].Add(bObjectifC);
            _Buffer[1].Add(bRealiserC);
            _Buffer[1].Add(bVariationC);
            _Buffer[1].Add(bJour2);
            _Buffer[1].Add(bOjectifAnn_1);
            _Buffer[1].Add(bRaliserAnn_1);
            _Buffer[1].Add(bVariationAnn_1);
            _Buffer[1].Add(bJour2C);
            _Buffer[1].Add(bOjectifAnn_1C);
            _Buffer[1].Add(bRaliserAnn_1C);
            _Buffer[1].Add(bVariationAnn_1C);
            _Buffer[1].Add(bVariationAAnn_1);
            _Buffer[1].Add(bVariationAAnn_1C);

            // Order 2: order 0 with the cumulative block placed before the daily one.
            _Buffer[2] = new List<BColumnHeader>();
            _Buffer[2].Add(bJourC);
            _Buffer[2].Add(bObjectifC);
            _Buffer[2].Add(bRealiserC);
            _Buffer[2].Add(bVariationC);
            _Buffer[2].Add(bJour2C);
            _Buffer[2].Add(bOjectifAnn_1C);
            _Buffer[2].Add(bRaliserAnn_1C);
            _Buffer[2].Add(bVariationAnn_1C);
            _Buffer[2].Add(bVariationAAnn_1C);
            _Buffer[2].Add(bJour);
            _Buffer[2].Add(bObjectif);
            _Buffer[2].Add(bRealiser);
            _Buffer[2].Add(bVariation);
            _Buffer[2].Add(bJour2);
            _Buffer[2].Add(bOjectifAnn_1);
            _Buffer[2].Add(bRaliserAnn_1);
            _Buffer[2].Add(bVariationAnn_1);
            _Buffer[2].Add(bVariationAAnn_1);

            // Order 3: like order 1 but cumulative before daily within each year, ending with the
            // cumulative then the daily A/AN-1 variation. Each of the four lists holds all 18
            // headers.
            _Buffer[3] = new List<BColumnHeader>();
            _Buffer[3].Add(bJourC);
            _Buffer[3].Add(bObjectifC);
            _Buffer[3].Add(bRealiserC);
            _Buffer[3].Add(bVariationC);
            _Buffer[3].Add(bJour);
            _Buffer[3].Add(bObjectif);
            _Buffer[3].Add(bRealiser);
            _Buffer[3].Add(bVariation);
            _Buffer[3].Add(bJour2C);
            _Buffer[3].Add(bOjectifAnn_1C);
            _Buffer[3].Add(bRaliserAnn_1C);
            _Buffer[3].Add(bVariationAnn_1C);
            _Buffer[3].Add(bJour2);
            _Buffer[3].Add(bOjectifAnn_1);
            _Buffer[3].Add(bRaliserAnn_1);
            _Buffer[3].Add(bVariationAnn_1);
            _Buffer[3].Add(bVariationAAnn_1C);
            _Buffer[3].Add(bVariationAAnn_1);

            listeObjectif1.Action = delegate(List<DateTime> Liste)
            {
                // Clears the weekly totals whenever the list invokes Action with its date list.
                _TotalCumulSemObjToDoA = 0;
                _TotalCumulSemObjToDoA1 = 0;
                _TotalCumulSemObjDoneA = 0;
                _TotalCumulSemObjDoneA1 = 0;
            };

            // Fills one dated row. The cumulative and weekly totals accumulate across calls, so
            // the rows must be produced in ascending date order, which LoadObjectifs ensures by
            // sorting.
            listeObjectif1.AppelLigneParLigneArbre += delegate(BrowseMem<DateTime> BrowseMem, List<DateTime> Liste, DateTime date, BListViewItem Ligne, BListViewItemCollection ItemsTrie)
            {
                // Nothing is filled while no entity is chosen, either objectives set is missing,
                // or the date list is empty. The empty-list check also keeps Liste[Liste.Count -
                // 1] below valid.
                if (_NoEntite == null || _NoEntite == "" || _CurrentObjectifs == null || _AN1Objectifs == null || Liste.Count == 0)
                    return;

                DateTime dateA1 = date;

                // When vCheckMJ is checked, the comparison date is whatever MemeJourAnn_1 returns.
                // Otherwise it is the calendar date one year back from AddYears(-1), which maps 29
                // February to 28 February.
                if (vCheckMJ.Checked)
                    dateA1 = TemplateObjet.API.FormatDate.MemeJourAnn_1(date);
                else
                    dateA1 = date.AddYears(-1);

                // Each year's date goes into both its daily and its cumulative day column; these
                // cells are rendered by _Transform, set as procStyle below.
                Ligne.data[bJour.Index].donnee = new object[] { date };
                Ligne.data[bJourC.Index].donnee = new object[] { date };
                Ligne.data[bJour2.Index].donnee = new object[] { dateA1 };
                Ligne.data[bJour2C.Index].donnee = new object[] { dateA1 };

                decimal Objectif = decimal.Zero;
                decimal Realiser = decimal.Zero;
                decimal ObjectifA1 = decimal.Zero;
                decimal RealiserA1 = decimal.Zero;

                // For one entity the values come from its own entry. In all-stores mode they are
                // the sums, for that date, over every group of each manager.
                if (!vCheckTout.Checked)
                {
                    Objectif = _CurrentObjectifs[_NoEntite, date].ObjectifToDo;
                    Realiser = _CurrentObjectifs[_NoEntite, date].ObjectifDone;
                    ObjectifA1 = _AN1Objectifs[_NoEntite, dateA1].ObjectifToDo;
                    RealiserA1 = _AN1Objectifs[_NoEntite, dateA1].ObjectifDone;
                }
                else
                {
                    foreach (ManageObjectifsGroup group in _CurrentObjectifs)
                    {
                        Objectif += group[date].ObjectifToDo;
                        Realiser += group[date].ObjectifDone;
                    }

                    foreach (ManageObjectifsGroup group in _AN1Objectifs)
                    {
                        ObjectifA1 += group[dateA1].ObjectifToDo;
                        RealiserA1 += group[dateA1].ObjectifDone;
                    }
                }

                // Amount cells are { value, currency symbol } arrays; _CalculSurLaLigne and the
                // chart code read element 0.
                Ligne.data[bObjectif.Index].donnee = new object[] { Objectif, _SymboleMonetaire };
                Ligne.data[bRealiser.Index].donnee = new object[] { Realiser, _SymboleMonetaire };
                Ligne.data[bOjectifAnn_1.Index].donnee = new object[] { ObjectifA1, _SymboleMonetaire };
                Ligne.data[bRaliserAnn_1.Index].donnee = new object[] { RealiserA1, _SymboleMonetaire };

                // The running totals make the C columns cumulative: objectives of 100 then 150 on
                // two rows show 100 then 250 in bObjectifC.
                _TotalCumulObjToDoA += Objectif;
                _TotalCumulObjToDoA1 += ObjectifA1;
                _TotalCumulObjDoneA += Realiser;
                _TotalCumulObjDoneA1 += RealiserA1;

                // The weekly totals accumulate the same values until SousTotalSemaine shows and
                // clears them.
                _TotalCumulSemObjToDoA += Objectif;
                _TotalCumulSemObjToDoA1 += ObjectifA1;
                _TotalCumulSemObjDoneA += Realiser;
                _TotalCumulSemObjDoneA1 += RealiserA1;

                Ligne.data[bObjectifC.Index].donnee = new object[] { _TotalCumulObjToDoA, _SymboleMonetaire };
                Ligne.data[bRealiserC.Index].donnee = new object[] { _TotalCumulObjDoneA, _SymboleMonetaire };
                Ligne.data[bOjectifAnn_1C.Index].donnee = new object[] { _TotalCumulObjToDoA1, _SymboleMonetaire };
                Ligne.data[bRaliserAnn_1C.Index].donnee = new object[] { _TotalCumulObjDoneA1, _SymboleMonetaire };

                // Variations are computed only after the amount cells above are set, because
                // _CalculSurLaLigne reads them back from the row.
                _CalculSurLaLigne(Ligne);

                // Saturdays get appearance style 2 on the day cells and other days style 3. The
                // prior-year date is styled by its own weekday, which can differ from this year's.
                if (date.DayOfWeek == DayOfWeek.Saturday)
                {
                    Ligne.data[bJour.Index].Apparence = 2;
                    Ligne.data[bJourC.Index].Apparence = 2;
                }
                else
                {
                    Ligne.data[bJour.Index].Apparence = 3;
                    Ligne.data[bJourC.Index].Apparence = 3;
                }

                if (dateA1.DayOfWeek == DayOfWeek.Saturday)
                {
                    Ligne.data[bJour2.Index].Apparence = 2;
                    Ligne.data[bJour2C.Index].Apparence = 2;
                }
                else
                {
                    Ligne.data[bJour2.Index].Apparence = 3;
                    Ligne.data[bJour2C.Index].Apparence = 3;
                }

                // Variation cells always use style 3 on dated rows.
                Ligne.data[bVariation.Index].Apparence = 3;
                Ligne.data[bVariationAnn_1.Index].Apparence = 3;
                Ligne.data[bVariationC.Index].Apparence = 3;
                Ligne.data[bVariationAnn_1C.Index].Apparence = 3;
                Ligne.data[bVariationAAnn_1.Index].Apparence = 3;
                Ligne.data[bVariationAAnn_1C.Index].Apparence = 3;

                // A week ends on the day before the configured first weekday. With
                // JourDebutSemaine 1, Monday as a DayOfWeek number, (6 + 1) % 7 = 0, which is
                // Sunday; with 0 the result is 6, Saturday. The last date of the list also closes
                // a partial week.
                if ((int)date.DayOfWeek == (6 + Parametre.CurrentUser.Params.LocalComportement.JourDebutSemaine) % 7 || (date == Liste[Liste.Count - 1]))
                {
                    SousTotalSemaine(ItemsTrie, date, dateA1);
                }
            };

            listeObjectif1.NewItem += delegate(string fk_dosligne, string descriptif, string fref, string fk_artInterne, string serial, string exerciceStr, object[] paramodifSuppl, string fk_kitligne, BrowseMem<DateTime> brm, DateTime lignedate, BListViewItem temp)
              {
                  // Tags each non-kit row with its date; CanEditLine accepts only rows tagged this
                  // way.
                  if (temp != null && fk_kitligne == "")
                      temp.Tag = lignedate;

              };
            listeObjectif1.ActionValiderCellEdite += delegate(string fk_dosligne, string descriptif, string fref, string fk_artInterne, string serial, string exerciceStr, object editValue, DateTime lignedate)
            {
                // Applies a validated edit of the objective cell to _CurrentObjectifs; Sauvegarde
                // later turns those changes into replication instructions. Convert.ToDecimal
                // throws on a value it cannot convert.
                if (_NoEntite != null && _NoEntite != "" && _CurrentObjectifs != null && _AN1Objectifs != null)
                {
                    decimal newObjec = Convert.ToDecimal(editValue);

                    // With _NoEntite equal to "TOUT" the change goes to the entry keyed "1".
                    if (_NoEntite != "TOUT")
                        _CurrentObjectifs[_NoEntite, lignedate].ModifierObjectif(newObjec);
                    else
                        _CurrentObjectifs["1", lignedate].ModifierObjectif(newObjec);
                }
            };

            listeObjectif1.AppelLigne += delegate(string fk_dosligne, string descriptif, string fref, string fk_artInterne, string serial, string fk_kitligne, string num_trait, object[] paramodifSuppl, BListViewItem Ligne)
            {
                // Style 1 on the day cell marks rows with neither description nor reference;
                // ClearCell and ClearLine test that style on the row's first cell.
                if (descriptif == "" && fref == "")
                    Ligne.data[bJour.Index].Apparence = 1;
                else
                    Ligne.data[bJour.Index].Apparence = 0;

                // Kit rows, those with a non-empty fk_kitligne, show the objective in style 3.
                if (fk_kitligne != "")
                    Ligne.data[bObjectif.Index].Apparence = 3;
                else
                    Ligne.data[bObjectif.Index].Apparence = 0;
            };

            listeObjectif1.ClearCell += delegate(BListViewItem Ligne, BColumnHeader Colonne, bool ctrl)
            {
                // Returns whether a cell may be cleared. Style-1 rows never can, and the objective
                // column cannot while ctrl is held. Otherwise the objective column can only with
                // the ModifierObjectifs right.
                if (Ligne.data[0].Apparence == 1)
                    return false;
                else if (Colonne == bObjectif && ctrl)
                    return false;
                else if (Colonne == bObjectif && !Libs.AccesUsers.IsValidate(IOLicence.CSTRights.ModifierObjectifs))
                    return false;

                return true;
            };

            listeObjectif1.ClearLine += delegate(BListViewItem Ligne, ref bool cache)
            {
                // Sets cache to true for style-1 rows and to false for every other row.
                if (Ligne.data[0].Apparence == 1)
                {
                    cache = true;
                }
                else
                    cache = false;
            };

            listeObjectif1.NewLigne += delegate(BrowseMem<DateTime> BrowseMem, int LiensFille, BListViewItem Ligne)
            {
                // Seeds every amount cell with zero and the symbol, so later reads of Donnees[0]
                // never meet an empty cell. Variation(0, 0) returns 0, so the variation cells
                // start at 0 in either mode.
                Ligne.data[bObjectif.Index].donnee = new object[] { Convert.ToDecimal(0), _SymboleMonetaire };
                Ligne.data[bRealiser.Index].donnee = new object[] { Convert.ToDecimal(0), _SymboleMonetaire };
                Ligne.data[bVariation.Index].donnee = Variation(decimal.Zero, decimal.Zero, vCheckRelatif.Checked);
                Ligne.data[bOjectifAnn_1.Index].donnee = new object[] { Convert.ToDecimal(0), _SymboleMonetaire };
                Ligne.data[bRaliserAnn_1.Index].donnee = new object[] { Convert.ToDecimal(0), _SymboleMonetaire };
                Ligne.data[bVariationAnn_1.Index].donnee = VariationAnn_1(decimal.Zero, decimal.Zero, vCheckRelatif.Checked);

                Ligne.data[bObjectifC.Index].donnee = new object[] { Convert.ToDecimal(0), _SymboleMonetaire };
                Ligne.data[bRealiserC.Index].donnee = new object[] { Convert.ToDecimal(0), _SymboleMonetaire };
                Ligne.data[bVariationC.Index].donnee = Variation(decimal.Zero, decimal.Zero, vCheckRelatif.Checked);
                Ligne.data[bOjectifAnn_1C.Index].donnee = new object[] { Convert.ToDecimal(0), _SymboleMonetaire };
                Ligne.data[bRaliserAnn_1C.Index].donnee = new object[] { Convert.ToDecimal(0), _SymboleMonetaire };
                Ligne.data[bVariationAnn_1C.Index].donnee = VariationAnn_1(decimal.Zero, decimal.Zero, vCheckRelatif.Checked);
            };

            // Day columns format their cells through _Transform, the same routine the monthly
            // chart uses for its labels when vCheckMJ is checked.
            bJour.procStyle = _Transform;
            bJour2.procStyle = _Transform;
            bJourC.procStyle = _Transform;
            bJour2C.procStyle = _Transform;
            vTrie.Enumeration = typeof(TrieRapide).FullName;

            vAideSaisie.IsCollapsed = true;

            // Adds a monetary input control to the list's edit controls. Without
            // ModifierObjectifs, the entry tabs and the objective column are locked from the
            // start.
            listeObjectif1.ControlSaisies.Add(new AvRControlMonetaire());
            if (!LienSGBDM.SGBDM.Replicateur.CurrentRights[IOLicence.CSTRights.ModifierObjectifs])
            {
                vTabControl1.Enabled = false;
                bObjectif.ColonneEdit = false;
            }

            // Forces the monetary format on the eight amount columns, daily and cumulative, for
            // both years.
            AutoFormat.ForceFormat(bObjectif, FormatHeaderType.Monetaire, "");
            AutoFormat.ForceFormat(bOjectifAnn_1, FormatHeaderType.Monetaire, "");
            AutoFormat.ForceFormat(bRaliserAnn_1, FormatHeaderType.Monetaire, "");
            AutoFormat.ForceFormat(bRealiser, FormatHeaderType.Monetaire, "");
            AutoFormat.ForceFormat(bObjectifC, FormatHeaderType.Monetaire, "");
            AutoFormat.ForceFormat(bOjectifAnn_1C, FormatHeaderType.Monetaire, "");
            AutoFormat.ForceFormat(bRaliserAnn_1C, FormatHeaderType.Monetaire, "");
            AutoFormat.ForceFormat(bRealiserC, FormatHeaderType.Monetaire, "");

            // The title and labels come from virtual members, which return "" in this base class.
            this.Text = Titre();
            vTagLabel.Text = TagLabel();
            vLabelObjCopie.Text = TagLabelObjCopie();


            // Seller mode shows the seller picker and drops the store-only tabs; store mode does
            // the reverse. The copy-source search is pointed at the matching table.
            if (IsVendeur())
            {
                avMagasin.Visible = false;
                avVendeur.Visible = true;
                vTabControl1.TabPages.Remove(vTabMagasin);
                vTabControl1.TabPages.Remove(vEnJour);
                avRechFileObjCopie.TableToUse = AvRechFile.table.Vendeur_BD;
            }
            else
            {
                avMagasin.Visible = true;
                avVendeur.Visible = false;
                vTabControl1.TabPages.Remove(vTabDispatchMags);
                vTabControl1.TabPages.Remove(vTabVendeur);
                avRechFileObjCopie.TableToUse = AvRechFile.table.Magasin_BD;
            }

            // Users with the Priretro profile token do not get the all-stores option.
            if (LienSGBDM.SGBDM.Replicateur.CurrentUser.ProfilToken == IOLicence.TokenKind.Priretro)
                vCheckTout.Visible = false;
        }

        /// <summary>
        /// Calcul dune ligne
        /// </summary>
        private decimal Variation(decimal Objectif, decimal Realiser, bool Relatif)
        {
            // Non-relative mode returns realised divided by objective; relative mode returns that
            // ratio minus one. Objective 200 and realised 250 give 1.25 or 0.25. A zero objective
            // gives 0 in both modes instead of the DivideByZeroException that decimal division
            // would throw.
            if (!Relatif)
            {
                if (Objectif == decimal.Zero)
                    return decimal.Zero;

                return Realiser / Objectif;
            }

            if (Objectif == decimal.Zero)
                return decimal.Zero;

            return (Realiser / Objectif) - decimal.One;
        }

        private decimal VariationAnn_1(decimal ObjectifAnn_1, decimal RealiserAnn_1, bool Relatif)
        {
            // Same formula as Variation, applied to the prior-year objective and realised amounts.
            if (!Relatif)
            {
                if (ObjectifAnn_1 == decimal.Zero)
                    return decimal.Zero;

                return RealiserAnn_1 / ObjectifAnn_1;
            }

            if (ObjectifAnn_1 == decimal.Zero)
                return decimal.Zero;

            return (RealiserAnn_1 / ObjectifAnn_1) - decimal.One;
        }

        private void _CalculSurLaLigne(BListViewItem Ligne)
        {
            // Recomputes the six variation cells of a row from its amount cells. Those cells must
            // already hold { value, symbol } arrays, set by NewLigne, the row handler or
            // SousTotalSemaine, or the casts and conversions fail.
            Ligne.data[bVariation.Index].donnee = Variation(Convert.ToDecimal(((object[])Ligne.data[bObjectif.Index].Donnees)[0]), Convert.ToDecimal(((object[])Ligne.data[bRealiser.Index].Donnees)[0]), vCheckRelatif.Checked);

            Ligne.data[bVariationAnn_1.Index].donnee = VariationAnn_1(Convert.ToDecimal(((object[])Ligne.data[bOjectifAnn_1.Index].Donnees)[0]), Convert.ToDecimal(((object[])Ligne.data[bRaliserAnn_1.Index].Donnees)[0]), vCheckRelatif.Checked);

            // The A/AN-1 column divides this year's variation by last year's: 1.25 against 1.00
            // gives 1.25, and a zero prior-year variation gives 0. It reads the two cells written
            // just above, so those assignments must come first.
            if (Ligne.data[bVariationAnn_1.Index].Decimal != decimal.Zero)
                Ligne.data[bVariationAAnn_1.Index].donnee = Ligne.data[bVariation.Index].Decimal / Ligne.data[bVariationAnn_1.Index].Decimal;
            else
                Ligne.data[bVariationAAnn_1.Index].donnee = 0;

            // The cumulative columns repeat the same three computations on the running totals.
            Ligne.data[bVariationC.Index].donnee = Variation(Convert.ToDecimal(((object[])Ligne.data[bObjectifC.Index].Donnees)[0]), Convert.ToDecimal(((object[])Ligne.data[bRealiserC.Index].Donnees)[0]), vCheckRelatif.Checked);

            Ligne.data[bVariationAnn_1C.Index].donnee = VariationAnn_1(Convert.ToDecimal(((object[])Ligne.data[bOjectifAnn_1C.Index].Donnees)[0]), Convert.ToDecimal(((object[])Ligne.data[bRaliserAnn_1C.Index].Donnees)[0]), vCheckRelatif.Checked);

            if (Ligne.data[bVariationAnn_1C.Index].Decimal != decimal.Zero)
                Ligne.data[bVariationAAnn_1C.Index].donnee = Ligne.data[bVariationC.Index].Decimal / Ligne.data[bVariationAnn_1C.Index].Decimal;
            else
                Ligne.data[bVariationAAnn_1C.Index].donnee = 0;

            // Repaints the list so the recomputed values appear.
            listeObjectif1.Invalidate();
        }

        private void SousTotalSemaine(BListViewItemCollection ItemsTrie, DateTime date, DateTime dateA1)
        {
            // Only when both vCheckMJ and vTSemaine are checked is a subtotal row appended.
            // Otherwise the weekly totals are neither shown nor cleared here.
            if (vCheckMJ.Checked && vTSemaine.Checked)
            {
                BListViewItem temp = new BListViewItem(listeObjectif1.GetMaxcolonne());
                // The empty-string tag makes CanEditLine refuse the row.
                temp.Tag = "";
                temp.data[bObjectif.Index].donnee = new object[] { _TotalCumulSemObjToDoA, _SymboleMonetaire };
                temp.data[bRealiser.Index].donnee = new object[] { _TotalCumulSemObjDoneA, _SymboleMonetaire };
                temp.data[bOjectifAnn_1.Index].donnee = new object[] { _TotalCumulSemObjToDoA1, _SymboleMonetaire };
                temp.data[bRaliserAnn_1.Index].donnee = new object[] { _TotalCumulSemObjDoneA1, _SymboleMonetaire };
                // Cumulative cells get 0 with no symbol, so every cumulative variation computed
                // for this row comes out 0.
                temp.data[bObjectifC.Index].donnee = new object[] { 0, "" };
                temp.data[bRealiserC.Index].donnee = new object[] { 0, "" };
                temp.data[bOjectifAnn_1C.Index].donnee = new object[] { 0, "" };
                temp.data[bRaliserAnn_1C.Index].donnee = new object[] { 0, "" };
                // Clears the weekly totals so the next week starts from zero.
                _TotalCumulSemObjToDoA = 0;
                _TotalCumulSemObjToDoA1 = 0;
                _TotalCumulSemObjDoneA = 0;
                _TotalCumulSemObjDoneA1 = 0;




                // The day cells show week numbers from the invariant calendar, with weeks starting
                // on Sunday and week 1 being the one holding the first day of the year. This
                // numbering ignores JourDebutSemaine, which only decides where the subtotal is
                // placed. Holding an int here also keeps the row out of the monthly chart.
                temp.data[bJour.Index].donnee = new object[] { System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Sunday) };
                temp.data[bJourC.Index].donnee = new object[] { System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Sunday) };
                temp.data[bJour2.Index].donnee = new object[] { System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dateA1, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Sunday) };
                temp.data[bJour2C.Index].donnee = new object[] { System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dateA1, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Sunday) };

                // Variations are computed on the weekly sums before the row is added to the sorted
                // items.
                _CalculSurLaLigne(temp);

                ItemsTrie.Add(temp);
                // Subtotal rows use style 4 on the day and variation cells and style 5 on the
                // amount cells.
                temp.data[bJour.Index].Apparence = 4;
                temp.data[bJourC.Index].Apparence = 4;
                temp.data[bJour2.Index].Apparence = 4;
                temp.data[bJour2C.Index].Apparence = 4;
                temp.data[bVariation.Index].Apparence = 4;
                temp.data[bVariationAnn_1.Index].Apparence = 4;
                temp.data[bVariationC.Index].Apparence = 4;
                temp.data[bVariationAnn_1C.Index].Apparence = 4;
                temp.data[bVariationAAnn_1.Index].Apparence = 4;
                temp.data[bVariationAAnn_1C.Index].Apparence = 4;
                temp.data[bObjectif.Index].Apparence = 5;
                temp.data[bRealiser.Index].Apparence = 5;
                temp.data[bOjectifAnn_1.Index].Apparence = 5;
                temp.data[bRaliserAnn_1.Index].Apparence = 5;
                temp.data[bObjectifC.Index].Apparence = 5;
                temp.data[bRealiserC.Index].Apparence = 5;
                temp.data[bOjectifAnn_1C.Index].Apparence = 5;
                temp.data[bRaliserAnn_1C.Index].Apparence = 5;
            }
        }


        protected virtual string Titre()
        {
            // The base form has no title; derived forms override this member and the two label
            // members below.
            return "";
        }

        protected virtual string TagLabel()
        {
            return "";
        }

        protected virtual string TagLabelObjCopie()
        {
            return "";
        }

        protected virtual bool IsVendeur()
        {
            // Returning true switches the constructor and LoadObjectifs to seller mode; the base
            // form is in store mode.
            return false;
        }

        protected virtual string Choix()
        {
            // Entity code passed to ChangeEntite on load and whenever the store changes.
            return "";
        }


        public void LoadObjectifs(DateTime baseDate)
        {
            // The mode, objective type and entity are copied into locals here; the background
            // procedure uses these copies, not the controls or the fields.
            bool tous = vCheckTout.Checked;
            DesignProgress.Traitment t = new DesignProgress.Traitment(LoadResources.LoadPack.Translate("Chargement des objectifs..."));
            // Reads the type from the current manager, so _CurrentObjectifs must already exist
            // when this method is first called.
            ManageObjectifs.TypesObjectif type = _CurrentObjectifs.TypeObjectif;
            string noEntite = _NoEntite;
            // The range is the month of baseDate; in week mode it is widened to whole weeks using
            // the user's first weekday.
            DateTime dateDebut = baseDate.PremierJourDuMois();
            DateTime dateFin = baseDate.DernierJourDuMois();
            if (vTSemaine.Checked)
            {
                dateDebut = dateDebut.DebutSemaine(Parametre.CurrentUser.Params.LocalComportement.JourDebutSemaine);
                dateFin = dateFin.FinSemaine(Parametre.CurrentUser.Params.LocalComportement.JourDebutSemaine);
            }
            // The prior-year range starts at the earlier of the MemeJourAnn_1 and AddYears(-1)
            // dates and ends at the later one. Data is therefore loaded whichever comparison date
            // the row handler picks from vCheckMJ.
            DateTime debutAnn_1 = dateDebut.MemeJourAnn_1();
            DateTime finAnn_1 = dateFin.MemeJourAnn_1();
            if (debutAnn_1 > dateDebut.AddYears(-1))
                debutAnn_1 = dateDebut.AddYears(-1);
            if (finAnn_1 < dateFin.AddYears(-1))
                finAnn_1 = dateFin.AddYears(-1);
            t.TraitmentProc += new DesignProgress.Traitment.TraitmentEventHandler(delegate(DesignProgress.Traitment Source, TemplateObjet.ProgressStats Stats)
            {
                // In single-entity mode with no entity it returns without replacing the current
                // managers.
                if (!tous && noEntite == "")
                    return;
                // Both years load into new managers that are assigned to the fields only at the
                // end, so a load that throws leaves the previous objectives in place.
                ManageObjectifs mCurrentObj = new ManageObjectifs(type);
                mCurrentObj.LoadObjectifs(Source, LienSGBDM.SGBDM.ListeConnexions, dateDebut, dateFin, tous, noEntite);

                ManageObjectifs mObjAnnee_1 = new ManageObjectifs(type);
                mObjAnnee_1.LoadObjectifs(Source, LienSGBDM.SGBDM.ListeConnexions, debutAnn_1, finAnn_1, tous, noEntite);

                this._CurrentObjectifs = mCurrentObj;
                this._AN1Objectifs = mObjAnnee_1;
            });
            t.TraitmentComplete += new DesignProgress.Traitment.TraitmentCompleteEventHandler(delegate(DesignProgress.Traitment Source, Exception Error, ref bool ExceptionHandled)
            {
                // Skips the rebuild after an error or once the form is disposed.
                if (Error == null && !IsDisposed)
                {
                    // The list is emptied first. With no entity or no objectives, the columns are
                    // rebuilt empty and the entry helper collapsed.
                    listeObjectif1.CurrentBrowse.Liste = new List<DateTime>();
                    if (_NoEntite == null || _NoEntite == "" || _CurrentObjectifs == null || _AN1Objectifs == null)
                    {
                        AutoFormat.AddCol(listeObjectif1);
                        listeObjectif1.GererColonnes();
                        if (!vAideSaisie.IsCollapsed) vAideSaisie.Collapse();
                        return;
                    }
                    if (vAideSaisie.IsCollapsed) vAideSaisie.Expand();

                    DateTime[] liste;
                    // Seller mode builds the dates from baseDate and the week option. Store mode
                    // builds them from baseDate, Globales.CurrentTypeMagasin and
                    // CalendarCompute.Date.
                    if(IsVendeur())
                        liste = TemplateObjet.API.FormatDate.GetListeJour(baseDate, vTSemaine.Checked);
                    else
                        liste = TemplateObjet.API.FormatDate.GetListeJour(baseDate, Globales.CurrentTypeMagasin, TemplateObjet.API.FormatDate.CalendarCompute.Date);

                    // The dates are sorted because the row handler's running and weekly totals
                    // need ascending order; the rows are then generated synchronously.
                    listeObjectif1.CurrentBrowse.Liste = new List<DateTime>(liste);
                    listeObjectif1.CurrentBrowse.Liste.Sort();
                    listeObjectif1.GeneListeNonThread();

                }
            });

            t.BeginExecute(this);

        }

        public void Sauvegarde(bool closeAfterSave)
        {
            // Cancels the cell edit in progress before saving.
            listeObjectif1.AnnuleSaisie();

            var t = new DesignProgress.Traitment(LoadResources.LoadPack.Translate("Sauvegarde des objectifs..."));
            t.TraitmentProc += new DesignProgress.Traitment.TraitmentEventHandler(delegate(DesignProgress.Traitment Source, TemplateObjet.ProgressStats Stats)
            {
                // Only when the manager returns instructions is anything sent. A replicator answer
                // other than CodeOk is thrown as RepException, so the completion handler sees the
                // error and neither closes nor reloads.
                RepGestionBase.Replication.Instructions i = _CurrentObjectifs.Sauvegarde(Source, LienSGBDM.SGBDM.ListeConnexions);
                if (i.Count > 0)
                {
                    RepClient.RepMessage a = LienSGBDM.SGBDM.SendToReplicateur(Source, i);
                    if (a.AnswerCode != RepCommon.Constantes.AnswerCode.CodeOk) throw new RepGestionBase.RepException(a);
                }
            });
            t.TraitmentComplete += new DesignProgress.Traitment.TraitmentCompleteEventHandler(delegate(DesignProgress.Traitment Source, Exception Error, ref bool ExceptionHandled)
            {
                if (Error != null)
                    return;
                // On success the dialog closes with OK when asked; otherwise the month of avDate
                // is reloaded.
                if (closeAfterSave)
                    this.DialogResult = DialogResult.OK;
                else
                    LoadObjectifs(avDate.Date);
            });
            t.BeginExecute(this);
        }

        protected virtual InfosReaders.InfosMagasin GetCurrentMagasin()
        {
            // The base form has no current store and returns null.
            return null;
        }

        private void avMagasin_DataChanged(object sender, EventArgs e)
        {
            // A store change switches the entity first and then saves; the save reloads on
            // success.
            ChangeEntite(Choix());
            Sauvegarde(false);
        }

        private void avDate_DataChanged(object sender, EventArgs e)
        {
            // A date change renames the browse and saves; the reload done by Sauvegarde brings in
            // the new month.
            UpdateBrowseName();
            Sauvegarde(false);
        }

        private void vPlusMois_Click(object sender, EventArgs e)
        {
            // AddMonths clamps the day, so the 31st becomes the 30th in a 30-day month.
            avDate.Date = avDate.Date.AddMonths(1);
        }

        private void vMoinsMois_Click(object sender, EventArgs e)
        {
            avDate.Date = avDate.Date.AddMonths(-1);
        }

        private void vTrie_DataChanged(object sender, EventArgs e)
        {
            // Nothing is reordered without a selection.
            if (vTrie.SelectedItem == null)
                return;

            // EndUpdate sits in finally so the list leaves update mode even if reordering throws.
            listeObjectif1.BeginUpdate();
            try
            {
                // Each header gets its position, 0 to 17, from its place in the chosen order
                // before the list reorders and refreshes its columns.
                int i = 0;
                foreach (BColumnHeader colonne in _Buffer[(int)(TrieRapide)vTrie.SelectedItem])
                    colonne.PosIndex = i++;

                listeObjectif1.OrderList();
                listeObjectif1.RefreshColumns();
            }
            finally { listeObjectif1.EndUpdate(); }
        }

        private void vAideSaisie_Collapsed(object sender, EventArgs e)
        {
            // The splitter is moved to the helper's collapsed height and Panel1 is fixed again, so
            // resizing the form keeps the helper at that height.
            vSplitContainer1.FixedPanel = FixedPanel.None;
            vSplitContainer1.SplitterDistance = vAideSaisie.CollapseSize.Height;
            vSplitContainer1.FixedPanel = FixedPanel.Panel1;
        }

        private void vAideSaisie_Expanded(object sender, EventArgs e)
        {
            // Same steps as the collapse handler, using the expanded height.
            vSplitContainer1.FixedPanel = FixedPanel.None;
            vSplitContainer1.SplitterDistance = vAideSaisie.ExpandSize.Height;
            vSplitContainer1.FixedPanel = FixedPanel.Panel1;
        }

        private void vFermer_Click(object sender, EventArgs e)
        {
            // Closes without calling Sauvegarde.
            this.Close();
        }
    }
}
