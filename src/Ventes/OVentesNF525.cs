/*
 * Ends a sale at the till: deciding whether to print, printing its documents, and loading or
 * printing a customer reservation. _PreVidage uses the debit's print obligation and the cashier's
 * answer to decide whether to call _Imprimer. _Imprimer's single background work prints service
 * tickets, gift cheques, coupons, the sale ticket with drawer, bons and journal tape, then
 * prepaid-card tickets or a member invoice, and finally resets the window to a new debit. Each
 * print runs as an SGBDM.Action on the sale form under a lock shared for that run, and the work
 * thread waits on an AutoResetEvent, at most 60 seconds, before going on.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using AvForm;
using AvSaisie.Lieur;
using logger;
using LienSGBDM;
using LienSGBDM.ManagedElements;
using Parametre;
using solsaVex.ExternalApi;
using norteRo.Metier.Journees;
using norteRo.Metier.Mouvement;
using norteRo.Metier.Vente;
using evroBex;
using ImpressionDirect.Afficheur;
using RepGestionBase;
using GestionVte.Bons;
using PlugIns;
using GestionVte;
using DesignProgress;
using RepCommon;
using LienSGBDM.Impressions;
using CustomReports;
using LoadResources;
using ManagedReports.Elements;
using GestionVteBis.TicketService;
using ImpressionDirect;
using GestionVteBis.Reservation;
using Ventes.GestionVente;
using Port;
using piu_iCatalog.GestionCdes;

namespace Ventes {
	public partial class OVentesNF525 : IOVentesNF525 {
		public void _Imprimer(System.Windows.Forms.Form Form, Listes.ListeAvecBouton Liste) {
			// Empty means there is no payment page to open after printing. It is filled only when
			// the user parameter tested here is on, and the URL is built from the debit before the
			// work replaces it.
			string url = "";
			if (Parametre.CurrentUser.Params.GetBool("ParamsSolPayOpen")) {
				url = this._FenetreVente.GetUrlSolPay(this._MetierDebit).ToString();
			}
			MetierDebit metierdebit = this._MetierDebit;
			// metierdebit keeps a reference to the sale being closed, because the work replaces
			// this._MetierDebit with a new debit. The clone is a second object with its own copy
			// of the line list, and the prepaid-card and defective-item loops read their lines
			// from it.
			MetierDebit metierdebitold = this._MetierDebit.Clone();
			// True while a return is in progress, which is when the static MetierRetourDebit is
			// set. In that case the print dialog for untracked services is skipped.
			bool isclone = MetierDebit.MetierRetourDebit != null;
			LienSGBDM.Impressions.VReporter.LaunchHandler launchHandler = null;
			LienSGBDM.Impressions.VReporter.CallBackErrorHandler errorHandler = null;
			// The work passed to SGBDM.Action at the end of the method. The locals it captures
			// (metierdebit, the clone, url and the two handlers) are fixed before it starts.
			DesignProgress.WorkEvent work = new DesignProgress.WorkEvent(delegate(DesignProgress.Traitment t) {
				// Every print delegate of this run locks this object, so prints queued through
				// separate SGBDM.Action calls never run their locked sections at the same time.
				object _MutexEdition = new object();
				// Ticket mode from the sale window, used below as follows. 0 only logs that
				// printing is disabled, and 1, 3 and 4 print the ticket. 2 prints the ticket for
				// non-members and produces an invoice for members. 3 and 4 also print a second,
				// flagged ticket.
				int ticket = this._FenetreVente.Ticket;
				// Prepaid-card numbers collected from the clone's lines. They are read later by
				// the card label printer and by the prepaid-card ticket prompt.
				List<long> listCpCarte = new List<long>();
				try {
					//TICKET SERVICE
					foreach (MetierDebit.DetVte detvteTicketService in metierdebit.GetDetVtes()) {
						if (detvteTicketService.IsService()) {
							MetierTicketService metierticketservice = detvteTicketService.GetMetierTicketService();
							// One pass per unit sold: QT_Vte 3 gives three passes, and QT_Vte 0
							// gives none. That is why the price division in the browse context
							// below never sees a zero quantity.
							for (int i = 0; i < detvteTicketService.QT_Vte; i++) {
								if (!metierticketservice.InfoService.Suivi) {
									// Untracked services ask for print options only outside
									// returns and only for sales that are not external.
									if (!isclone && !metierdebit.GetLigVteExterieur()) {
										GestionVteBis.TicketService.ImpressionService impressionservice = new GestionVteBis.TicketService.ImpressionService();
										impressionservice.Init(metierticketservice);
										impressionservice.ShowDialog(this._FenetreVente.GetForm());
										if (impressionservice.DialogResult == System.Windows.Forms.DialogResult.OK) {
											string[] message = impressionservice.Message;
											DateTime? dateprevisionnel = impressionservice.DatePrevisionnel;
											int nombredecopy = impressionservice.NombreDeCopy;
											// The action sets the event as soon as it takes the
											// lock. WaitAll therefore releases this thread once
											// printing has started, not once the copies are done.
											AutoResetEvent[] autoEvents = new AutoResetEvent[1];
											autoEvents[0] = new AutoResetEvent(false);
											LienSGBDM.SGBDM.Action(this._FenetreVente.GetForm(), delegate(LienSGBDM.ContexteFrontEnd c) {
												lock (_MutexEdition) {
													autoEvents[0].Set();
													// Copies are numbered from 1, and the duplicate
													// option adds one more print with index 2.
													for (int i2 = 1; i2 <= nombredecopy; i2++) {
														ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.TicketService(c, metierticketservice, metierdebit, message, dateprevisionnel, i2, null);
													}
													if (impressionservice.GetDuplicata()) {
														ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.TicketService(c, metierticketservice, metierdebit, message, dateprevisionnel, 2, null);
													}
												}
											});
											// Waits at most 60000 ms. On timeout the loop simply
											// moves on to the next unit.
											WaitHandle.WaitAll(autoEvents, 60000, true);
										}
									}
								}
								else {
									// Tracked services open a record window instead. Its result is
									// handled only when the window closes and the parent is
									// reactivated, through the ApresParentReactive handler
									// registered below.
									GestionVteBis.TicketService.ModifGestionService modifgestionservice = new GestionVteBis.TicketService.ModifGestionService();
									VForm Window = modifgestionservice.CreateRecordWindow(this._FenetreVente.GetForm());
									Window.Owner = this._FenetreVente.GetForm();
									long? noCarteClientNoMembre = null;
									if (metierdebit.IsMembre()) {
										noCarteClientNoMembre = metierdebit.MetierCarteClient.GetCarteClientNoMembre();
									}
									// The browse context holds the service parameter number, the
									// shop, the member number (null for non-members), the unit
									// price in truncated thousandths and the sale line number.
									// Example: PVTSaisie 10 and QT_Vte 4 give 10 / 4 * 1000 =
									// 2500, and 12.3456 for one unit gives 12345.
									modifgestionservice.SetBrowseContext(new long?[] {
										metierticketservice.GetTicketServiceNoTSParams(),
										this._MetierJourneeVente.GetEntVteNoMagasin(),
										noCarteClientNoMembre,
										Convert.ToInt64(Math.Truncate(detvteTicketService.PVTSaisie / (decimal)detvteTicketService.QT_Vte * 1000)),
										detvteTicketService.GetNoDetVte()
									});
									modifgestionservice.Init(metierticketservice);
									modifgestionservice.SetAgainFlag(false);
									Window.ApresParentReactive += new EventHandler(delegate(object sender, EventArgs e) {
										if (Window.DialogResult == System.Windows.Forms.DialogResult.OK) {
											MetierSuiviService metiersuiviservice = (MetierSuiviService)modifgestionservice.Metier;
											// Here the copy count comes from the service settings
											// rather than from a dialog. The note and the tracking
											// numbers come from the saved follow-up record.
											int nombredecopy = metierticketservice.InfoService.NombreDeCopy;
											AutoResetEvent[] autoEvents = new AutoResetEvent[1];
											autoEvents[0] = new AutoResetEvent(false);
											LienSGBDM.SGBDM.Action(this._FenetreVente.GetForm(), delegate(LienSGBDM.ContexteFrontEnd c) {
												lock (_MutexEdition) {
													autoEvents[0].Set();
													for (int i2 = 1; i2 <= nombredecopy; i2++) {
														ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.TicketService(c, metierticketservice, metierdebit, metiersuiviservice.GetTSSuivieNoteClients(), null, i2, metiersuiviservice.GetTSSuivieNoTSSuivis());
													}
												}
											});
											WaitHandle.WaitAll(autoEvents, 60000, true);
										}
									});
									modifgestionservice.LoadData("");
								}
							}
						}
					}
					#region IMPRESSION TICKET
					// External sales print nothing in this region, and the audit log records the
					// disabled ticket. GetLigVteNoLigVte().Value requires the sale to already have
					// a number.
					if (metierdebit.GetLigVteExterieur()) {
						ticket = 0;
						ULog.ThreadLog.NF525.Audit150_ImprimanteIndisponible(string.Format("Impression ticket {0} désactivée, car la vente est extérieure", RepGestionBase.Signature.FormatNF525DocumentNoInterne(metierdebit.GetLigVteNoLigVte().Value)));
					}
					else {
						// Each payment can trigger up to two prompts: a cheque print for CHE_DIFF
						// payments, and a coupon for payments whose behaviour flags include
						// CodePayement. Each prompt appears only when its printer port is
						// configured.
						List<MetierDebit.ModReg> modregs = metierdebit.GetModRegs(true, null);
						foreach (MetierDebit.ModReg modreg in modregs) { //TICKET CHEQUE CADEAU
							// TypeReglement parses the payment code case-insensitively and falls
							// back to AUTRE, so an unknown code never matches here.
							if (modreg.TypeReglement == TypeModReg.CHE_DIFF && ParamIDirect.OptionIDirect.PortCheque.IsParametrage) {
								if (MessageBox.Show(this._FenetreVente.GetForm(), LoadPack.StringFormat(this._MetierJourneeVente.GetNumberFormatInfo(), "Le chèque d'un montant de {0:c} va être imprimé.\nCliquer sur Ok pour continuer.", modreg.Rg), LoadPack.Translate("Demande d'impression"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK) {
									AutoResetEvent[] autoEvents = new AutoResetEvent[1];
									autoEvents[0] = new AutoResetEvent(false);
									// The cheque takes the sale day as its date and the payment as
									// its amount. The payee and town come from the sale day's
									// settings.
									Port.OptionCheque optionCheque = new Port.OptionCheque();
									optionCheque.Date = this._MetierJourneeVente.GetEntVteDateVte();
									optionCheque.Montant = modreg.Rg;
									optionCheque.OrdreCheque = this._MetierJourneeVente.GetOrdreCheque();
									optionCheque.Ville = this._MetierJourneeVente.GetVilleMagasin();
									LienSGBDM.SGBDM.Action(this._FenetreVente.GetForm(), new System.Action<LienSGBDM.ContexteFrontEnd>(delegate(LienSGBDM.ContexteFrontEnd c) {
										lock (_MutexEdition) {
											autoEvents[0].Set();
											ParamIDirect.OptionIDirect.PortCheque.PrintCheque(c, optionCheque);
										}
									}));
									WaitHandle.WaitAll(autoEvents, 60000, true);
								}
							}
							// Bitwise test: it is true whenever CodePayement is among the
							// behaviour flags, whatever other flags are also set.
							if ((modreg.ComportementReglement & ComportementReglement.CodePayement) == ComportementReglement.CodePayement && ParamIDirect.OptionIDirect.PortTicket.IsParametrage) { //BON COUPON
								if (MessageBox.Show(this._FenetreVente.GetForm(), LoadPack.StringFormat(this._MetierJourneeVente.GetNumberFormatInfo(), "Voulez-vous imprimer un bon pour le règlement différé de {0:c}?", modreg.Rg), LoadPack.Translate("Demande d'impression"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
									AutoResetEvent[] autoEvents2 = new AutoResetEvent[1];
									autoEvents2[0] = new AutoResetEvent(false);
									LienSGBDM.SGBDM.Action(this._FenetreVente.GetForm(), new System.Action<LienSGBDM.ContexteFrontEnd>(delegate(LienSGBDM.ContexteFrontEnd c) {
										lock (_MutexEdition) {
											autoEvents2[0].Set();
											ParamIDirect.OptionIDirect.PortTicket.PrintBonCD(c, modreg);
										}
									}));
									WaitHandle.WaitAll(autoEvents2, 60000, true);
								}
							}
						}
						// Reads from the clone taken before the work. Each prepaid-card line
						// contributes the number of the card carried by its payment.
						foreach (MetierDebit.DetVte detvte in metierdebitold.GetDetVtes()) { //CARTE PREPAYER
							if (detvte.IsDonneeCarteInterne) {
								lock (_MutexEdition) {
									listCpCarte.Add(detvte.DonneeCartePrePayer.ModReg.MetierCPCarte.GetCPCarteNoCPCarte().Value);
								}
							}
						}
						// Unlike the other waits, this event is set in a finally block. The thread
						// therefore waits, up to 60 s, for the whole drawer, ticket, bon and tape
						// sequence to end or fail.
						AutoResetEvent[] autoEvents3 = new AutoResetEvent[1];
						autoEvents3[0] = new AutoResetEvent(false);
						//TICKET DE VENTE
						LienSGBDM.SGBDM.Action(this._FenetreVente.GetForm(), new System.Action<LienSGBDM.ContexteFrontEnd>(delegate(LienSGBDM.ContexteFrontEnd c) {
							try {
								// The drawer opens only when some payment is cash (ESP) or cheque
								// (CHE).
								if (metierdebit.IsOpenTiroir()) {
									lock (_MutexEdition) {
										ImpressionDirect.ParamIDirect.OptionIDirect.PortTiroir.OpenTiroir(c);
									}
								}
								// && binds tighter than ||, so this means ticket 1, 3 or 4, or
								// ticket 2 for a non-member. Example: ticket 2 with a member skips
								// this block and gets the invoice further down.
								if (ticket == 1 || ticket == 3 || ticket == 4 || ticket == 2 && !metierdebit.IsMembre()) {
									lock (_MutexEdition) {
										if (ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.IsParametrage) {
											ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.PrintTicket(c, metierdebit, false, false);
										}
										else {
											ULog.ThreadLog.NF525.Audit150_ImprimanteIndisponible(string.Format("Impression ticket {0} aucun paramétre", RepGestionBase.Signature.FormatNF525DocumentNoInterne(metierdebit.GetLigVteNoLigVte().Value)));
										}
									}
									// Generation du bon
									foreach (MetierBon metierbon in metierdebit.GetBonDebit(c)) {
										// GetBonDebit returns the bons of payments with a negative
										// amount, which are the bons issued by this sale.
										lock (_MutexEdition) {
											ListeBon.PrintBon(c, metierbon, metierdebit.MetierJourneeVente.GetEntVteNoMagasin().ToString(), metierdebit);
										}
									}
									// Retour des bons à la fin de la transaction SILICONSALED
									if (c.UserParams.GetBool("ParamsSiliconSaladUse")) {
										// Bons handed back by the customer (positive amount) are
										// sent by code to the external API, whose address and
										// credentials are user parameters. A failure is only
										// logged as a warning, so the ticket sequence goes on.
										var listNoBon = new List<string>();

										foreach (MetierBon metierbon in metierdebit.GetBonRetour()) {
											lock (_MutexEdition) {
												listNoBon.Add(metierbon.GetBonCode());
											}

										}

										try {
											var api = new SiliconSaladApi(c.UserParams.GetString("ParamsSiliconSaladAdresseServeur"), c.UserParams.GetString("ParamSiliconSaladLogin"), c.UserParams.GetString("ParamSiliconSaladPW"));
											api.Customers(listNoBon.ToArray());
										}
										catch (Exception ErrorTransaction) {
											c.Logs.Warning("erreur Silicon Salad " + ErrorTransaction.ToString());
										}
									}
									foreach (MetierDebit.DetVte detvte in metierdebitold.GetDetVtes()) {
										// Defective lines that carry a message get a separate
										// printout with that message and the item code.
										if (detvte.Defectueux && detvte.IsMessageDefectueux) {
											lock (_MutexEdition) {
												ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.MessageDefectueur(c, detvte.MessageDefectueux, detvte.Code);
											}
										}
									}
									// Card labels print only when the label printer option is on.
									// The prepaid-card ticket prompt comes later, after the wait.
									if (ImpressionDirect.ParamIDirect.OptionIDirect.EltronCarte) {
										foreach (long cpCarte in listCpCarte) {
											lock (_MutexEdition) {
												ImpressionDirect.ParamIDirect.OptionIDirect.PortEltronCarte.PrintEtiquetteCarteInterne(c, cpCarte.ToString());
											}
										}
									}
								}
								// Mode 0 only records an audit entry here; the drawer and journal
								// tape are still handled.
								if (ticket == 0) {
									ULog.ThreadLog.NF525.Audit150_ImprimanteIndisponible(string.Format("Impression ticket {0} désactivée", RepGestionBase.Signature.FormatNF525DocumentNoInterne(metierdebit.GetLigVteNoLigVte().Value)));
								}
								// For 3 or 4 the ticket prints a second time after the normal
								// print above, with the first flag set for 3 and the second for 4.
								if (ticket == 3 || ticket == 4) {
									ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.PrintTicket(c, metierdebit, ticket == 3, ticket == 4);
								}
								lock (_MutexEdition) {
									// The journal tape prints for every non-external sale,
									// whatever the ticket mode.
									ImpressionDirect.ParamIDirect.OptionIDirect.PortBand.PrintBandeCaisse(c, metierdebit);
								}
							}
							finally {
								// Set even when a print throws, so a failure releases the wait
								// below instead of leaving it to run into its timeout.
								autoEvents3[0].Set();
							}
						}));
						WaitHandle.WaitAll(autoEvents3, 60000, true);
						// Asked only after the sale ticket sequence has ended or timed out, and
						// only when the sale had prepaid-card lines and the option is on. Each
						// card is reloaded by number before its ticket prints.
						if (listCpCarte.Count > 0 && ParamIDirect.OptionIDirect.EditeTicketCP_Carte) {
							if (MessageBox.Show(this._FenetreVente.GetForm(), LoadPack.StringFormat(this._MetierJourneeVente.GetNumberFormatInfo(), "Voulez-vous imprimer le ticket de carte prépayée?"), LoadPack.Translate("Demande d'impression"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
								AutoResetEvent[] autoEvents2 = new AutoResetEvent[1];
								autoEvents2[0] = new AutoResetEvent(false);
								LienSGBDM.SGBDM.Action(this._FenetreVente.GetForm(), new System.Action<LienSGBDM.ContexteFrontEnd>(delegate(LienSGBDM.ContexteFrontEnd c) {
									lock (_MutexEdition) {
										autoEvents2[0].Set();
										foreach (long cpCarte in listCpCarte) {
											MetierCPCarte metiercpcarte = MetierCPCarte.LoadFromCPCarte(c, cpCarte);
											ParamIDirect.OptionIDirect.PortTicket.TicketCartePrePayer(c, metiercpcarte, metierdebit);
										}
									}
								}));
								WaitHandle.WaitAll(autoEvents2, 60000, true);
							}
						}
						// Members in ticket mode 2 get an invoice instead of a ticket. Each
						// handler is created only if its local is still null.
						if (ticket == 2 && metierdebit.IsMembre()) {
							if (launchHandler == null) {
								launchHandler = new LienSGBDM.Impressions.VReporter.LaunchHandler(delegate(RepGestionBase.ContexteMetier ctx) {
									CustomReports.CustomReportFormater liasse = null;
									ManagedReports.Elements.EMElementLibrary lib = null;
									// Creates or loads the invoice for this sale number, renders
									// each of its reports into one formatter and returns it; null
									// means there is nothing to print. The formatter's first
									// argument is true in IsolatedMode or ModeEcoleCaisse, or when
									// report loading set the ref drawer flag.
									MetierFacture facture = MetierFacture.CreateOrFacture(ctx, metierdebit.GetLigVteNoLigVte().Value.ToString(), true, null, null, null, null, null, null, null, null, null, null, null, null);
									if (facture != null) {
										bool tiroir = false;
										CustomReport[] reps = MetierFacture.GetFacturesReports(ctx, new string[] { facture.GetFactureNoFacture().ToString() }, ref tiroir, lib);
										if (reps != null && reps.Length > 0) {
											liasse = new CustomReportFormater(ctx.IsolatedMode || ctx.ModeEcoleCaisse | tiroir, "SPECIMEN");
											foreach (CustomReport rep in reps) {
												rep.RenderInto(ctx, liasse, null);
											}
										}
									}
									return liasse;
								});
							}
							if (errorHandler == null) {
								errorHandler = new LienSGBDM.Impressions.VReporter.CallBackErrorHandler(delegate(System.Exception e) {
									UEG_Exception uex = e as UEG_Exception;
									// Only the error code tested here becomes a message box and
									// returns true. Any other exception returns false.
									if (uex != null && uex.UError.IdErr == 16777378) { //Impossible de générer una facture sans article
										MessageBox.Show(this._FenetreVente.GetForm(), LoadPack.Translate("Impossible de générer une facture pour une vente sans article !"), LoadPack.Translate("Erreur"));
										return true;
									}
									return false;
								});
							}
							LienSGBDM.Impressions.VReporter.LoadPrintEnvAndLaunch(this._FenetreVente.GetForm(), launchHandler, null, errorHandler);
						}
						// When change is due and a customer display is active, a total line
						// showing the negated change is queued to the display. Example: 5.00 of
						// change is shown as -5.00.
						if (this.RenduMonnaies != 0 && _IsAfficheur()) {
							GestionAfficheur.AfficheurEnCours.ModeVente = true;
							DonneeVente dV = new DonneeVente();
							dV.Total = true;
							dV.Symbole = _MetierJourneeVente.GetSymboleMonnaire();
							dV.PrixTotal = -this.RenduMonnaies;
							dV.Text = LoadPack.Translate("Rendu monnaie");
							GestionAfficheur.AfficheurEnCours.QueueVente.Enqueue(dV);
						}
					}
					#endregion
					// Starts a new debit and refreshes the window after every print step. The
					// captured metierdebit still points to the closed sale.
					this.InitNewDebit(null, null, false, "", null);
					this.AfficheDebit();
				}
				finally
				{
					// Runs the same reset when the current debit still carries a sale number, so
					// an exception thrown earlier in the work still leads to a reset.
					if (this._MetierDebit != null && this._MetierDebit.GetLigVteNoLigVte() != null)
					{
						this.InitNewDebit(null, null, false, "", null);
						this.AfficheDebit();
					}
				}
				// The parameter is checked again at the end. The URL was computed before the debit
				// was replaced, and Process.Start hands it to the system's default handler.
				if (url != "" && Parametre.CurrentUser.Params.GetBool("ParamsSolPayOpen")) {
					System.Diagnostics.Process.Start(url);
				}
			});
			// Uses the Form argument when no sale window is attached.
			LienSGBDM.SGBDM.Action(this._FenetreVente == null ? Form : this._FenetreVente.GetForm(), work);

		}

		public void _PreVidage(System.Windows.Forms.Form Form, Listes.ListeAvecBouton Liste) {
			// Without a debit the normal run takes over and no print question is asked.
			if (this._MetierDebit == null)
			{
				this._Run(Form, Liste);
			}
			else 
			{
				// MetierDebit.GetObligationImpression returns Impossible for a sale with no lines,
				// so such a sale prints nothing here.
				if (this._MetierDebit.GetObligationImpression() != ObligationImpression.Impossible) {
					if (this._MetierDebit.GetObligationImpression() == ObligationImpression.Obligatoire) {
						this._Imprimer(Form, Liste);
						return;
					}
					// Optional printing asks Yes/No/Cancel, and Cancel prints nothing.
					DialogResult answer = MessageBox.Show(this._FenetreVente.GetForm(), LoadPack.Translate("Voulez-vous imprimer le ticket ?"), LoadPack.Translate("Demande d'impression"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if (answer == DialogResult.Yes) {
						this._Imprimer(Form, Liste);
					}
					else if (answer == DialogResult.No) {
						// No still runs _Imprimer when a cash or cheque payment needs the drawer,
						// since the drawer is opened from that print work.
						if (this._MetierDebit.IsOpenTiroir()) {
							this._Imprimer(Form, Liste);
						}
						
					}
					return;
				}
			}
			
		}


		public void _ImpressionReservation(System.Windows.Forms.Form _Parent, System.Windows.Forms.Form Form, Listes.ListeAvecBouton Liste, bool IsRunClientLoaded) {
			ListeReservation lr = new GestionVteBis.Reservation.ListeReservation(this.getMetierDebitAvantVente());
			// Runs when the list closes and its parent is reactivated. Customer orders and
			// delivery notes are loaded into the sale, and undetermined orders are printed.
			lr.ApresParentReactive += new EventHandler(delegate(object sender, EventArgs e) {
				if (lr.DialogResult == DialogResult.OK) {
					if (lr.TypeCommande == TypeCdeClient.OrderCustomer || lr.TypeCommande == TypeCdeClient.DeliveryNote) {
						no_entcdecli = lr.No_Si_EntCdeCli;
						// m is the member number as text, and empty means none. A non-empty value
						// must parse as Int64, or Convert.ToInt64 throws.
						string m = lr.No_MembreRet;
						decimal total = lr.MontantTotal;
						if (total != 0) // si montant à régler par le client
						{
							// Processes pending Windows messages before the deposit window opens;
							// a non-zero total always ends with return after showing it.
							SendKeys.Flush();
							GenerationAcompteReservation gar = new GenerationAcompteReservation();
							gar.ApresParentReactive+= new EventHandler(delegate(object sender3, EventArgs e3)
							{
								if (gar.DialogResult==DialogResult.OK)
								{
									this._FenetreVente.ControlRecherche.Focus();
									LienSGBDM.SGBDM.Action(this._FenetreVente.GetForm(), delegate(LienSGBDM.ContexteFrontEnd c)
									{
										// The order's article codes, in line order. A null list
										// and an empty list lead to different branches below.
										System.Collections.Generic.List<string> articles = MetierDebit.GetArticlesSaisiesDansReservation(c, gar.Ctx, gar.GetEntCdeCliNo());
										if (articles != null)
										{
											if (articles.Count > 0)
											{
												// Loads the history line of the order's stock
												// movement and scans its article code. The scan
												// callback removes a line still in creation mode and
												// recalculates, then tags the ticket line with the
												// reservation message.
												HistoLigneVente.MetierHistoLigneVente metierhistolignevente = HistoLigneVente.MetierHistoLigneVente.LoadFromMvtStk(MVT.MetierCde.GetCode(), roo_noentcdecli: gar.GetEntCdeCliNo());

												if (metierhistolignevente != null)
												{
													if (this.Scan(metierhistolignevente.GetArtCode(), true, false, null, new EventHandler(delegate(object obj, EventArgs arg)
													{
														GestionVente.LigneVente.LigneVente ligvte = (GestionVente.LigneVente.LigneVente)this._FenetreVente.Vente.CurrentRecord.Metier;
														if (ligvte.CreationMode)
														{
															this._MetierDebit.RemoveGestionListArticle(ligvte);
															this.RecaculLesLignes();
														}
														string reservationmessage = "Cette ligne a été crée depuis la fiche de la commande client";
														int idxligne = this.Ticket_Vente.GetListeTickNb().GetNoEnreg(ligvte.GetMetierDetTicket());
														TicketVenteGestion._ProposeReservationLiee(ligvte.GetEntCdeCliNo(), ligvte.GetDetCdeCliNo());
														ligvte.GetMetierDetTicket().SetLignTickReservationMessage(c, reservationmessage);
														this.Ticket_Vente.GetListeTickNb().RowEditMetier(idxligne, ligvte.GetMetierDetTicket());
													})))
													{
														// When the scan succeeds, enumerated articles of the
														// sale that also appear in the order receive the
														// order's serial numbers, but only when some are
														// returned.
														foreach (Gestion.MetierArticle metierarticle in this._MetierDebit.GetMetierArticles())
														{
															if (metierarticle.GetBaseArticle().Enumere)
															{
																if (articles.Contains(metierarticle.GetBaseArticle().ArtCode)) {
																	List<string> serieux = MetierDebit.GetSerieursEnCours(c, gar.Ctx, gar.GetEntCdeCliNo(), metierarticle.GetBaseArticle().ArtCode);
																	if (serieux != null) {
																		if (serieux.Count > 0)
																			metierarticle.SetArtListeSerieux(serieux);
																	}
																}
															}
														}

														GestionVte.LigneVente.LigneVente ligvte = (GestionVte.LigneVente.LigneVente)this._FenetreVente.Vente.CurrentRecord.Metier;

														ligvte.SetLignVtePrixUnitaire(c, ligvte.DetVte.Article.GetArtPrix());
														// The current line gets the article price and a
														// quantity prompt with precision 3. The callback
														// truncates the value to int, then recalculates the
														// lines and refreshes the order and the remaining
														// amount. Example: 2.75 entered becomes 2.
														ligvte.SetQuantiteVente(c, 1, gar.Ctx.GetPrecision(3), UnitValue.Console.GetQuantiteWithUnit, new System.Action<UnitValue.ValeurAvecUnit>(delegate(UnitValue.ValeurAvecUnit v)
														{
															int qte = (int)v.Value;
															this._MetierDebit.SetArtQte(null, ligvte.DetVte.Article, qte);
															this.RecaculLesLignes();
															this.AfficheCde(c);
															this.ResteAPayer();
															return;
														}));
														
													}
												}
											}
											else
											if (MessageBox.Show(gar, LoadPack.Translate("Le nombre d'articles saisis est inférieur au montant de la réservation, Souhaitez-vous continuer ?"), LoadPack.Translate("Montant inférieur"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
												// Reached only when the order has no article codes
												// and the cashier chooses to continue.
												if (m != "") {
													this.ChangeClient(Convert.ToInt64(m));
												}
												else {
													this._FenetreVente.ControlRecherche.Focus();
												}
											}
											else
											{
												// Declining ends with an error message, and a null
												// article list gets the same error.
												LienSGBDM.EcrisMoi.UneErreurDeCode(c, "Vous devez avoir scanné au moins un article pour pouvoir générer l'acompte", null);
											}
										}
										else
										{
											LienSGBDM.EcrisMoi.UneErreurDeCode(c, "Vous devez avoir scanné au moins un article pour pouvoir générer l'acompte", null);
										}
									});
									Traitement.ReqAffScan = true;

								}
								else if (m != "") {
									// Closing the deposit window without OK still loads the
									// order's member when one is given.
									this.ChangeClient(Convert.ToInt64(m));
									this._FenetreVente.ControlRecherche.Focus();
								}
							});
							gar.ShowOwned(this._FenetreVente.GetForm());
							return;
						}
						// Zero total: focus returns to the search field, and the order's member
						// becomes the customer only if the sale has no member yet.
						this._FenetreVente.ControlRecherche.Focus();
						// charger client si carte de fidélité dans commande client
						if (!this._MetierDebit.IsMembre() && m != "") {
							this.ChangeClient(Convert.ToInt64(m));
						}
						return;
					}
				}
				// An undetermined order is printed rather than loaded. Its number is grouped under
				// its type, the first delegate fills liasse, and the second launches printing only
				// when liasse is not null.
				if (lr.DialogResult == DialogResult.OK && lr.TypeCommande == TypeCdeClient.IndeterminedCde)
				{
					Dictionary<TypeCdeClient, List<string>> nosByType = new Dictionary<TypeCdeClient, List<string>>();
					
					nosByType.Add(TypeCdeClient.IndeterminedCde, new List<string>());
					nosByType[TypeCdeClient.IndeterminedCde].Add(lr.No_Si_EntCdeCli);
					CustomReports.CustomReportFormater liasse = null;
					LienSGBDM.SGBDM.Action(lr.FindForm(), delegate(LienSGBDM.ContexteFrontEnd c)
					{
						liasse=ImpressionDirect.ParamIDirect.OptionIDirect.PortTicket.ImpressionReservation(c, nosByType);
					}, delegate(DesignProgress.Traitment t)
					{
						if (liasse!=null)
						LienSGBDM.Impressions.VReporter.LoadPrintEnvAndLaunch(lr, delegate(RepGestionBase.ContexteMetier ctx)
						{
							return liasse;
						});
					});
				}
			});
			// Opens the list modally on the sale form; the handler above does the work once it
			// closes.
			lr.ShowDialog(_FenetreVente.GetForm());
		}

		public MetierTicket.TypeDuTri[] _GetTypesTriPrepVente(RepGestionBase.ContexteMetier Ctx, Listes.ListeAvecBouton Liste) {
			// A given list gets no sort types (null). Without one, the Primaires, Secondaires and
			// SansCP sorts apply, in that order.
			if (Liste != null)
				return null;
			return new MetierTicket.TypeDuTri[] {
			MetierTicket.TypeDuTri.Primaires,
			MetierTicket.TypeDuTri.Secondaires,
			MetierTicket.TypeDuTri.SansCP};
		}

		public DrawingBrush.RechercheStyle _GetRechercheStyle(Listes.ListeAvecBouton l, RepGestionBase.AvRecherche recherche) {
			// Always the window style, whatever list or search is passed.
			return Style.FENETRE;
		}
	}
}
