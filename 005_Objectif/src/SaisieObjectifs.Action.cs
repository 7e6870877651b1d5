using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AvForm;
using AvToolBox;
using DesignProgress;
using InfosReaders;
using LienSGBDM;
using Listes;
using LoadResources;
using Objectif.API;
using Objectif.Object;
using Parametre;
using RepClient;
using RepGestionBase;
using RepGestionBase.Replication;
using RepGestionSQL;
using TemplateObjet.API;
using VReport.Graphs;
using VReport.Graphs.TypeDonnees;

namespace Objectif
{
    public partial class SaisieObjectifs : VForm
    {
        void btnRechercher_Click(object sender, EventArgs e)
        {
            SGBDM.ModeBackOfficeEnabled = true;

            int year = (int)this.vIntegerDate.Value;
            int month = (int)this.vMois.ItemData;
            DateTime baseDate = new DateTime(year, month, 1);

            bool tous = this.vTagMagasin.SelectedReaders.Count == 0;

            this.avGlassPrincipal.StartGlass();
            switch(this._CurrentObjectifs.TypeObjectif)
            {
                case ManageObjectifs.TypesObjectif.Magasin:
                dlgMessage.OnShow = p =>
                    {
                        DateTime dateDebut = baseDate.PremierJourDuMois();
                        DateTime dateFin = baseDate.DernierJourDuMois();
                        if (this.vTSemaine.Checked)
                        {
                            dateDebut = dateDebut.DebutSemaine(Parametre.CurrentUser.Params.LocalComportement.JourDebutSemaine);
                            dateFin = dateFin.FinSemaine(Parametre.CurrentUser.Params.LocalComportement.JourDebutSemaine);
                        }

                        ManageObjectifs mCurrentObj = new ManageObjectifs(this._CurrentObjectifs.TypeObjectif);
                        mCurrentObj.LoadObjectifs(p, SGBDM.ListeConnexions, dateDebut, dateFin, tous, this._NoEntite);

                        DateTime debutAnn_1 = dateDebut.MemeJourAnn_1();
                        DateTime finAnn_1 = dateFin.MemeJourAnn_1();

                        if(debutAnn_1 > dateDebut.AddYears(-1))
                            debutAnn_1 = dateDebut.AddYears(-1);
                        if(finAnn_1 < dateFin.AddYears(-1))
                            finAnn_1 = dateFin.AddYears(-1);

                        ManageObjectifs mObjAnnee_1 = new ManageObjectifs(this._CurrentObjectifs.TypeObjectif);
                        mObjAnnee_1.LoadObjectifs(p, SGBDM.ListeConnexions, debutAnn_1, finAnn_1, tous, this._NoEntite);
                        
                        this._CurrentObjectifs = mCurrentObj;
                        this._AN1Objectifs = mObjAnnee_1;

                        List<DateTime> listeDates = new List<DateTime>();
                        for(DateTime date = dateDebut; date <= dateFin; date = date.AddDays(1))
                            if((date.DayOfWeek == DayOfWeek.Monday
                                && ((this._JoursOuverture & JoursOuverture.MONDAY) == JoursOuverture.MONDAY))
                                || (date.DayOfWeek == DayOfWeek.Tuesday
                                && ((this._JoursOuverture & JoursOuverture.TUESDAY) == JoursOuverture.TUESDAY))
                                || (date.DayOfWeek == DayOfWeek.Wednesday
                                && ((this._JoursOuverture & JoursOuverture.WEDNESDAY) == JoursOuverture.WEDNESDAY))
                                || (date.DayOfWeek == DayOfWeek.Thursday
                                && ((this._JoursOuverture & JoursOuverture.THURSDAY) == JoursOuverture.THURSDAY))
                                || (date.DayOfWeek == DayOfWeek.Friday
                                && ((this._JoursOuverture & JoursOuverture.FRIDAY) == JoursOuverture.FRIDAY))
                                || (date.DayOfWeek == DayOfWeek.Saturday
                                && ((this._JoursOuverture & JoursOuverture.SATURDAY) == JoursOuverture.SATURDAY))
                                || (date.DayOfWeek == DayOfWeek.Sunday
                                && ((this._JoursOuverture & JoursOuverture.SUNDAY) == JoursOuverture.SUNDAY)))
                            {
                                listeDates.Add(date);
                            }

                        this.listeObjectif1.Liste = listeDates;
                    };
                    this.dlgMessage.TraitmentName = "Chargement des objectifs";
                    this.dlgMessage.Start();
                    this.dlgMessage.OnCompleted = (s, e2, exceptionHandled) =>
                    {
                        if(e2 == null)
                        {
                            this._CurrentObjectifs.InvalidateCaches();
                            this._AN1Objectifs.InvalidateCaches();
                            ((ListeAvecBouton)this.listeObjectif1).GeneListeNonThread();
                        }
                    };
                    break;
                case ManageObjectifs.TypesObjectif.Vendeur:

                    break;
            }
        }

        void btnSauvegarder_Click(object sender, EventArgs e)
        {
            SGBDM.ModeBackOfficeEnabled = true;
            bool closeAfterSave = (DialogueGestion.Instance.GetDialogueTag("SaveClose") as string == "O");

            this.avGlassPrincipal.StartGlass();
            dlgMessage.OnShow = p =>
                {
                    Instructions instructions = this._CurrentObjectifs.Sauvegarde(p, SGBDM.ListeConnexions);
                    if(instructions.Count > 0)
                    {
                        RepMessage reponse = SGBDM.SendToReplicateur(p, instructions);
                        if(reponse.AnswerCode != RepClientCode.RaiseReplicateur)
                            throw new RepException(reponse);
                    }
                };
            dlgMessage.TraitmentName = "Envoi des objectifs";
            dlgMessage.OnCompleted = (p, err, excp) =>
                {
                    if(err == null)
                    {
                        if(closeAfterSave)
                        {
                            this._CurrentObjectifs = new ManageObjectifs(this._CurrentObjectifs.TypeObjectif);
                            this.Close();
                        }
                        else
                            this.LoadObjectifs(this.avDate.Date);
                    }
                };

            dlgMessage.Start();
        }

        void BtDefDateClick(object sender, EventArgs e)
        {
            this.avDate.Date = DateTime.Now;
        }

        void btnCommencer_Click(object sender, EventArgs e)
        {
            int year = (int)this.vIntegerDate.Value;
            int month = (int)this.vMois.ItemData;
            DateTime baseDate = new DateTime(year, month, 1);

            bool tous = this.vTagMagasin.SelectedReaders.Count == 0;
            this.avGlassPrincipal.StartGlass();
            dlgMessage.OnShow = p =>
            {
                DateTime dateDebut = baseDate.PremierJourDuMois();
                DateTime dateFin = baseDate.DernierJourDuMois();
                if (this.vTSemaine.Checked)
                {
                    dateDebut = dateDebut.DebutSemaine(CurrentUser.Params.LocalComportement.JourDebutSemaine);
                    dateFin = dateFin.FinSemaine(CurrentUser.Params.LocalComportement.JourDebutSemaine);
                }

                ManageObjectifs mCurrentObj = new ManageObjectifs(this._CurrentObjectifs.TypeObjectif);
                mCurrentObj.LoadObjectifs(p, SGBDM.ListeConnexions, dateDebut, dateFin, tous, this._NoEntite);

                DateTime debutAnn_1 = dateDebut.MemeJourAnn_1();
                DateTime finAnn_1 = dateFin.MemeJourAnn_1();

                if (debutAnn_1 > dateDebut.AddYears(-1))
                    debutAnn_1 = dateDebut.AddYears(-1);
                if (finAnn_1 < dateFin.AddYears(-1))
                    finAnn_1 = dateFin.AddYears(-1);

                ManageObjectifs mObjAnnee_1 = new ManageObjectifs(this._CurrentObjectifs.TypeObjectif);
                mObjAnnee_1.LoadObjectifs(p, SGBDM.ListeConnexions, debutAnn_1, finAnn_1, tous, this._NoEntite);

                
                this._CurrentObjectifs = mCurrentObj;
                this._AN1Objectifs = mObjAnnee_1;

                List<DateTime> listeDates = new List<DateTime>();
                for (DateTime date = dateDebut; date <= dateFin; date = date.AddDays(1))
                {
                    if ((date.DayOfWeek == DayOfWeek.Monday
                          && ((this._JoursOuverture & JoursOuverture.MONDAY) == JoursOuverture.MONDAY))
                         || (date.DayOfWeek == DayOfWeek.Tuesday
                          && ((this._JoursOuverture & JoursOuverture.TUESDAY) == JoursOuverture.TUESDAY))
                         || (date.DayOfWeek == DayOfWeek.Wednesday
                          && ((this._JoursOuverture & JoursOuverture.WEDNESDAY) == JoursOuverture.WEDNESDAY))
                         || (date.DayOfWeek == DayOfWeek.Thursday
                          && ((this._JoursOuverture & JoursOuverture.THURSDAY) == JoursOuverture.THURSDAY))
                         || (date.DayOfWeek == DayOfWeek.Friday
                          && ((this._JoursOuverture & JoursOuverture.FRIDAY) == JoursOuverture.FRIDAY))
                         || (date.DayOfWeek == DayOfWeek.Saturday
                          && ((this._JoursOuverture & JoursOuverture.SATURDAY) == JoursOuverture.SATURDAY))
                         || (date.DayOfWeek == DayOfWeek.Sunday
                          && ((this._JoursOuverture & JoursOuverture.SUNDAY) == JoursOuverture.SUNDAY)))
                    {
                        listeDates.Add(date);
                    }
                }

                this.listeObjectif1.Liste = listeDates;
            };
            this.dlgMessage.TraitmentName = "Chargement des objectifs";
            this.dlgMessage.Start();
            this.dlgMessage.OnCompleted = (s, e2, exceptionHandled) =>
            {
                if (e2 == null)
                {
                    this._CurrentObjectifs.InvalidateCaches();
                    this._AN1Objectifs.InvalidateCaches();
                    ((ListeAvecBouton)this.listeObjectif1).GeneListeNonThread();
                }
            };
        }

        void btnAppliquer_Click(object sender, EventArgs e)
        {
            SGBDM.ModeBackOfficeEnabled = true;
            List<string> listEntites = this.vTagMagasin.SelectedReaders;
            if (listEntites.Count > 0)
            {
                DateTime dateDebut = this.listeObjectif1.Liste[0];
                DateTime dateFin = this.listeObjectif1.Liste[this.listeObjectif1.Liste.Count - 1];
                if (string.IsNullOrEmpty(this.txtDate.Value))
                {
                    decimal perc = this.txtPerc.Value;
                    this.avGlassPrincipal.StartGlass();
                    dlgMessage.OnShow = p =>
                        {
                            InfosVendeurs listeVendeurs = InfosReaders.InfosVendeur.CreateFromBase(p, SGBDM.ListeConnexions, SGBDM.Magasins);
                            List<InfosVendeur> listeVendeurSelected = new List<InfosVendeur>();
                            List<string> listeMagasins = new List<string>();
                            foreach(string no in listEntites)
                            {
                                InfosVendeur vendeur = listeVendeurs.GetByNo(no);
                                if(vendeur != null && vendeur.Magasin != null)
                                {
                                    listeVendeurSelected.Add(vendeur);
                                    listeMagasins.Add(vendeur.Magasin.NoMagasin);
                                }
                            }
                            ManageObjectifs globalObjMagasin = new ManageObjectifs(ManageObjectifs.TypesObjectif.Magasin);
                            globalObjMagasin.LoadObjectifs(p, SGBDM.ListeConnexions, dateDebut, dateFin, false, listeMagasins.ToArray());
                            
                            foreach(InfosVendeur vd in listeVendeurSelected)
                            {
                                ManageObjectifs objVd = new ManageObjectifs(_CurrentObjectifs.TypeObjectif);
                                objVd.LoadObjectifs(p, SGBDM.ListeConnexions, dateDebut, dateFin, false, vd.NoVendeur);
                                decimal nbVendeur = 0;
                                foreach (InfosVendeur vda in listeVendeurSelected)
                                {
                                    if(vd.Magasin != null && vd.Magasin.IsSameEntity(vda.Magasin))
                                        nbVendeur++;
                                }

                                if(nbVendeur != 0)
                                {
                                    objVd.Empty(vd.NoVendeur);
                                    foreach (DateTime date in listeObjectif1.Liste)
                                    {
                                        if (vd.Magasin != null)
                                        {
                                            decimal valObjectif = (globalObjMagasin[vd.Magasin.NoMagasin][date].ObjectifToDo * perc / nbVendeur) / 100;
                                            objVd.ModifierObjectif(vd.NoVendeur, date, valObjectif);
                                        }
                                    }

                                    Instructions instructions = objVd.Sauvegarde(p, SGBDM.ListeConnexions);
                                    if (instructions.Count > 0)
                                    {
                                        RepMessage reponse = SGBDM.SendToReplicateur(p, instructions);
                                        if (reponse.AnswerCode != RepClientCode.RaiseReplicateur)
                                            throw new RepException(reponse);
                                    }
                                }
                            }
                        };
                    dlgMessage.TraitmentName = "Application des objectifs";
                    dlgMessage.OnCompleted = (p, err, excp) =>
                        {
                            if (err == null)
                                this.LoadObjectifs(this.avDate.Date);
                        };

                    dlgMessage.OnError= this.ExceptionManager;
                    dlgMessage.Start();
                }
                else
                {
                    decimal montant;
                    if (decimal.TryParse(this.txtDate.Value, out montant))
                    {
                        this.avGlassPrincipal.StartGlass();
                        this.dlgMessage.OnShow = p =>
                        {
                            InfosVendeurs listeVendeurs = InfosReaders.InfosVendeur.CreateFromBase(p, SGBDM.ListeConnexions, SGBDM.Magasins);
                            List<InfosVendeur> listeVendeurSelected = new List<InfosVendeur>();
                            List<string> listeMagasins = new List<string>();
                            foreach (string no in listEntites)
                            {
                                InfosVendeur vendeur = listeVendeurs.GetByNo(no);
                                if (vendeur != null && vendeur.Magasin != null)
                                {
                                    listeVendeurSelected.Add(vendeur);
                                    listeMagasins.Add(vendeur.Magasin.NoMagasin);
                                }
                            }
                            ManageObjectifs globalObjMagasin = new ManageObjectifs(ManageObjectifs.TypesObjectif.Magasin);
                            globalObjMagasin.LoadObjectifs(p, SGBDM.ListeConnexions, dateDebut, dateFin, false, listeMagasins.ToArray());

                            foreach (InfosVendeur vd in listeVendeurSelected)
                            {
                                ManageObjectifs objVd = new ManageObjectifs(_CurrentObjectifs.TypeObjectif);
                                objVd.LoadObjectifs(p, SGBDM.ListeConnexions, dateDebut, dateFin, false, vd.NoVendeur);
                                decimal nbVendeur = 0;
                                foreach (InfosVendeur vda in listeVendeurSelected)
                                {
                                    if (vd.Magasin != null && vd.Magasin.IsSameEntity(vda.Magasin))
                                        nbVendeur++;
                                }

                                if (nbVendeur != 0)
                                {
                                    objVd.Empty(vd.NoVendeur);
                                    foreach (DateTime date in listeObjectif1.Liste)
                                    {
                                        if (vd.Magasin != null)
                                        {
                                            objVd.ModifierObjectif(vd.NoVendeur, date, montant);
                                        }
                                    }

                                    Instructions instructions = objVd.Sauvegarde(p, SGBDM.ListeConnexions);
                                    if (instructions.Count > 0)
                                    {
                                        RepMessage reponse = SGBDM.SendToReplicateur(p, instructions);
                                        if (reponse.AnswerCode != RepClientCode.RaiseReplicateur)
                                            throw new RepException(reponse);
                                    }
                                }
                            }
                        };
                        dlgMessage.TraitmentName = "Application des objectifs";
                        dlgMessage.OnCompleted = (p, err, excp) =>
                            {
                                if (err == null)
                                    this.LoadObjectifs(this.avDate.Date);
                            };
                        dlgMessage.OnError = this.ExceptionManager;
                        dlgMessage.Start();
                    }
                }
            }
        }
    }
}
