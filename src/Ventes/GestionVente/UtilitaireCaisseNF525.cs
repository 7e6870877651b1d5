/*
 * Cash-register utility dialog: the operator picks a sale by its debit code, either typed or
 * chosen from a waiting list, then picks an ActionF8 action to run on it. The actions are a ticket
 * reprint, a facturette or full invoice, a customer receipt note, or opening the drawer. Loading a
 * debit runs a database action that fetches the MetierDebit and any invoice already tied to its
 * sale line. ModifDebit then copies member or invoice data into the customer fields and decides
 * which controls are editable. The fields _MetierDebit, _MetierFacture, _ModifFact and _MembreOk
 * are the shared state that actionAffichage, ChangeMembreUi and vOk_Click all branch on. On
 * validation, vOk_Click checks the address with ForceMembreOk, uses CheckForFactModifs to decide
 * whether an existing invoice must be rewritten, then creates or updates the invoice and prints; a
 * separate button annuls the current invoice and prints the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using AvForm;
using AvForm.Extender;
using AvForm.HotSpot;
using AvControl;
using AvTextBox;
using AvSaisie;

using LienSGBDM;
using LienSGBDM.UIs;
using LienSGBDM.Impressions;

using LoadResources;

using Clients;
using logger;

using Garant;

using piu_Clients;
using evroBex;
using norteRo.Metier.Mouvement;
using RepGestionBase;
using VegaControl.Templates;
using VReport.Formaters;
using CustomReports;
using DesignProgress;
using IOLicence;
using VegaControl;
using RepMetier;
using TemplateObjet;
using ManagedReports.Elements;


namespace Ventes.GestionVente
{
    /// <summary>
    /// Description résumée de UtilitaireCaisse.
    /// </summary>
    public class UtilitaireCaisseNF525 : AvForm.VForm
    {
        /// <summary>
        /// Sale day the form works in: it loads debits by code or by sale line, gives the starting
        /// code on load and supplies the log message for the drawer authorization. It must be set,
        /// through the second constructor, before the form loads, since UtilitaireCaisse_Load calls
        /// CalculMaxDebit on it.
        /// </summary>
        public MetierJourneeVente _MetierJourneeVente;
        /// <summary>
        /// Debit currently loaded, or null when the code matched none; every print action refuses
        /// to go on while it is null or has no sale line number.
        /// </summary>
        public MetierDebit            _MetierDebit;
        /// <summary>
        /// Invoice already tied to the loaded debit's sale line, or null when there is none;
        /// reloaded with each debit and set to null after a cancellation.
        /// </summary>
        MetierFacture               _MetierFacture;
        /// <summary>
        /// Set by the modify-invoice button and reset to false each time a debit is loaded; while
        /// true an existing invoice is treated as editable and vOk_Click compares the fields with
        /// it through CheckForFactModifs.
        /// </summary>
        bool                        _ModifFact;
        /// <summary>
        /// True when the loaded debit belongs to a member card; it keeps member search disabled in
        /// Facture mode and makes the modify button open member-choice mode instead of manual
        /// entry. ClearMembre resets it.
        /// </summary>
        bool                          _MembreOk;

        private readonly object _Mutex = new object();

        /// <summary>
        /// Name and company last taken from a member; avRechercheAddrCli_DataValidated writes them
        /// back into the name and company boxes so picking an address does not lose them.
        /// </summary>
        private string _NomClient = "";
        private string _NomRaison = "";

        private System.ComponentModel.IContainer components;
        private AvTextBox.AvListEnum avAction;
        private VegaControl.VLabel vLabelAction;
        private VegaControl.VLabel vLabelCode;
        private VegaControl.Templates.VButtonTemplate vAnnule;
        private VegaControl.Templates.VButtonTemplate vOk;
        private VegaControl.VGroupBox vGroupBox1;
        private AvControl.ControlCode vCode ;
        private LienSGBDM.UIs.FileSchema vFamilleClient;
        private LienSGBDM.UIs.FileSchema vMembre;
        private LienSGBDM.UIs.FileSchema fAdresses;
        private VegaControl.VButton vRechercheDebit;
        private System.Windows.Forms.Label avRechMembreLabel;
        private AvTextBox.AvRechFile avRechMembre;
        private VegaControl.VTextBox vTextBoxAddr3;
        private VegaControl.VTextBox vTextBoxAddr2;
        private VegaControl.VTextBox vTextBoxAddr1;
        private AvTextBox.AvRechFile avRechFilePays;
        private VegaControl.VTextBox vTextBoxNomClient;
        private System.Windows.Forms.Label labelPays;
        private System.Windows.Forms.Label labelAddr3;
        private System.Windows.Forms.Label labelAddr2;
        private System.Windows.Forms.Label labelAddr1;
        private System.Windows.Forms.Label labelCli;
        private System.Windows.Forms.Label labelAddrCli;
        private AvTextBox.AvRecherche avRechercheAddrCli;
        private System.Windows.Forms.Label labelVille;
        private System.Windows.Forms.Label labelCodePostal;
        private VegaControl.VTextBox vTextBoxVille;
        private VegaControl.VTextBox vTextBoxCodePostal;
        private Browse.BrowseColumnHeader browseColumnHeaderLibAddr;
        private Browse.BrowseColumnHeader browseColumnHeaderAddr1;
        private Browse.BrowseColumnHeader browseColumnHeaderAddr2;
        private Browse.BrowseColumnHeader browseColumnHeaderAddr3;
        private Browse.BrowseColumnHeader browseColumnHeaderCodePostal;
        private Browse.BrowseColumnHeader browseColumnHeaderVille;
        private Browse.BrowseColumnHeader browseColumnHeaderPays;
        private VegaControl.Templates.VButtonTemplate vButtonTemplateModifyFact;
        private VegaControl.VButton vButtonCancelFact;
        private System.Windows.Forms.Label labelRaisonSociale;
        private VegaControl.VTextBox vRaisonSociale;
        private System.Windows.Forms.Label labelTVA;
        private VegaControl.VTextBox vTextBoxTVA;
        private System.Windows.Forms.Label labelSiret;
        private VegaControl.VTextBox vTextBoxSiret;
        private System.Windows.Forms.Label labelNAF;
        private VegaControl.VTextBox vTextBoxNAF;

        /// <summary>
        /// Builds the controls, then binds the action list and widens the member search query.
        /// </summary>
        public UtilitaireCaisseNF525()
        {
            // Requis pour la prise en charge du Concepteur Windows Forms
            InitializeComponent();
            // The list is filled from the enum named by this type string; vOk_Click and
            // actionAffichage cast SelectedItem back to ActionF8, so the list must stay bound to
            // that enum.
            avAction.Enumeration = "Ventes.GestionVente.ActionF8, Ventes";
            // Extra columns fetched by the member search alongside its own.
            avRechMembre.SetSqlAddColSelect("no_familleclient, ident, nom, prenom");
        }

        /// <summary>
        /// Chains to the default constructor so the controls exist before the sale day is stored.
        /// </summary>
        public UtilitaireCaisseNF525(MetierJourneeVente MetierJourneeVente)
            : this()
        {
            _MetierJourneeVente = MetierJourneeVente;
        }

        private void vAnnule_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Ticket / SansPVTicket - Réimpression du ticket (Facturette - Envoi sur le port facturette)
        /// Facture - Création ou modification de la facture puis impression
        /// BonReception - Impression du bon de réception client
        /// Tiroir - Ouverture du tiroir après autorisation
        /// </summary>
        private void vOk_Click(object sender, System.EventArgs e)
        {
            // All control values are read once here; the delegates further down work on these
            // copies rather than reading the controls again.
            var choixNoMembre = avRechMembre.Choix;
            var choixadresse = avRechercheAddrCli.Choix;
            var nomMembre = vTextBoxNomClient.Text;
            var addr1 = vTextBoxAddr1.Text;
            var addr2 = vTextBoxAddr2.Text;
            var addr3 = vTextBoxAddr3.Text;
            var codePostal = vTextBoxCodePostal.Text;
            var ville = vTextBoxVille.Text;
            var pays = avRechFilePays.Text;

            var raisonsociale = vRaisonSociale.Text;
            var NAF = vTextBoxNAF.Text;
            var siret = vTextBoxSiret.Text;
            var tva_intra = vTextBoxTVA.Text;
            var action = (ActionF8)avAction.SelectedItem;


            switch (action)
            {
                // Ticket, SansPVTicket and Facturette share one path; only Facturette creates or
                // updates an invoice, the other two only reprint the ticket.
                case ActionF8.Ticket:
                case ActionF8.SansPVTicket:
                case ActionF8.Facturette:
                    //si facture annulée ou autre on charge le MetierDebit
                    if (_MetierDebit == null || !_MetierDebit.GetLigVteNoLigVte().HasValue)
                    {
                        // Without a debit that has a sale line, a hotspot message is placed on the
                        // code field and nothing is printed.
                        new AvForm.VCtrlHotSpot(this.vCode, 150994948);
                        break;
                    }
                    bool haveToChangeFact = false;
                    if (action == ActionF8.Facturette)
                    {
                        // The address is checked only when there is no invoice yet or the invoice
                        // is being modified; an existing invoice left untouched keeps its stored
                        // data.
                        if (_MetierFacture == null || _ModifFact)
                        {
                            if (!ForceMembreOk())
                            {
                                break;
                            }
                        }
                        if (_ModifFact)
                        {
                            // Stays false unless modify mode is on and at least one field differs
                            // from the invoice; when false the code below goes through
                            // CreateOrFacture with the sale line instead of rewriting.
                            haveToChangeFact = this.CheckForFactModifs();
                        }
                    }

                    // Starts at OK so the ticket actions skip the prompt; only Facturette asks the
                    // operator to put the form in the printer, and Cancel there stops everything.
                    DialogResult ret = DialogResult.OK;

                    if (action == ActionF8.Facturette && ret == System.Windows.Forms.DialogResult.OK)
                    {
                        ret = MessageBox.Show(this.FindForm(), LoadPack.Translate("Placer la facturette dans l'imprimante et appuyer sur Ok."), LoadPack.Translate("En attente !"), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                    }


                    if (ret == System.Windows.Forms.DialogResult.OK)
                    {
                        bool printticket = false;

                        MetierDebit metierdebit = null;
                        // The code is read again because the operator may have changed it without
                        // the debit being reloaded; the delegate reloads by code only when it
                        // differs from the loaded debit's number.
                        var code = vCode.Value;
                        SGBDM.Action(this.Owner,
                            delegate (ContexteFrontEnd c)
                            {
                                if (code != this._MetierDebit.GetLigVteNDebit())
                                {
                                    metierdebit = _MetierJourneeVente.LoadNDebit(c, code);
                                }
                                else
                                {
                                    metierdebit = this._MetierDebit;
                                }

                                if (metierdebit != null)
                                {
                                    if (action == ActionF8.Facturette)
                                    {

                                        // A member counts as chosen when Choix is non-null,
                                        // non-empty and not "0"; then the invoice is tied to that
                                        // member number.
                                        if (choixNoMembre != null && choixNoMembre != "" && choixNoMembre != "0")
                                        {
                                            if (haveToChangeFact)
                                            {
                                                // Modification reloads the invoice by its number in
                                                // editable form, sets the member, applies the chosen
                                                // address if any, and saves.
                                                this._MetierFacture = MetierFacture.ModifyFromNoFacture(c, _MetierFacture.GetFactureNoFacture().ToString());
                                                this._MetierFacture.SetFactureNoMembre(long.Parse(choixNoMembre));
                                                // The address is applied only under the same
                                                // non-empty, non-"0" rule used for the member.
                                                if (choixadresse != null && choixadresse != "" && choixadresse != "0")
                                                {
                                                    this._MetierFacture.SetAcFromAdresses(c, long.Parse(choixadresse));
                                                }
                                                this._MetierFacture.Sauvegarde(c, true);
                                            }
                                            else
                                            {
                                                // New invoice built from the sale line with the
                                                // member number and every typed field.
                                                this._MetierFacture = MetierFacture.CreateOrFacture(c, metierdebit.GetLigVteNoLigVte()?.ToString(), true, choixNoMembre, nomMembre, addr1, addr2, addr3, ville, codePostal, pays, raisonsociale, NAF, siret, tva_intra);
                                            }
                                        }
                                        else
                                        {
                                            if (haveToChangeFact)
                                            {
                                                // Without a member, each customer field is copied
                                                // onto the invoice one by one before saving, since
                                                // there is no address record to apply.
                                                this._MetierFacture = MetierFacture.ModifyFromNoFacture(c, _MetierFacture.GetFactureNoFacture().ToString());
                                                this._MetierFacture.SetFactureAcNom(nomMembre);
                                                this._MetierFacture.SetFactureAcAddr1(addr1);
                                                this._MetierFacture.SetFactureAcAddr2(addr2);
                                                this._MetierFacture.SetFactureAcAddr3(addr3);
                                                this._MetierFacture.SetFactureAcVille(ville);
                                                this._MetierFacture.SetFactureAcCodePoste(codePostal);
                                                this._MetierFacture.SetFactureAcPays(pays);
                                                this._MetierFacture.SetFactureAcRaisonSociale(raisonsociale);
                                                this._MetierFacture.SetFactureAcCodeNaf(NAF);
                                                this._MetierFacture.SetFactureAcSiret(siret);
                                                this._MetierFacture.SetFactureAcTvaintra(tva_intra);
                                                this._MetierFacture.Sauvegarde(c, true);
                                            }
                                            else
                                            {
                                                this._MetierFacture = MetierFacture.CreateOrFacture(c, metierdebit.GetLigVteNoLigVte()?.ToString(), nomMembre, addr1, addr2, addr3, ville, codePostal, pays, raisonsociale, NAF, siret, tva_intra, true);
                                            }
                                        }

                                        //imprimer la facturette
                                        if (this._MetierFacture != null)
                                        {
                                            // The facturette goes to its port only when an invoice
                                            // came back from the steps above.
                                            ImpressionDirect.ParamIDirect.OptionIDirect.PortFacturette.PrintFacturette(c, metierdebit, _MetierFacture);
                                        }

                                    }
                                    else
                                    {
                                        // Ticket printing is deferred to the end delegate, after
                                        // this database action finishes.
                                        printticket = true;
                                    }
                                }
                            },
                            delegate (DesignProgress.Traitment t)
                            {
                                // The debit actually used is stored so a later validation compares
                                // the code against it.
                                this._MetierDebit = metierdebit;
                                if (printticket)
                                {
                                    var force  = false;
                                    // When the ticket port is virtual and the sale was sent by
                                    // e-mail, the operator is asked whether to print on paper; the
                                    // answer is passed on as the force flag.
                                    if (ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.IsVirtuel
                                        && metierdebit.IsPostEMail)
                                    {
                                        DialogResult result = MessageBox.Show(this.FindForm(),
                                        LoadPack.Translate("Voulez-vous imprimer physiquement le ticket?"),
                                        LoadPack.Translate("Demande de ré-impression !"),
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Asterisk);
                                        force = result == DialogResult.Yes;
                                    }
                                    // Printing runs as its own database action; the third argument
                                    // tells PrintTicket whether this is the SansPVTicket variant.
                                    SGBDM.Action(this.Owner,
                                        delegate (ContexteFrontEnd c2)
                                        {
                                            ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.PrintTicket(c2, metierdebit, action == ActionF8.SansPVTicket, force);
                                        }, null, null, "");
                                }

                                // The form closes once this end delegate runs, whether or not a
                                // ticket or facturette was printed, including when the code
                                // matched no debit.
                                this.Close();
                            },
                            delegate (DesignProgress.Traitment t, Exception error)
                            {
                                // A UEG_Exception with this error id is turned into a readable
                                // message and reported as handled; any other error returns false
                                // and is left to SGBDM.Action.
                                if (error is UEG_Exception && ((UEG_Exception)error).UError.IdErr == 16777378)
                                {
                                    MessageBox.Show(this, LoadPack.Translate("Impossible de générer une facture pour une vente sans article ou sans adresse complétée !"), LoadPack.Translate("Erreur"));
                                    return true;
                                }
                                return false;
                            },
                            "");
                    }

                    break;
                // Full invoice: same debit and address checks as the facturette, but the invoice
                // is rendered as reports through the reporter.
                case ActionF8.Facture:
                    //si facture annulée ou autre on charge le MetierDebit
                    if (_MetierDebit == null || !_MetierDebit.GetLigVteNoLigVte().HasValue)
                    {
                        new AvForm.VCtrlHotSpot(this.vCode, 150994948);
                        break;
                    }

                    if (_MetierFacture == null || _ModifFact)
                    {
                        if (!ForceMembreOk())
                        {
                            break;
                        }
                    }

                    // True only in modify mode with at least one field differing from the stored
                    // invoice.
                    bool haveToChangeFact2 = false;
                    if (_ModifFact)
                    {
                        haveToChangeFact2 = this.CheckForFactModifs();
                    }

                    // The launcher builds the printable result; the second callback closes the
                    // form after printing, the third maps known errors to messages.
                    VReporter.LoadPrintEnvAndLaunch(
                        this,
                        (ctx) =>  //launcher
                        {
                            // Unlike the facturette path, a modification with a member copies
                            // every typed field as well as the member number and does not look up
                            // the chosen address.
                            if (choixNoMembre != null && choixNoMembre != "" && choixNoMembre != "0")
                            {
                                if (haveToChangeFact2)
                                {
                                    this._MetierFacture = MetierFacture.ModifyFromNoFacture(ctx, _MetierFacture.GetFactureNoFacture().ToString());
                                    this._MetierFacture.SetFactureNoMembre(long.Parse(choixNoMembre));
                                    this._MetierFacture.SetFactureAcNom(nomMembre);
                                    this._MetierFacture.SetFactureAcAddr1(addr1);
                                    this._MetierFacture.SetFactureAcAddr2(addr2);
                                    this._MetierFacture.SetFactureAcAddr3(addr3);
                                    this._MetierFacture.SetFactureAcVille(ville);
                                    this._MetierFacture.SetFactureAcCodePoste(codePostal);
                                    this._MetierFacture.SetFactureAcPays(pays);
                                    this._MetierFacture.SetFactureAcRaisonSociale(raisonsociale);
                                    this._MetierFacture.SetFactureAcCodeNaf(NAF);
                                    this._MetierFacture.SetFactureAcSiret(siret);
                                    this._MetierFacture.SetFactureAcTvaintra(tva_intra);
                                    this._MetierFacture.Sauvegarde(ctx, true);
                                }
                                else
                                {
                                    // Built from _MetierDebit as loaded; this path does not reload
                                    // the debit from the code box.
                                    this._MetierFacture = MetierFacture.CreateOrFacture(ctx, _MetierDebit.GetLigVteNoLigVte()?.ToString(), true, choixNoMembre, nomMembre, addr1, addr2, addr3, ville, codePostal, pays, raisonsociale, NAF, siret, tva_intra);
                                }

                            }
                            else
                            {
                                if (haveToChangeFact2)
                                {
                                    this._MetierFacture = MetierFacture.ModifyFromNoFacture(ctx, _MetierFacture.GetFactureNoFacture().ToString());
                                    this._MetierFacture.SetFactureAcNom(nomMembre);
                                    this._MetierFacture.SetFactureAcAddr1(addr1);
                                    this._MetierFacture.SetFactureAcAddr2(addr2);
                                    this._MetierFacture.SetFactureAcAddr3(addr3);
                                    this._MetierFacture.SetFactureAcVille(ville);
                                    this._MetierFacture.SetFactureAcCodePoste(codePostal);
                                    this._MetierFacture.SetFactureAcPays(pays);
                                    this._MetierFacture.SetFactureAcRaisonSociale(raisonsociale);
                                    this._MetierFacture.SetFactureAcCodeNaf(NAF);
                                    this._MetierFacture.SetFactureAcSiret(siret);
                                    this._MetierFacture.SetFactureAcTvaintra(tva_intra);
                                    this._MetierFacture.Sauvegarde(ctx, true);
                                }
                                else
                                {
                                    this._MetierFacture = MetierFacture.CreateOrFacture(ctx, _MetierDebit.GetLigVteNoLigVte()?.ToString(), nomMembre, addr1, addr2, addr3, ville, codePostal, pays, raisonsociale, NAF, siret, tva_intra, true);
                                }
                            }

                            if (this._MetierFacture != null)
                            {
                                bool options = false;
                                // GetFacturesReports may set options through ref; it joins
                                // isolated mode and school mode in choosing the formatter setting.
                                CustomReport[] reports = MetierFacture.GetFacturesReports(ctx, new string[] { _MetierFacture.GetFactureNoFacture().ToString() }, ref options);

                                if (reports != null && reports.Length > 0)
                                {
                                    CustomReportFormater impreports = new CustomReportFormater(ctx.IsolatedMode || ctx.ModeEcoleCaisse || options);

                                    // Each report renders into the same formatter, which is what
                                    // the launcher returns to the reporter.
                                    foreach (var rep in reports)
                                    {
                                        rep.RenderInto(ctx, impreports);
                                    }
                                    return impreports;

                                }
                            }
                            else
                            {
                                // No invoice came back: this error id is caught by the error
                                // callback below, which shows the message.
                                throw new logger.UEG_Exception(16777378);
                            }

                            // Reached when the invoice produced no report; the launcher then
                            // returns nothing to print.
                            return null;
                        },
                        () => this.Close(),
                        (e2) =>
                        {
                            // Same error id as thrown above; the message here also mentions a
                            // cancelled sale. Other errors are reported as not handled.
                            if (e2 is UEG_Exception && ((UEG_Exception)e2).UError.IdErr == 16777378)
                            {
                                MessageBox.Show(this, LoadPack.Translate("Impossible de générer une facture pour une vente sans article, sans adresse complétée, ou annulée !"), LoadPack.Translate("Erreur"));
                                return true;
                            }
                            return false;
                        }); //error

                    break;
                case ActionF8.BonReception:

                    //si facture annulée ou autre on charge le MetierDebit
                    if (_MetierDebit == null || !_MetierDebit.GetLigVteNoLigVte().HasValue)
                    {
                        // Receipt note needs a debit with a sale line, like the other print
                        // actions.
                        new AvForm.VCtrlHotSpot(this.vCode, 150994948);
                        break;
                    }

                    VReporter.LoadPrintEnvAndLaunch(
                        this,
                    (ctx) =>  //launcher
                    {
                        // Report named BON_RECEPTION_CLIENT, given the sale line number as its
                        // only key.
                        CustomReport report = new CustomReport(ctx, "BON_RECEPTION_CLIENT");
                        return report.BuildAndRender(ctx, null, null, null, false, new string[] { _MetierDebit.GetLigVteNoLigVte()?.ToString() });

                    },
                        () => this.Close(),
                        null); //error

                    break;

                // Drawer opening needs no debit; Autorisation checks the user right or the
                // supervisor right, and only on grant opens the drawer and closes the form.
                case ActionF8.Tiroir:
                    VBVerrouNext.Autorisation(
                        new ContexteFrontEnd(new DesignProgress.Traitment()),
                        CSTRights.U_OUVRIRTIROIR,
                        CSTRights.U_OUVRIRTIROIRSUPERVISEUR,
                        this.FindForm(),
                        _MetierJourneeVente.GetUMsgLogEntVte(),
                        delegate
                        {
                            SGBDM.Action(this.Owner,
                                delegate (ContexteFrontEnd c)
                                {
                                    ImpressionDirect.ParamIDirect.OptionIDirect.PortTiroir.OpenTiroir(c);
                                },
                                delegate (DesignProgress.Traitment t)
                                {
                                    this.Close();
                                }, null, "");
                        },
                        null);
                    break;
            }
        }

        /// <summary>
        /// Returns whether the customer data is complete enough for an invoice, placing a hotspot
        /// on a field when it is not. With a member chosen, postal code, city, country (ChoixNo
        /// &gt; 0) and name must all be filled, otherwise the member search gets the message.
        /// Without a member the same four pass at once; failing that, a name or company is
        /// required, a company also needs TVA and address 1, then postal code, city and country are
        /// checked in that order. Example: no member, company "X", TVA empty gives a hotspot on TVA
        /// and false.
        /// </summary>
        private bool ForceMembreOk()
        {
            //si selection d'un client pas d'ouverture de la fenetre d'infos membres
            if (avRechMembre.Choix != null && avRechMembre.Choix != "" && avRechMembre.Choix != "0")
            {
                if (vTextBoxCodePostal.Text != ""
                    && vTextBoxVille.Text != ""
                    && avRechFilePays.ChoixNo > 0
                    && vTextBoxNomClient.Text != "")
                {
                    return true;
                }
                else
                {
                    new VCtrlHotSpot(this.avRechMembre,
                        LoadPack.Translate("Informations manquantes"),
                        LoadPack.Translate("Adresse du client incomplète, veuillez compléter l'adresse du client avant de continuer !"),
                        VCtrlHotSpotMode.Confirm);
                    return false;
                }
            }
            else
            {
                if (vTextBoxCodePostal.Text != ""
                    && vTextBoxVille.Text != ""
                    && avRechFilePays.ChoixNo > 0
                    && vTextBoxNomClient.Text != "")
                {
                    return true;
                }
                else
                {
                    if (avRechMembre.Choix != null && avRechMembre.Choix != "" && avRechMembre.Choix != "0")
                    {
                        new VCtrlHotSpot(this.avRechMembre,
                            LoadPack.Translate("Informations manquantes"),
                            LoadPack.Translate("Adresse du client incomplète, veuillez compléter l'adresse du client avant de continuer !"),
                            VCtrlHotSpotMode.Confirm);
                        return false;
                    }
                    else
                    {
                        // Trim is used only here, so a name or company of spaces counts as empty
                        // for this check but not for the others.
                        if (vTextBoxNomClient.Text.Trim() == "" && vRaisonSociale.Text.Trim() == "")
                        {
                            new VCtrlHotSpot(this.vTextBoxNomClient, 150994945);
                            return false;
                        }

                        // A company invoice needs an intra-community VAT number and a first
                        // address line on top of the common fields.
                        if (vRaisonSociale.Text.Trim() != "")
                        {
                            if (vTextBoxTVA.Text == "")
                            {
                                new VCtrlHotSpot(this.vTextBoxTVA, 150995098);
                                return false;
                            }
                            if (vTextBoxAddr1.Text == "")
                            {
                                new VCtrlHotSpot(this.vTextBoxAddr1, 150995098);
                                return false;
                            }
                        }
                        // The first empty field in this order gets the hotspot; the later ones are
                        // not reached.
                        if (vTextBoxCodePostal.Text == "")
                        {
                            new VCtrlHotSpot(this.vTextBoxCodePostal, 150994945);
                            return false;
                        }
                        if (vTextBoxVille.Text == "")
                        {
                            new VCtrlHotSpot(this.vTextBoxVille, 150994945);
                            return false;
                        }
                        if (avRechFilePays.ChoixNo <= 0)
                        {
                            new VCtrlHotSpot(this.avRechFilePays, 150994945);
                            return false;
                        }

                        return true;
                    }
                }
            }   
        }

        /// <summary>
        /// on vérif si il y a eu des modifs pour modifier ou non la facture
        /// </summary>
        private bool CheckForFactModifs()
        {
            // Member check runs only when the search has a Choix. An invoice without a member
            // changes when a member number above 0 is chosen; one with a member changes when the
            // choice drops to 0 or below or differs as text, for example stored 12 against Choix
            // "15". The field checks below then compare each text box with the stored value by
            // exact string equality, so case or spacing differences also count as a change. The
            // first difference returns true.
            if(avRechMembre.Choix != null && avRechMembre.Choix != "")
            {
                if(!_MetierFacture.GetFactureNoMembre().HasValue)
                {
                    //si ancien choix vide alors que nouveau remplis, modif
                    if (avRechMembre.ChoixNo > 0)
                    {
                        return true;
                    }
                }
                else
                {
                    //on chekc si le membre choisi est different
                    if (avRechMembre.ChoixNo <= 0)
                    {
                        return true;
                    }
                    else
                    {
                        if( avRechMembre.Choix != _MetierFacture.GetFactureNoMembre().ToString())
                        {
                            return true;
                        }
                    }
                }
            }

            //les check sur adresses
            if (vTextBoxAddr1.Text != _MetierFacture.GetFactureAcAddr1())
            {
                return true;
            }
            if (vTextBoxAddr2.Text != _MetierFacture.GetFactureAcAddr2())
            {
                return true;
            }
            if (vTextBoxAddr3.Text != _MetierFacture.GetFactureAcAddr3())
            {
                return true;
            }
            if (vTextBoxCodePostal.Text != _MetierFacture.GetFactureAcCodePoste())
            {
                return true;
            }
            if (vTextBoxVille.Text != _MetierFacture.GetFactureAcVille())
            {
                return true;
            }
            // Country is compared by its displayed text, since the invoice keeps the country as
            // text.
            if (avRechFilePays.Text != _MetierFacture.GetFactureAcPays())
            {
                return true;
            }
            if (vTextBoxNomClient.Text != _MetierFacture.GetFactureAcNom())
            {
                return true;
            }
            if (vRaisonSociale.Text != _MetierFacture.GetFactureAcRaisonSociale())
            {
                return true;
            }
            if (vTextBoxNAF.Text != _MetierFacture.GetFactureAcCodeNaf())
            {
                return true;
            }
            if (vTextBoxSiret.Text != _MetierFacture.GetFactureAcSiret())
            {
                return true;
            }
            if (vTextBoxTVA.Text != _MetierFacture.GetFactureAcTvaintra())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resets every customer field and the member search; FixedAdresse(0) narrows address
        /// search to member 0 and the country goes back to the user's default. _MembreOk is cleared
        /// so member mode is no longer forced.
        /// </summary>
        private void ClearMembre()
        {
            _MembreOk = false;

            avRechMembre.ResetObject();
            avRechercheAddrCli.ResetObject();
            FixedAdresse(0);
            
            vTextBoxNomClient.Text = "";

            vTextBoxAddr1.Text = "";
            vTextBoxAddr2.Text = "";
            vTextBoxAddr3.Text = "";
            vTextBoxCodePostal.Text = "";
            vTextBoxVille.Text = "";

            vRaisonSociale.Text = "";
            vTextBoxNAF.Text = "";
            vTextBoxSiret.Text = "";
            vTextBoxTVA.Text = "";
            //Pays par defaut
            avRechFilePays.Choix = Parametre.CurrentUser.Params.LocalComportement.PaysDefaut;
        }

        /// <summary>
        /// Sets the default country, applies the display rules for the selected action, then
        /// computes a starting code as CalculMaxDebit minus 16384 (20000 would give 3616).
        /// vCode_Validated is called directly because setting Value from code does not raise
        /// Validated, which WinForms raises only on leaving the control.
        /// </summary>
        private void UtilitaireCaisse_Load(object sender, System.EventArgs e)
        {
            avRechFilePays.Choix = Parametre.CurrentUser.Params.LocalComportement.PaysDefaut;
            actionAffichage();
            long code = 0;
            SGBDM.Action(this.FindForm(),
                (c) => { code = _MetierJourneeVente.CalculMaxDebit(c) - 16384; },
                (t) =>
                {
                    vCode.Value = code;
                    vCode_Validated(vCode, EventArgs.Empty);
                });
        }

        /// <summary>
        /// Display rules depend on the action, so they are reapplied on each selection change.
        /// </summary>
        private void avAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            actionAffichage();
        }

        #region Action Affichage
        /// <summary>
        /// Hides the modify and cancel buttons, then sets member search per action. In Facture
        /// mode, with no invoice or in modify mode, search is open unless the debit is a member
        /// debit. With an untouched existing invoice, search stays closed and the buttons appear
        /// only for users holding U_MODIFIERFACTURE. Facturette, Ticket, BonReception and every
        /// other action keep search disabled; the label follows the search state.
        /// </summary>
        private void actionAffichage()
        {
            vButtonTemplateModifyFact.Visible = false;
            vButtonCancelFact.Visible = false;

            switch ((ActionF8)avAction.SelectedItem)
            {
                case ActionF8.Ticket:
                    avRechMembre.Enabled = false;
                    break;

                case ActionF8.Facture:
                    if (_MetierFacture == null || _ModifFact)
                    {
                        if (!_MembreOk)
                        {
                            avRechMembre.Enabled = true;
                        }
                        else
                        {
                            avRechMembre.Enabled = false;
                        }
                    }
                    else
                    {
                        avRechMembre.Enabled = false;
                        //ca me droit de modifier une facture deja créé
                        if (SGBDM.Replicateur.CurrentRights.ContainsAll(new CSTRights[] { (CSTRights)CSTRights.U_MODIFIERFACTURE }))
                        {
                            vButtonTemplateModifyFact.Visible = true;
                            vButtonCancelFact.Visible = true;
                        }
                    }
                    break;

                case ActionF8.BonReception:
                    avRechMembre.Enabled = false;
                    break;

                default:
                    avRechMembre.Enabled = false;
                    break;
            }

            avRechMembreLabel.Enabled = avRechMembre.Enabled;
        }
        #endregion

        #region Controle
        #region vCode_Validated - Fevalidation du code debit
        /// <summary>
        /// Reloads only when nothing is loaded or the typed code differs, so leaving the box
        /// unchanged keeps the current state, including modify mode. The work delegate loads the
        /// debit by code, then looks up an invoice number for its sale line, where "" means none.
        /// The end delegate resets modify mode, stores both objects and refreshes the form through
        /// ModifDebit; a code matching no debit leaves both null and ModifDebit clears the customer
        /// fields.
        /// </summary>
        private void vCode_Validated(object sender, EventArgs e)
        {
            if(this._MetierDebit == null || this._MetierDebit.GetLigVteNDebit() != vCode.Value)
            {
                var code = vCode.Value;
                MetierDebit metierdebit = null;
                MetierFacture metierfacture = null;

                SGBDM.Action(this.FindForm(),
                    delegate (ContexteFrontEnd c)
                    {
                        metierdebit = _MetierJourneeVente.LoadNDebit(c, code);

                        if(metierdebit != null)
                        {
                            var noFact = MetierFacture.GetNoFactureFromLigVte(c, metierdebit.GetLigVteNoLigVte()?.ToString(), true);
                            if (noFact != "")
                            {
                                metierfacture = MetierFacture.LoadFromNoFacture(c, noFact);
                            }
                            else
                            {
                                metierfacture = null;
                            }
                        }

                    },
                    delegate (DesignProgress.Traitment t)
                    {
                        _ModifFact = false;
                        _MetierDebit = metierdebit;
                        _MetierFacture = metierfacture;
                        ModifDebit();
                    });
            }
        }
        #endregion

        #region ModifDebit - Modif du debit
        /// <summary>
        /// Fills the form from _MetierDebit and _MetierFacture. Member card data is written first,
        /// then invoice data overwrites it when an invoice exists, so the stored invoice wins.
        /// </summary>
        private void ModifDebit()
        {
            vButtonTemplateModifyFact.Visible = false;
            vButtonCancelFact.Visible = false;

            if (_MetierDebit != null)
            {
                // The code box is rewritten with the debit's own number unless the debit is still
                // being created.
                if (!_MetierDebit.IsCreation())
                {
                    vCode.Value = System.Convert.ToInt64(_MetierDebit.GetLigVteNDebit());
                }


                if (_MetierDebit.IsMembre())
                {
                    _MembreOk = true;
                    avRechMembre.NextGenChoix = _MetierDebit.MetierCarteClient.GetCarteClientNoMembre();
                    // The name is built as the upper-cased last name, one space, then the first
                    // name passed through UcFirst; it is also cached in _NomClient.
                    vTextBoxNomClient.Text = _NomClient = _MetierDebit.MetierCarteClient.GetMembreNom().ToUpper() + " " + TemplateObjet.API.FormatString.UcFirst(_MetierDebit.MetierCarteClient.GetMembrePrenom());

                    //soit on a membre avec raison sociale : on prend la raison sociale du membre
                    vRaisonSociale.Text = _NomRaison = _MetierDebit.MetierCarteClient.GetMembreRaisonSocial();

                    //on fixe la recherche adresse
                    FixedAdresse((long)_MetierDebit.MetierCarteClient.GetCarteClientNoMembre());
                }
                else
                {
                    ClearMembre();
                }

                //s'il y a deja une facture de faite on prends les infos deja saisie
                
                if (_MetierFacture != null)
                {
                    // Modify and cancel buttons appear only in Facture or Facturette mode and only
                    // with the U_MODIFIERFACTURE right.
                    if ((ActionF8)avAction.SelectedItem == ActionF8.Facture || (ActionF8)avAction.SelectedItem == ActionF8.Facturette)
                    {
                        if (SGBDM.Replicateur.CurrentRights.ContainsAll(new CSTRights[] { (CSTRights)CSTRights.U_MODIFIERFACTURE }))
                        {
                            vButtonTemplateModifyFact.Visible = true;
                            vButtonCancelFact.Visible = true;

                            // For a member debit the address search is reopened so a modification
                            // can pick another address.
                            if (_MembreOk)
                            {
                                avRechercheAddrCli.Enabled = true;
                            }
                        }
                    }
                    // With an invoice the member cannot be changed from the search field until
                    // modify mode is entered.
                    avRechMembre.Enabled = false;

                    vTextBoxAddr1.Text = _MetierFacture.GetFactureAcAddr1();
                    vTextBoxAddr2.Text = _MetierFacture.GetFactureAcAddr2();
                    vTextBoxAddr3.Text = _MetierFacture.GetFactureAcAddr3();

                    vRaisonSociale.Text = _MetierFacture.GetFactureAcRaisonSociale();
                    vTextBoxNAF.Text = _MetierFacture.GetFactureAcCodeNaf();
                    vTextBoxSiret.Text = _MetierFacture.GetFactureAcSiret();
                    vTextBoxTVA.Text = _MetierFacture.GetFactureAcTvaintra(); 

                    vTextBoxCodePostal.Text = _MetierFacture.GetFactureAcCodePoste();
                    vTextBoxVille.Text = _MetierFacture.GetFactureAcVille();
                    vTextBoxNomClient.Text = _MetierFacture.GetFactureAcNom();

                    // The invoice keeps the country as text, so it is fixed with key "0" and that
                    // text rather than a country number.
                    avRechFilePays.FixeValeur("0", _MetierFacture.GetFactureAcPays());
                    avRechFilePays.InitText(_MetierFacture.GetFactureAcPays());

                    // GetFactureNoMembre is boxed here; null means the invoice has no member, so
                    // member search shows "0" with the invoice name and addresses are narrowed to
                    // member 0.
                    object noMembreObj = _MetierFacture.GetFactureNoMembre();
                    if (noMembreObj != null)
                    {
                        long noMembre = (long)noMembreObj;
                        this.avRechMembre.FixeValeur(noMembre.ToString(), _MetierFacture.GetFactureAcNom());
                        this.FixedAdresse(noMembre);
                    }
                    else
                    {
                        this.FixedAdresse(0);
                        this.avRechMembre.FixeValeur("0", _MetierFacture.GetFactureAcNom());
                    }

                    // Existing invoice: customer fields become read-only, and address search stays
                    // open only in modify mode.
                    ChangeMembreUi(false);
                }
                else
                {
                    // No invoice: a non-member debit gets manual entry and an open member search;
                    // a member debit is locked to member mode.
                    if (!_MetierDebit.IsMembre())
                    {
                        avRechMembre.Enabled = true;
                        ChangeMembreUi(true);
                    }
                    else
                    {
                        avRechMembre.Enabled = false;
                        ChangeMembreUi(false);
                    }
                }
            }
            else
            {
                ClearMembre();
            }
        }
        #endregion
        #region
        /// <summary>
        /// Opens the waiting-debit list owned by this form; SendKeys.Flush first processes pending
        /// keystrokes. When the list hands control back with a chosen No_LigVte, the member is
        /// cleared and the debit is loaded by sale line number with LoadDebit, not by code. The
        /// invoice lookup and end steps then match vCode_Validated, and if nothing was chosen the
        /// form is left as it was.
        /// </summary>
        private void vRechercheDebit_Click(object sender, EventArgs e)
        {
            SendKeys.Flush();
            ListeDebitAttenteNF525 ListeDebitAttente = new ListeDebitAttenteNF525(_MetierJourneeVente, false);//il faut qq uils soitn apres heure deb
            ListeDebitAttente.ApresParentReactive += delegate(object s, EventArgs arg)
            {
                if (ListeDebitAttente.No_LigVte != null)
                {
                    //clear le membre
                    ClearMembre();

                    MetierDebit metierdebit = null;
                    MetierFacture metierfacture = null;

                    SGBDM.Action(this.FindForm(),
                        delegate (ContexteFrontEnd c)
                        {
                            metierdebit = _MetierJourneeVente.LoadDebit(c, System.Convert.ToInt64(ListeDebitAttente.No_LigVte));

                            if (metierdebit != null)
                            {
                                var noFact = MetierFacture.GetNoFactureFromLigVte(c, metierdebit.GetLigVteNoLigVte()?.ToString(), true);
                                if (noFact != "")
                                {
                                    metierfacture = MetierFacture.LoadFromNoFacture(c, noFact);
                                }
                                else
                                {
                                    metierfacture = null;
                                }
                            }

                        },
                        delegate (DesignProgress.Traitment t)
                        {
                            _ModifFact = false;
                            _MetierDebit = metierdebit;
                            _MetierFacture = metierfacture;
                            ModifDebit();
                        });
                }
            };
            ListeDebitAttente.ShowOwned(this.FindForm());
        }
#endregion
        /// <summary>
        /// si manual == true on est en mode de saisie manuel de l'adresse du membre (ex : cas ou l'ecran est appelé par le jet on click ou F7)
        /// si manual == false on en mode de choix du membre
        /// </summary>
        private void ChangeMembreUi(bool Manual)
        {
            // Manual mode opens every customer field and closes address search. Member mode closes
            // the fields, and opens address search only when there is no invoice or the invoice is
            // being modified.
            if (Manual)
            {
                avRechercheAddrCli.Enabled = false;

                vTextBoxNomClient.Enabled = true;
                vTextBoxAddr1.Enabled = true;
                vTextBoxAddr2.Enabled = true;
                vTextBoxAddr3.Enabled = true;
                vTextBoxCodePostal.Enabled = true;
                vTextBoxVille.Enabled = true;
                vRaisonSociale.Enabled = true;
                vTextBoxNAF.Enabled = true;
                vTextBoxSiret.Enabled = true;
                vTextBoxTVA.Enabled = true;
                avRechFilePays.Enabled = true;
            }
            else
            {
                //si la facture existe deja on accepte de voir les infos du membre choisit
                if (_MetierFacture == null || _ModifFact)
                {
                    avRechercheAddrCli.Enabled = true;
                }

                vTextBoxNomClient.Enabled = false;
                vTextBoxAddr1.Enabled = false;
                vTextBoxAddr2.Enabled = false;
                vTextBoxAddr3.Enabled = false;
                vTextBoxCodePostal.Enabled = false;
                vTextBoxVille.Enabled = false;
                vRaisonSociale.Enabled = false;
                avRechFilePays.Enabled = false;
                vTextBoxNAF.Enabled = false;
                vTextBoxSiret.Enabled = false;
                vTextBoxTVA.Enabled = false;
            }

        }

        /// <summary>
        /// Narrows the address search to addresses owned by the member directly or by the member's
        /// family client; 0 is passed when there is no member. The same condition goes into
        /// SqlAddWhere and, prefixed with AND, into SQLAddCondition, so both must be kept in step.
        /// </summary>
        private void FixedAdresse(long no_membre)
        {
            avRechercheAddrCli.Filtre = no_membre;

            avRechercheAddrCli.SqlAddTable = "adresses LEFT JOIN pays USING(no_pays)";

            avRechercheAddrCli.SqlAddWhere = string.Format("(adresses.no_membre = {0}) OR adresses.no_adresses in (SELECT no_adresses FROM familleclient LEFT JOIN membre USING(no_familleclient) WHERE no_membre = {0})",
            no_membre);

            avRechercheAddrCli.SQLAddCondition = string.Format("AND ((adresses.no_membre = {0}) OR adresses.no_adresses in (SELECT no_adresses FROM familleclient LEFT JOIN membre USING(no_familleclient) WHERE no_membre = {0}))",
                no_membre);
        }
        #endregion


        #region avRechMembre - Choix/Fixe
        /// <summary>
        /// A non-zero ChoixNo switches to member mode, takes the name from the search text, narrows
        /// addresses, then loads the family address number and the client record. The end delegate
        /// selects that address and fills company, NAF, SIRET and TVA from the client, caching the
        /// company in _NomRaison. A zero choice clears both cached names and returns to manual
        /// entry.
        /// </summary>
        private void avRechMembre_DataValidated(object sender, EventArgs e)
        {
            //si il y a un choix de membre on affiche les infos membres
            if (avRechMembre.ChoixNo != 0)
            {
                ChangeMembreUi(false);

                long no_membre = avRechMembre.ChoixNo;

                _NomClient = avRechMembre.vSaisieText.Text;
                vTextBoxNomClient.Text = _NomClient;

                this.FixedAdresse(no_membre);

                //on recup les infos perso du client
                long no_adresse = 0;
                MetierClient metierClient = null;
                SGBDM.Action(this.FindForm(),
                    delegate (ContexteFrontEnd c)
                    {
                        // The family's address number comes from the first column of this query
                        // and is cast straight to long.
                        no_adresse = (long)c.SQLReader(string.Format("SELECT no_adresses FROM familleclient LEFT JOIN membre USING(no_familleclient) WHERE no_membre = {0}", no_membre));
                        metierClient = MetierClient.LoadFromClient(c, no_membre);
                    },
                    delegate (DesignProgress.Traitment t)
                    {
                        avRechercheAddrCli.ResetObject();
                        avRechercheAddrCli.ChoixNo = no_adresse;

                        vTextBoxNAF.Text = metierClient.GetMembreNAF();
                        vTextBoxSiret.Text = metierClient.GetMembreSIRET();
                        vTextBoxTVA.Text = metierClient.GetMembreTVAIntra();
                        vRaisonSociale.Text = metierClient.GetMembreRaisonSocial();
                        _NomRaison = metierClient.GetMembreRaisonSocial();
                    });
            }
            else
            {
                _NomClient = "";
                _NomRaison = "";
                ChangeMembreUi(true);
            }
        }

        /// <summary>
        /// A picked address fills the fields only when there is no invoice or the invoice is being
        /// modified. The address record is loaded in a Traitment; on success the cached name and
        /// company are restored, then the address lines, postal code, city and country number are
        /// set.
        /// </summary>
        private void avRechercheAddrCli_DataValidated(object sender, EventArgs e)
        {
            if (avRechercheAddrCli.ChoixNo != 0)
            {
                //on update les adresse que s'il n'y a pas de facture ou si l'on modif la facture
                if (_MetierFacture == null || _ModifFact)
                {
                    string noAddr = avRechercheAddrCli.Choix;

                    MetierAdresses ma = null;

                    new DesignProgress.Traitment()
                    .OnDo(delegate (DesignProgress.Traitment source, ProgressStats stats)
                    {
                        ContexteFrontEnd c = new ContexteFrontEnd(source);

                        ma = MetierAdresses.LoadFromAdresses(c, Convert.ToInt64(noAddr));
                    })
                    .OnEnd(delegate (DesignProgress.Traitment Source, Exception Error, ref bool Handled)
                    {
                        if (Error == null)
                        {
                            vTextBoxNomClient.Text = _NomClient;
                            vRaisonSociale.Text = _NomRaison;

                            vTextBoxAddr1.Text = ma.GetAdressesAdresse1();
                            vTextBoxAddr2.Text = ma.GetAdressesAdresse2();
                            vTextBoxAddr3.Text = ma.GetAdressesAdresse3();
                            vTextBoxCodePostal.Text = ma.GetAdressesCodePostal();
                            vTextBoxVille.Text = ma.GetAdressesVille();
                            avRechFilePays.ChoixNo = ma.GetAdressesNoPays().Value;
                        }
                    }).BeginExecute(this.FindForm());
                }

            }
        }

        /// <summary>
        /// A selected member forces member mode. Without a selection, manual mode returns only when
        /// no invoice exists, so an invoice's read-only fields stay locked.
        /// </summary>
        private void avRechMembre_DataChanged(object sender, EventArgs e)
        {
            if(avRechMembre.IsSelect())
            {
                ChangeMembreUi(false);
            }
            else
            {
                if(_MetierFacture == null)
                {
                    ChangeMembreUi(true);
                }
            }
        }

        #endregion

        /// <summary>
        /// Turns on modify mode, reapplies the display rules, then opens member-choice mode for a
        /// member debit or manual entry otherwise.
        /// </summary>
        private void vButtonTemplateModifyFact_Click(object sender, EventArgs e)
        {
            this._ModifFact = true;
            this.actionAffichage();
            this.ChangeMembreUi(!_MembreOk);
        }

        /// <summary>
        /// Annuls the current invoice and prints the result. The launcher lh reads noCancelFact
        /// through the closure, so it sees the number set in the processing delegate.
        /// </summary>
        private void vButtonCancelFact_Click(object sender, EventArgs e)
        {
            string noCancelFact = "";

            VReporter.LaunchHandler lh = (ctx) =>  //launcher
            {
                bool options = false;
                CustomReport[] reports = MetierFacture.GetFacturesReports(ctx, new string[] { noCancelFact }, ref options);

                if (reports != null && reports.Length > 0)
                {
                    CustomReportFormater impreports = new CustomReportFormater(ctx.IsolatedMode || ctx.ModeEcoleCaisse || options);

                    foreach (var rep in reports)
                    {
                        rep.RenderInto(ctx, impreports);
                    }
                    return impreports;

                }

                return null;
            };


            Traitment t = new Traitment();
                t.TraitmentProc += delegate (Traitment source, ProgressStats stats)
                {
                    LienSGBDM.ContexteFrontEnd c = new LienSGBDM.ContexteFrontEnd(source);

                    // The invoice is reloaded in editable form by its number before
                    // AnnulationFacture is applied.
                    var metierfact = MetierFacture.ModifyFromNoFacture(c, this._MetierFacture.GetFactureNoFacture().ToString());


                    metierfact.AnnulationFacture(c, true);

                    noCancelFact = metierfact.GetFactureNoFacture().ToString();
                    // Clearing the invoice makes actionAffichage and vOk_Click treat the debit as
                    // having none, so a new invoice can be created.
                    this._MetierFacture = null;
                };

                t.TraitmentComplete += delegate (Traitment source, Exception error, ref bool errorHandled)
                {

                    if (error == null)
                    {
                        //impression de la facture 
                        if (noCancelFact != "")
                        {
                            // Printing happens only after the cancellation completed without error
                            // and yielded a number; no close callback is passed, so the form stays
                            // open.
                            VReporter.LoadPrintEnvAndLaunch(
                            this,
                            lh,
                            null,
                            null); //error

                            this.actionAffichage();
                        }
                    }
                };


            t.BeginExecute(this.FindForm());
        }

        /// <summary>
        /// Disposes the designer container, which owns the three FileSchema components, then the
        /// base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form
        /// <summary>
        /// Designer-generated layout. It wires vCode.Validated, the action list's selection change,
        /// the member search DataChanged and DataValidated, the address DataValidated and the four
        /// buttons. vOk is both the accept button and the list's double-click target, so Enter or a
        /// double click on an action runs vOk_Click. The address search starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.vLabelAction = new VegaControl.VLabel();
            this.vLabelCode = new VegaControl.VLabel();
            this.vAnnule = new VegaControl.Templates.VButtonTemplate();
            this.vOk = new VegaControl.Templates.VButtonTemplate();
            this.vGroupBox1 = new VegaControl.VGroupBox();
            this.labelRaisonSociale = new System.Windows.Forms.Label();
            this.vRaisonSociale = new VegaControl.VTextBox();
            this.labelVille = new System.Windows.Forms.Label();
            this.labelCodePostal = new System.Windows.Forms.Label();
            this.vTextBoxVille = new VegaControl.VTextBox();
            this.vTextBoxCodePostal = new VegaControl.VTextBox();
            this.labelAddrCli = new System.Windows.Forms.Label();
            this.avRechercheAddrCli = new AvTextBox.AvRecherche();
            this.browseColumnHeaderLibAddr = new Browse.BrowseColumnHeader();
            this.browseColumnHeaderAddr1 = new Browse.BrowseColumnHeader();
            this.browseColumnHeaderAddr2 = new Browse.BrowseColumnHeader();
            this.browseColumnHeaderAddr3 = new Browse.BrowseColumnHeader();
            this.browseColumnHeaderCodePostal = new Browse.BrowseColumnHeader();
            this.browseColumnHeaderVille = new Browse.BrowseColumnHeader();
            this.browseColumnHeaderPays = new Browse.BrowseColumnHeader();
            this.labelPays = new System.Windows.Forms.Label();
            this.labelAddr3 = new System.Windows.Forms.Label();
            this.labelAddr2 = new System.Windows.Forms.Label();
            this.labelAddr1 = new System.Windows.Forms.Label();
            this.labelCli = new System.Windows.Forms.Label();
            this.avRechFilePays = new AvTextBox.AvRechFile();
            this.vTextBoxNomClient = new VegaControl.VTextBox();
            this.vTextBoxAddr3 = new VegaControl.VTextBox();
            this.vTextBoxAddr2 = new VegaControl.VTextBox();
            this.vTextBoxAddr1 = new VegaControl.VTextBox();
            this.avRechMembre = new AvTextBox.AvRechFile();
            this.avRechMembreLabel = new System.Windows.Forms.Label();
            this.vRechercheDebit = new VegaControl.VButton();
            this.vCode = new AvControl.ControlCode();
            this.avAction = new AvTextBox.AvListEnum();
            this.fAdresses = new LienSGBDM.UIs.FileSchema(this.components);
            this.vMembre = new LienSGBDM.UIs.FileSchema(this.components);
            this.vFamilleClient = new LienSGBDM.UIs.FileSchema(this.components);
            this.vButtonTemplateModifyFact = new VegaControl.Templates.VButtonTemplate();
            this.vButtonCancelFact = new VegaControl.VButton();
            this.labelNAF = new System.Windows.Forms.Label();
            this.vTextBoxNAF = new VegaControl.VTextBox();
            this.labelSiret = new System.Windows.Forms.Label();
            this.vTextBoxSiret = new VegaControl.VTextBox();
            this.labelTVA = new System.Windows.Forms.Label();
            this.vTextBoxTVA = new VegaControl.VTextBox();
            this.vGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // vLabelAction
            // 
            this.vLabelAction.AutoSize = true;
            this.vLabelAction.BackColor = System.Drawing.SystemColors.Control;
            this.vLabelAction.ForeColor = System.Drawing.SystemColors.WindowText;
            this.vLabelAction.Location = new System.Drawing.Point(10, 42);
            this.vLabelAction.Name = "vLabelAction";
            this.vLabelAction.Size = new System.Drawing.Size(34, 13);
            this.vLabelAction.TabIndex = 3;
            this.vLabelAction.Text = "É&diter";
            this.vToolTip.SetToolTip(this.vLabelAction, "");
            // 
            // vLabelCode
            // 
            this.vLabelCode.AutoSize = true;
            this.vLabelCode.BackColor = System.Drawing.SystemColors.Control;
            this.vLabelCode.ForeColor = System.Drawing.SystemColors.WindowText;
            this.vLabelCode.Location = new System.Drawing.Point(10, 16);
            this.vLabelCode.Name = "vLabelCode";
            this.vLabelCode.Size = new System.Drawing.Size(73, 13);
            this.vLabelCode.TabIndex = 0;
            this.vLabelCode.Text = "C&ode du débit";
            this.vToolTip.SetToolTip(this.vLabelCode, "");
            // 
            // vAnnule
            // 
            this.vAnnule.ButtonTemplate = VegaControl.Templates.VButtonTemplateType.Fermer;
            this.vAnnule.Location = new System.Drawing.Point(392, 586);
            this.vAnnule.Name = "vAnnule";
            this.vAnnule.TabIndex = 2;
            this.vToolTip.SetToolTip(this.vAnnule, "Ferme la fenêtre");
            this.vAnnule.UseVisualStyleBackColor = true;
            this.vAnnule.Click += new System.EventHandler(this.vAnnule_Click);
            // 
            // vOk
            // 
            this.vOk.ButtonTemplate = VegaControl.Templates.VButtonTemplateType.Valider;
            this.vOk.Location = new System.Drawing.Point(311, 586);
            this.vOk.Name = "vOk";
            this.vOk.TabIndex = 1;
            this.vToolTip.SetToolTip(this.vOk, "Valide les modifications et ferme la fenêtre");
            this.vOk.UseVisualStyleBackColor = true;
            this.vOk.Click += new System.EventHandler(this.vOk_Click);
            // 
            // vGroupBox1
            // 
            this.vGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vGroupBox1.BackColor = System.Drawing.SystemColors.Control;
            this.vGroupBox1.Controls.Add(this.labelTVA);
            this.vGroupBox1.Controls.Add(this.vTextBoxTVA);
            this.vGroupBox1.Controls.Add(this.labelSiret);
            this.vGroupBox1.Controls.Add(this.vTextBoxSiret);
            this.vGroupBox1.Controls.Add(this.labelNAF);
            this.vGroupBox1.Controls.Add(this.vTextBoxNAF);
            this.vGroupBox1.Controls.Add(this.labelRaisonSociale);
            this.vGroupBox1.Controls.Add(this.vRaisonSociale);
            this.vGroupBox1.Controls.Add(this.labelVille);
            this.vGroupBox1.Controls.Add(this.labelCodePostal);
            this.vGroupBox1.Controls.Add(this.vTextBoxVille);
            this.vGroupBox1.Controls.Add(this.vTextBoxCodePostal);
            this.vGroupBox1.Controls.Add(this.labelAddrCli);
            this.vGroupBox1.Controls.Add(this.avRechercheAddrCli);
            this.vGroupBox1.Controls.Add(this.labelPays);
            this.vGroupBox1.Controls.Add(this.labelAddr3);
            this.vGroupBox1.Controls.Add(this.labelAddr2);
            this.vGroupBox1.Controls.Add(this.labelAddr1);
            this.vGroupBox1.Controls.Add(this.labelCli);
            this.vGroupBox1.Controls.Add(this.avRechFilePays);
            this.vGroupBox1.Controls.Add(this.vTextBoxNomClient);
            this.vGroupBox1.Controls.Add(this.vTextBoxAddr3);
            this.vGroupBox1.Controls.Add(this.vTextBoxAddr2);
            this.vGroupBox1.Controls.Add(this.avRechMembre);
            this.vGroupBox1.Controls.Add(this.avRechMembreLabel);
            this.vGroupBox1.Controls.Add(this.vRechercheDebit);
            this.vGroupBox1.Controls.Add(this.vCode);
            this.vGroupBox1.Controls.Add(this.vLabelAction);
            this.vGroupBox1.Controls.Add(this.avAction);
            this.vGroupBox1.Controls.Add(this.vLabelCode);
            this.vGroupBox1.Controls.Add(this.vTextBoxAddr1);
            this.vGroupBox1.Location = new System.Drawing.Point(12, 12);
            this.vGroupBox1.Name = "vGroupBox1";
            this.vGroupBox1.Size = new System.Drawing.Size(455, 568);
            this.vGroupBox1.TabIndex = 0;
            this.vGroupBox1.TabStop = false;
            this.vToolTip.SetToolTip(this.vGroupBox1, "");
            // 
            // labelRaisonSociale
            // 
            this.labelRaisonSociale.AutoSize = true;
            this.labelRaisonSociale.Location = new System.Drawing.Point(10, 302);
            this.labelRaisonSociale.Name = "labelRaisonSociale";
            this.labelRaisonSociale.Size = new System.Drawing.Size(78, 13);
            this.labelRaisonSociale.TabIndex = 11;
            this.labelRaisonSociale.Text = "Raison Sociale";
            this.vToolTip.SetToolTip(this.labelRaisonSociale, "");
            // 
            // vRaisonSociale
            // 
            this.vRaisonSociale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vRaisonSociale.ForceColor = false;
            this.vRaisonSociale.Location = new System.Drawing.Point(114, 299);
            this.vRaisonSociale.Name = "vRaisonSociale";
            this.vRaisonSociale.Size = new System.Drawing.Size(326, 20);
            this.vRaisonSociale.SupportTransparency = false;
            this.vRaisonSociale.TabIndex = 12;
            this.vRaisonSociale.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vRaisonSociale, "");
            // 
            // labelVille
            // 
            this.labelVille.AutoSize = true;
            this.labelVille.Location = new System.Drawing.Point(10, 432);
            this.labelVille.Name = "labelVille";
            this.labelVille.Size = new System.Drawing.Size(26, 13);
            this.labelVille.TabIndex = 21;
            this.labelVille.Text = "Ville";
            this.vToolTip.SetToolTip(this.labelVille, "");
            // 
            // labelCodePostal
            // 
            this.labelCodePostal.AutoSize = true;
            this.labelCodePostal.Location = new System.Drawing.Point(10, 406);
            this.labelCodePostal.Name = "labelCodePostal";
            this.labelCodePostal.Size = new System.Drawing.Size(63, 13);
            this.labelCodePostal.TabIndex = 19;
            this.labelCodePostal.Text = "Code postal";
            this.vToolTip.SetToolTip(this.labelCodePostal, "");
            // 
            // vTextBoxVille
            // 
            this.vTextBoxVille.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextBoxVille.ForceColor = false;
            this.vTextBoxVille.Location = new System.Drawing.Point(114, 429);
            this.vTextBoxVille.Name = "vTextBoxVille";
            this.vTextBoxVille.Size = new System.Drawing.Size(326, 20);
            this.vTextBoxVille.SupportTransparency = false;
            this.vTextBoxVille.TabIndex = 22;
            this.vTextBoxVille.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vTextBoxVille, "");
            // 
            // vTextBoxCodePostal
            // 
            this.vTextBoxCodePostal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextBoxCodePostal.ForceColor = false;
            this.vTextBoxCodePostal.Location = new System.Drawing.Point(114, 403);
            this.vTextBoxCodePostal.Name = "vTextBoxCodePostal";
            this.vTextBoxCodePostal.Size = new System.Drawing.Size(326, 20);
            this.vTextBoxCodePostal.SupportTransparency = false;
            this.vTextBoxCodePostal.TabIndex = 20;
            this.vTextBoxCodePostal.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vTextBoxCodePostal, "");
            // 
            // labelAddrCli
            // 
            this.labelAddrCli.AutoSize = true;
            this.labelAddrCli.Location = new System.Drawing.Point(10, 250);
            this.labelAddrCli.Name = "labelAddrCli";
            this.labelAddrCli.Size = new System.Drawing.Size(88, 13);
            this.labelAddrCli.TabIndex = 7;
            this.labelAddrCli.Text = "Adresse du client";
            this.vToolTip.SetToolTip(this.labelAddrCli, "");
            // 
            // avRechercheAddrCli
            // 
            this.avRechercheAddrCli.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.avRechercheAddrCli.BackColor = System.Drawing.SystemColors.Control;
            this.avRechercheAddrCli.BaseModifier = "Clients.ManageAdresses, Clients";
            this.avRechercheAddrCli.Champ = "libelle";
            this.avRechercheAddrCli.Champs = "libelle";
            this.avRechercheAddrCli.Columns.AddRange(new Listes.BColumnHeader[] {
            this.browseColumnHeaderLibAddr,
            this.browseColumnHeaderAddr1,
            this.browseColumnHeaderAddr2,
            this.browseColumnHeaderAddr3,
            this.browseColumnHeaderCodePostal,
            this.browseColumnHeaderVille,
            this.browseColumnHeaderPays});
            this.avRechercheAddrCli.Distinct = true;
            this.avRechercheAddrCli.Enabled = false;
            this.avRechercheAddrCli.FormSize = new System.Drawing.Size(0, 0);
            this.avRechercheAddrCli.IgnoreRef = "";
            this.avRechercheAddrCli.Location = new System.Drawing.Point(114, 246);
            this.avRechercheAddrCli.MaxLength = 0;
            this.avRechercheAddrCli.Name = "avRechercheAddrCli";
            this.avRechercheAddrCli.PreActiveRechereche = false;
            this.avRechercheAddrCli.RefInterne = "no_adresses";
            this.avRechercheAddrCli.Size = new System.Drawing.Size(330, 21);
            this.avRechercheAddrCli.SqlChampDeReference = "no_adresses";
            this.avRechercheAddrCli.TabIndex = 8;
            this.avRechercheAddrCli.Table = "adresses";
            this.avRechercheAddrCli.Titre = "";
            this.vToolTip.SetToolTip(this.avRechercheAddrCli, "");
            this.avRechercheAddrCli.DataValidated += new System.EventHandler(this.avRechercheAddrCli_DataValidated);
            // 
            // browseColumnHeaderLibAddr
            // 
            this.browseColumnHeaderLibAddr.AutoGt = true;
            this.browseColumnHeaderLibAddr.ChampSQL = "libelle";
            this.browseColumnHeaderLibAddr.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderLibAddr.ColForeColor = System.Drawing.Color.Black;
            this.browseColumnHeaderLibAddr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderLibAddr.ForeColor = System.Drawing.SystemColors.ControlText;
            this.browseColumnHeaderLibAddr.FormatChamp = RepCommon.ColumnCasing.Normal;
            this.browseColumnHeaderLibAddr.IconPackImg = null;
            this.browseColumnHeaderLibAddr.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.browseColumnHeaderLibAddr.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderLibAddr.Text = "Libellé";
            this.browseColumnHeaderLibAddr.Width = 90;
            // 
            // browseColumnHeaderAddr1
            // 
            this.browseColumnHeaderAddr1.AutoGt = true;
            this.browseColumnHeaderAddr1.ChampSQL = "adresse1";
            this.browseColumnHeaderAddr1.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderAddr1.ColForeColor = System.Drawing.Color.Black;
            this.browseColumnHeaderAddr1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderAddr1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.browseColumnHeaderAddr1.FormatChamp = RepCommon.ColumnCasing.Normal;
            this.browseColumnHeaderAddr1.IconPackImg = null;
            this.browseColumnHeaderAddr1.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.browseColumnHeaderAddr1.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderAddr1.Text = "Adresse 1";
            this.browseColumnHeaderAddr1.Width = 80;
            // 
            // browseColumnHeaderAddr2
            // 
            this.browseColumnHeaderAddr2.AutoGt = true;
            this.browseColumnHeaderAddr2.ChampSQL = "adresse2";
            this.browseColumnHeaderAddr2.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderAddr2.ColForeColor = System.Drawing.Color.Black;
            this.browseColumnHeaderAddr2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderAddr2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.browseColumnHeaderAddr2.FormatChamp = RepCommon.ColumnCasing.Normal;
            this.browseColumnHeaderAddr2.IconPackImg = null;
            this.browseColumnHeaderAddr2.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.browseColumnHeaderAddr2.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderAddr2.Text = "Adresse 2";
            this.browseColumnHeaderAddr2.Width = 80;
            // 
            // browseColumnHeaderAddr3
            // 
            this.browseColumnHeaderAddr3.AutoGt = true;
            this.browseColumnHeaderAddr3.ChampSQL = "adresse3";
            this.browseColumnHeaderAddr3.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderAddr3.ColForeColor = System.Drawing.Color.Black;
            this.browseColumnHeaderAddr3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderAddr3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.browseColumnHeaderAddr3.FormatChamp = RepCommon.ColumnCasing.Normal;
            this.browseColumnHeaderAddr3.IconPackImg = null;
            this.browseColumnHeaderAddr3.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.browseColumnHeaderAddr3.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderAddr3.Text = "Adresse 3";
            this.browseColumnHeaderAddr3.Width = 80;
            // 
            // browseColumnHeaderCodePostal
            // 
            this.browseColumnHeaderCodePostal.AutoGt = true;
            this.browseColumnHeaderCodePostal.ChampSQL = "code_postal";
            this.browseColumnHeaderCodePostal.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderCodePostal.ColForeColor = System.Drawing.Color.Black;
            this.browseColumnHeaderCodePostal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderCodePostal.ForeColor = System.Drawing.SystemColors.ControlText;
            this.browseColumnHeaderCodePostal.FormatChamp = RepCommon.ColumnCasing.Normal;
            this.browseColumnHeaderCodePostal.IconPackImg = null;
            this.browseColumnHeaderCodePostal.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.browseColumnHeaderCodePostal.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderCodePostal.Text = "Code postal";
            this.browseColumnHeaderCodePostal.Width = 50;
            // 
            // browseColumnHeaderVille
            // 
            this.browseColumnHeaderVille.AutoGt = true;
            this.browseColumnHeaderVille.ChampSQL = "Ville";
            this.browseColumnHeaderVille.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderVille.ColForeColor = System.Drawing.Color.Black;
            this.browseColumnHeaderVille.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderVille.ForeColor = System.Drawing.SystemColors.ControlText;
            this.browseColumnHeaderVille.FormatChamp = RepCommon.ColumnCasing.Normal;
            this.browseColumnHeaderVille.IconPackImg = null;
            this.browseColumnHeaderVille.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.browseColumnHeaderVille.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderVille.Text = "Ville";
            this.browseColumnHeaderVille.Width = 70;
            // 
            // browseColumnHeaderPays
            // 
            this.browseColumnHeaderPays.AutoGt = true;
            this.browseColumnHeaderPays.ChampSQL = "pays";
            this.browseColumnHeaderPays.ColFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderPays.ColForeColor = System.Drawing.Color.Black;
            this.browseColumnHeaderPays.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderPays.ForeColor = System.Drawing.SystemColors.ControlText;
            this.browseColumnHeaderPays.FormatChamp = RepCommon.ColumnCasing.Upper;
            this.browseColumnHeaderPays.IconPackImg = null;
            this.browseColumnHeaderPays.MargeColumn = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.browseColumnHeaderPays.SFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseColumnHeaderPays.Text = "Pays";
            this.browseColumnHeaderPays.Width = 50;
            // 
            // labelPays
            // 
            this.labelPays.Location = new System.Drawing.Point(10, 455);
            this.labelPays.Name = "labelPays";
            this.labelPays.Size = new System.Drawing.Size(51, 21);
            this.labelPays.TabIndex = 23;
            this.labelPays.Text = "Pays";
            this.labelPays.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.vToolTip.SetToolTip(this.labelPays, "");
            // 
            // labelAddr3
            // 
            this.labelAddr3.AutoSize = true;
            this.labelAddr3.Location = new System.Drawing.Point(10, 380);
            this.labelAddr3.Name = "labelAddr3";
            this.labelAddr3.Size = new System.Drawing.Size(54, 13);
            this.labelAddr3.TabIndex = 17;
            this.labelAddr3.Text = "Adresse 3";
            this.vToolTip.SetToolTip(this.labelAddr3, "");
            // 
            // labelAddr2
            // 
            this.labelAddr2.AutoSize = true;
            this.labelAddr2.Location = new System.Drawing.Point(10, 354);
            this.labelAddr2.Name = "labelAddr2";
            this.labelAddr2.Size = new System.Drawing.Size(54, 13);
            this.labelAddr2.TabIndex = 15;
            this.labelAddr2.Text = "Adresse 2";
            this.vToolTip.SetToolTip(this.labelAddr2, "");
            // 
            // labelAddr1
            // 
            this.labelAddr1.AutoSize = true;
            this.labelAddr1.Location = new System.Drawing.Point(10, 328);
            this.labelAddr1.Name = "labelAddr1";
            this.labelAddr1.Size = new System.Drawing.Size(54, 13);
            this.labelAddr1.TabIndex = 13;
            this.labelAddr1.Text = "Adresse 1";
            this.vToolTip.SetToolTip(this.labelAddr1, "");
            // 
            // labelCli
            // 
            this.labelCli.AutoSize = true;
            this.labelCli.Location = new System.Drawing.Point(10, 276);
            this.labelCli.Name = "labelCli";
            this.labelCli.Size = new System.Drawing.Size(33, 13);
            this.labelCli.TabIndex = 9;
            this.labelCli.Text = "Client";
            this.vToolTip.SetToolTip(this.labelCli, "");
            // 
            // avRechFilePays
            // 
            this.avRechFilePays.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.avRechFilePays.BackColor = System.Drawing.SystemColors.Control;
            this.avRechFilePays.FormSize = new System.Drawing.Size(0, 0);
            this.avRechFilePays.IgnoreRef = "";
            this.avRechFilePays.Location = new System.Drawing.Point(114, 455);
            this.avRechFilePays.MaxLength = 0;
            this.avRechFilePays.Name = "avRechFilePays";
            this.avRechFilePays.Size = new System.Drawing.Size(326, 21);
            this.avRechFilePays.TabIndex = 24;
            this.avRechFilePays.TableToUse = AvTextBox.AvRechFile.table.pays;
            this.vToolTip.SetToolTip(this.avRechFilePays, "");
            // 
            // vTextBoxNomClient
            // 
            this.vTextBoxNomClient.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextBoxNomClient.ForceColor = false;
            this.vTextBoxNomClient.Location = new System.Drawing.Point(114, 273);
            this.vTextBoxNomClient.Name = "vTextBoxNomClient";
            this.vTextBoxNomClient.Size = new System.Drawing.Size(326, 20);
            this.vTextBoxNomClient.SupportTransparency = false;
            this.vTextBoxNomClient.TabIndex = 10;
            this.vTextBoxNomClient.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vTextBoxNomClient, "");
            // 
            // vTextBoxAddr3
            // 
            this.vTextBoxAddr3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextBoxAddr3.ForceColor = false;
            this.vTextBoxAddr3.Location = new System.Drawing.Point(114, 377);
            this.vTextBoxAddr3.Name = "vTextBoxAddr3";
            this.vTextBoxAddr3.Size = new System.Drawing.Size(326, 20);
            this.vTextBoxAddr3.SupportTransparency = false;
            this.vTextBoxAddr3.TabIndex = 18;
            this.vTextBoxAddr3.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vTextBoxAddr3, "");
            // 
            // vTextBoxAddr2
            // 
            this.vTextBoxAddr2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextBoxAddr2.ForceColor = false;
            this.vTextBoxAddr2.Location = new System.Drawing.Point(114, 351);
            this.vTextBoxAddr2.Name = "vTextBoxAddr2";
            this.vTextBoxAddr2.Size = new System.Drawing.Size(326, 20);
            this.vTextBoxAddr2.SupportTransparency = false;
            this.vTextBoxAddr2.TabIndex = 16;
            this.vTextBoxAddr2.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vTextBoxAddr2, "");
            // 
            // vTextBoxAddr1
            // 
            this.vTextBoxAddr1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextBoxAddr1.ForceColor = false;
            this.vTextBoxAddr1.Location = new System.Drawing.Point(114, 325);
            this.vTextBoxAddr1.Name = "vTextBoxAddr1";
            this.vTextBoxAddr1.Size = new System.Drawing.Size(326, 20);
            this.vTextBoxAddr1.SupportTransparency = false;
            this.vTextBoxAddr1.TabIndex = 14;
            this.vTextBoxAddr1.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vTextBoxAddr1, "");
            // 
            // avRechMembre
            // 
            this.avRechMembre.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.avRechMembre.BackColor = System.Drawing.SystemColors.Control;
            this.avRechMembre.FormSize = new System.Drawing.Size(0, 0);
            this.avRechMembre.IgnoreRef = "";
            this.avRechMembre.Location = new System.Drawing.Point(114, 219);
            this.avRechMembre.MaxLength = 0;
            this.avRechMembre.Name = "avRechMembre";
            this.avRechMembre.Size = new System.Drawing.Size(330, 21);
            this.avRechMembre.TabIndex = 6;
            this.avRechMembre.TableToUse = AvTextBox.AvRechFile.table.membre;
            this.vToolTip.SetToolTip(this.avRechMembre, "");
            this.avRechMembre.DataChanged += new System.EventHandler(this.avRechMembre_DataChanged);
            this.avRechMembre.DataValidated += new System.EventHandler(this.avRechMembre_DataValidated);
            // 
            // avRechMembreLabel
            // 
            this.avRechMembreLabel.AutoSize = true;
            this.avRechMembreLabel.Location = new System.Drawing.Point(10, 222);
            this.avRechMembreLabel.Name = "avRechMembreLabel";
            this.avRechMembreLabel.Size = new System.Drawing.Size(99, 13);
            this.avRechMembreLabel.TabIndex = 5;
            this.avRechMembreLabel.Text = "Facture au nom de ";
            this.vToolTip.SetToolTip(this.avRechMembreLabel, "");
            // 
            // vRechercheDebit
            // 
            this.vRechercheDebit.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.vRechercheDebit.IconSize = 32;
            this.vRechercheDebit.ImageFromIconPack = null;
            this.vRechercheDebit.Location = new System.Drawing.Point(225, 12);
            this.vRechercheDebit.MultiLineLabel = true;
            this.vRechercheDebit.Name = "vRechercheDebit";
            this.vRechercheDebit.Size = new System.Drawing.Size(20, 20);
            this.vRechercheDebit.TabIndex = 2;
            this.vRechercheDebit.TabStop = false;
            this.vRechercheDebit.Text = "?";
            this.vToolTip.SetToolTip(this.vRechercheDebit, "");
            this.vRechercheDebit.UseVisualStyleBackColor = true;
            this.vRechercheDebit.Click += new System.EventHandler(this.vRechercheDebit_Click);
            // 
            // vCode
            // 
            this.vCode.ForceColor = false;
            this.vCode.Location = new System.Drawing.Point(114, 13);
            this.vCode.Name = "vCode";
            this.vCode.Size = new System.Drawing.Size(109, 20);
            this.vCode.SupportTransparency = false;
            this.vCode.TabIndex = 1;
            this.vCode.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vCode, "");
            this.vCode.Value = 0L;
            this.vCode.Validated += new System.EventHandler(this.vCode_Validated);
            // 
            // avAction
            // 
            this.avAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.avAction.BackColor_ligne1 = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(232)))), ((int)(((byte)(255)))));
            this.avAction.BackColor_ligne2 = System.Drawing.SystemColors.Window;
            this.avAction.ColorDisable = System.Drawing.SystemColors.GrayText;
            this.avAction.ColorFondTotal = System.Drawing.SystemColors.Window;
            this.avAction.ColorGrille = System.Drawing.Color.LightGray;
            this.avAction.ColorPreSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(238)))), ((int)(((byte)(249)))));
            this.avAction.ColorSelectContour = System.Drawing.SystemColors.Highlight;
            this.avAction.ColorSelectFond = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(208)))), ((int)(((byte)(246)))));
            this.avAction.ColorTotal = System.Drawing.SystemColors.WindowText;
            this.avAction.ColumnMove = false;
            this.avAction.DoubleClic = this.vOk;
            this.avAction.Enumeration = "";
            this.avAction.FenetrePop = false;
            this.avAction.ForeColor_ligne1 = System.Drawing.SystemColors.WindowText;
            this.avAction.ForeColor_ligne2 = System.Drawing.SystemColors.WindowText;
            this.avAction.GrillVertical = false;
            this.avAction.HeaderCliquable = false;
            this.avAction.HeaderVisible = false;
            this.avAction.Location = new System.Drawing.Point(114, 39);
            this.avAction.MenuSauve = false;
            this.avAction.Metro = false;
            this.avAction.Name = "avAction";
            this.avAction.SauveColList = false;
            this.avAction.SelectedItem = null;
            this.avAction.Size = new System.Drawing.Size(330, 174);
            this.avAction.TabIndex = 4;
            this.avAction.TailleHeader = 20;
            this.avAction.Tailleligne = 18;
            this.avAction.TailleSupHeader = 22;
            this.vToolTip.SetToolTip(this.avAction, "");
            this.avAction.TreeColumn = null;
            this.avAction.SelectedIndexChanged += new Listes.BListView.PSelectedIndexChanged(this.avAction_SelectedIndexChanged);
            // 
            // fAdresses
            // 
            this.fAdresses.Table = "adresses";
            // 
            // vMembre
            // 
            this.vMembre.Table = "membre";
            // 
            // vFamilleClient
            // 
            this.vFamilleClient.Table = "familleclient";
            // 
            // vButtonTemplateModifyFact
            // 
            this.vButtonTemplateModifyFact.ButtonTemplate = VegaControl.Templates.VButtonTemplateType.Modifier;
            this.vButtonTemplateModifyFact.Location = new System.Drawing.Point(12, 586);
            this.vButtonTemplateModifyFact.Name = "vButtonTemplateModifyFact";
            this.vButtonTemplateModifyFact.TabIndex = 3;
            this.vToolTip.SetToolTip(this.vButtonTemplateModifyFact, "Modifie l'enregistrement actuellement sélectionné");
            this.vButtonTemplateModifyFact.UseVisualStyleBackColor = true;
            this.vButtonTemplateModifyFact.Visible = false;
            this.vButtonTemplateModifyFact.Click += new System.EventHandler(this.vButtonTemplateModifyFact_Click);
            // 
            // vButtonCancelFact
            // 
            this.vButtonCancelFact.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.vButtonCancelFact.IconSize = 32;
            this.vButtonCancelFact.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.vButtonCancelFact.ImageFromIconPack = "Annuler";
            this.vButtonCancelFact.Location = new System.Drawing.Point(93, 586);
            this.vButtonCancelFact.MultiLineLabel = true;
            this.vButtonCancelFact.Name = "vButtonCancelFact";
            this.vButtonCancelFact.Size = new System.Drawing.Size(75, 23);
            this.vButtonCancelFact.TabIndex = 4;
            this.vButtonCancelFact.Text = "Annuler";
            this.vToolTip.SetToolTip(this.vButtonCancelFact, "");
            this.vButtonCancelFact.UseVisualStyleBackColor = true;
            this.vButtonCancelFact.Click += new System.EventHandler(this.vButtonCancelFact_Click);
            // 
            // labelNAF
            // 
            this.labelNAF.AutoSize = true;
            this.labelNAF.Location = new System.Drawing.Point(10, 487);
            this.labelNAF.Name = "labelNAF";
            this.labelNAF.Size = new System.Drawing.Size(89, 13);
            this.labelNAF.TabIndex = 25;
            this.labelNAF.Text = "Code &NAF (APE):";
            this.vToolTip.SetToolTip(this.labelNAF, "");
            // 
            // vTextBoxNAF
            // 
            this.vTextBoxNAF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextBoxNAF.ForceColor = false;
            this.vTextBoxNAF.Location = new System.Drawing.Point(114, 484);
            this.vTextBoxNAF.Name = "vTextBoxNAF";
            this.vTextBoxNAF.Size = new System.Drawing.Size(326, 20);
            this.vTextBoxNAF.SupportTransparency = false;
            this.vTextBoxNAF.TabIndex = 26;
            this.vTextBoxNAF.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vTextBoxNAF, "");
            // 
            // labelSiret
            // 
            this.labelSiret.AutoSize = true;
            this.labelSiret.Location = new System.Drawing.Point(10, 516);
            this.labelSiret.Name = "labelSiret";
            this.labelSiret.Size = new System.Drawing.Size(39, 13);
            this.labelSiret.TabIndex = 27;
            this.labelSiret.Text = "SIRET";
            this.vToolTip.SetToolTip(this.labelSiret, "");
            // 
            // vTextBoxSiret
            // 
            this.vTextBoxSiret.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextBoxSiret.ForceColor = false;
            this.vTextBoxSiret.Location = new System.Drawing.Point(114, 513);
            this.vTextBoxSiret.Name = "vTextBoxSiret";
            this.vTextBoxSiret.Size = new System.Drawing.Size(326, 20);
            this.vTextBoxSiret.SupportTransparency = false;
            this.vTextBoxSiret.TabIndex = 28;
            this.vTextBoxSiret.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vTextBoxSiret, "");
            // 
            // labelTVA
            // 
            this.labelTVA.AutoSize = true;
            this.labelTVA.Location = new System.Drawing.Point(10, 543);
            this.labelTVA.Name = "labelTVA";
            this.labelTVA.Size = new System.Drawing.Size(58, 13);
            this.labelTVA.TabIndex = 29;
            this.labelTVA.Text = "TVA Intra :";
            this.vToolTip.SetToolTip(this.labelTVA, "");
            // 
            // vTextBoxTVA
            // 
            this.vTextBoxTVA.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vTextBoxTVA.ForceColor = false;
            this.vTextBoxTVA.Location = new System.Drawing.Point(114, 540);
            this.vTextBoxTVA.Name = "vTextBoxTVA";
            this.vTextBoxTVA.Size = new System.Drawing.Size(326, 20);
            this.vTextBoxTVA.SupportTransparency = false;
            this.vTextBoxTVA.TabIndex = 30;
            this.vTextBoxTVA.TextInterieur = "";
            this.vToolTip.SetToolTip(this.vTextBoxTVA, "Numéro TVA Intracommunautaire");
            // 
            // UtilitaireCaisseNF525
            // 
            this.AcceptButton = this.vOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.vAnnule;
            this.ClientSize = new System.Drawing.Size(479, 621);
            this.Controls.Add(this.vButtonCancelFact);
            this.Controls.Add(this.vButtonTemplateModifyFact);
            this.Controls.Add(this.vGroupBox1);
            this.Controls.Add(this.vOk);
            this.Controls.Add(this.vAnnule);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimumSize = new System.Drawing.Size(368, 570);
            this.Name = "UtilitaireCaisseNF525";
            this.Text = "Utilitaire de caisse";
            this.vToolTip.SetToolTip(this, "");
            this.Load += new System.EventHandler(this.UtilitaireCaisse_Load);
            this.vGroupBox1.ResumeLayout(false);
            this.vGroupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
