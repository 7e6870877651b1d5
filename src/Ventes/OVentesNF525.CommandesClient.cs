/*
 * Adds client-order handling to the sales screen: taking a deposit or reservation payment on the
 * current sale, and loading chosen client orders into the basket. AcompteReserve opens the dialog.
 * On OK it adds a negative payment line, ties it to the order in no_entcdecli, refreshes the
 * screen and prints reservation documents for the quotes and orders in CreateCarts.NosCdestypes.
 * RechercheCodeScan loads the chosen orders and one barcode per model and size in a task run by a
 * ProgressForm. When that task ends without error, its handler sets the client and adds each order
 * line that still has remaining quantity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

using TemplateObjet;
using DesignProgress;
using RepGestionBase;
using agf = AvForm.VForms.GestionFiche;
using LienSGBDM;
using LoadResources;
using AvSaisie.Lieur;
using AvSaisie.Design;
using Ventes.GestionVente;
using CustomReports;
using RepCommon;
using System.Linq;
using piu_iCatalog.GestionCdes;
using norteRo;
using static evroBex.MetierDebit;
using VReport.Formaters;
using LienSGBDM.Impressions;
using ImpressionDirect;

namespace Ventes
{
    public partial class OVentesNF525 : AvSaisie.Lieur.IOVentesNF525
    {
		/// <summary>
		/// The result is read after the modal dialog returns: true when the percentage left in the
		/// dialog is under 100, whichever button closed it.
		/// </summary>
		public bool AcompteReserve()
		{
			// The deposit is a share of the real TTC sum of the payments (LesRegs), not of
			// GetTotalTTC.
			decimal d_total = _MetierDebit.LesRegs.SommeReelleTTC;
			GenerationAcompteReservation gar = new GenerationAcompteReservation(d_total);
			// Closed fires before ShowDialog returns, so the payment line exists before the return
			// value is computed.
			gar.Closed += (sender, e) =>
			{
				if (gar.DialogResult == DialogResult.OK)
				{
					ModReg modreg = null;
					// A deposit uses payment code epa and a reservation uses era. Both amounts are
					// negative and rounded to a whole unit, e.g. a total of 89.90 at 30 gives
					// -Math.Round(26.97) = -27.
					if (gar.Acompte)
						modreg = _MetierDebit.AddModReg("epa", -Math.Round(d_total * gar.P100 / 100));
					else
						modreg = _MetierDebit.AddModReg("era", -Math.Round(d_total * gar.P100 / 100));

					// Links the new payment to the order number in no_entcdecli. Convert.ToInt64
					// throws FormatException if no_entcdecli is still the empty string set by
					// InitNewDebit.
					SGBDM.Action(_FenetreVente.GetForm(), c => modreg.SetSiEntCdeCli(c, Convert.ToInt64(no_entcdecli)), t =>
					{
						// The payment is selected and the sale and customer display are refreshed
						// only in the completion callback, after the database step.
						_FenetreVente.ListReglement.SelectReference = modreg;
						_FenetreVente.ListReglement.ActiveFocus = false;
						AfficheDebit();
						_AddAfficheurTotal();

						CustomReportFormater liasse = null;
						try
						{
							// Splits the order numbers in CreateCarts.NosCdestypes into quotes and
							// orders for the reservation print.
							Dictionary<TypeCdeClient, List<string>> nosByType = new Dictionary<TypeCdeClient, List<string>>();

							nosByType.Add(TypeCdeClient.DEVIS, CreateCarts.NosCdestypes.Where(nos => nos.Value == TypeCdeClient.DEVIS).Select(nos => nos.Key).ToList());
							nosByType.Add(TypeCdeClient.COMMANDE, CreateCarts.NosCdestypes.Where(nos => nos.Value == TypeCdeClient.COMMANDE).Select(nos => nos.Key).ToList());

							SGBDM.Action(_FenetreVente.GetForm(), c => liasse = ParamIDirect.OptionIDirect.PortTicket.ImpressionReservation(c, nosByType), t2 =>
							{
								// Prints only when ImpressionReservation returned a report.
								if (liasse != null)
									VReporter.LoadPrintEnvAndLaunch(_FenetreVente.GetForm()
										, ctx => liasse);
							});
						}
						catch (Exception ex)
						{
							MessageBox.Show("Echec génération des documents clients : " + ex.Message, "Attention!");
						}
					});

				}
			};
			gar.ShowDialog(_FenetreVente.GetForm());

			return gar.P100 < 100;
		}

        public void RechercheCodeScan(object source, Listes.BrowseEventDataArgs e)
        {
			// ccs and dic are shared between the task, which fills them, and the handler below,
			// which reads them.
			CommandeClient[] ccs = null;
			Dictionary<string, string> dic = new Dictionary<string,string>();

			Traitment progress = new Traitment((Source, Stats) =>
				{
					List<string> nos = new List<string>();
					// ChampsDeSelection must be an object array of order ids; each id is converted
					// to a string.
					foreach (object id in (object[]) e.ChampsDeSelection)
						nos.Add(Convert.ToString(id));

					ccs = CommandeClient.CreateFromNoCdesClient(Source, SGBDM.ListeConnexions, Parametre.CurrentUser.Params, nos.ToArray());
					List<CommandeClient> devisCdes = new List<CommandeClient>();
					List<string> critmods = new List<string>();
					List<string> libTailles = new List<string>();

					// Keeps only quotes and orders. Each of their lines adds its model, and each
					// size with remaining quantity adds its size, to the code lookup.
					foreach (CommandeClient cc in ccs)
						if (cc.CdeClient == TypeCdeClient.DEVIS || cc.CdeClient == TypeCdeClient.COMMANDE)
						{
							devisCdes.Add(cc);

							foreach (LigneCommandeClient l in cc)
							{
								critmods.Add(l.Produit.NoCritmod);

								foreach (DetailLigneCommandeClient dl in l)
									if (dl.Qte_restante > 0) //pour les devis il y aura un decalage entre Qte_restante et l'atricle venu dans le panier si transfert de stock en cours
										libTailles.Add(dl.Taille.NoLibTaille);
							}
						}
					ccs = devisCdes.ToArray();
					// A null ccs tells the handler there is nothing to add.
					if (ccs.Length == 0 || critmods.Count == 0 || libTailles.Count == 0)
					{
						ccs = null;
						return;
					}
					#region requete code
					StringBuilder sbEan = new StringBuilder();
					// Returns one code per model and size pair; MIN picks the lowest when several
					// codes exist. The two IN filters are independent, so pairs mixing the model
					// of one line with the size of another can also come back; they only add
					// unused keys to dic.
					sbEan.Append("SELECT DISTINCT MIN(c.code), cc.no_libtaille, cc.no_critmod ");
					sbEan.Append("FROM code AS c ");
					sbEan.Append("LEFT JOIN critcode AS cc ON(c.no_code = cc.no_code) ");
					sbEan.Append("WHERE ");
					sbEan.AppendFormat("cc.no_critmod IN({0}) AND ", StringSQL.GenerationIN(critmods));
					sbEan.AppendFormat("cc.no_libtaille IN({0}) ", StringSQL.GenerationIN(libTailles));
					sbEan.Append("GROUP BY cc.no_critmod, cc.no_libtaille ");

					RepGestionSQL.SQLDirectReader reader = new RepGestionSQL.SQLDirectReader(SGBDM.ListeConnexions, sbEan.ToString());
					reader.DatasTraitment += (Reader, SqlDataResult) =>
					{
						while (SqlDataResult.DataReader.Read())
						{
							Reader.CancelCheck();
							// The key is critmod-libtaille, e.g. "12-5", in the same format the
							// handler builds when adding lines.
							string key = string.Format("{0}-{1}", SqlDataResult.DataReader.GetString(2), SqlDataResult.DataReader.GetString(1));
							if (!dic.ContainsKey(key))
								dic.Add(key, SqlDataResult.DataReader.GetString(0).Trim());
						}
					};
					reader.Execute(Source);
					#endregion requete code
				});
			progress.ExceptionHandling += (Traitment Source, Exception Error, ref bool ExceptionHandled) =>
				{
					if (Error == null)
					{
						if (ccs == null)
							return;
						
						#region commande client
						//client
						string noClient = ccs[0].Client.NoMembre;
						// The client is taken from the first order only. It is set only when the
						// sale has no member yet and that order has a member number.
						if (!_MetierDebit.IsMembre() && noClient != "")
							ChangeClient(Convert.ToInt64(noClient));
						//fenetre
						_FenetreVente.ControlRecherche.Focus();
						int nbArticles = 0;
						foreach (CommandeClient cc in ccs)
						{
							// Registers each order on the debit before its lines are added.
							_MetierDebit.AddCdeClis(Convert.ToInt64(cc.NoCde));
							foreach (LigneCommandeClient lccli in cc)
								foreach (DetailLigneCommandeClient dlccli in lccli)
									if (dlccli.Qte_restante > 0)
									{
										nbArticles++;
										string key = string.Format("{0}-{1}", lccli.Produit.NoCritmod, dlccli.Taille.NoLibTaille);
										// A pair with no code found gets an empty code and is sold
										// without one. AddArticle also overwrites no_entcdecli, so
										// after the loop it holds the last order added.
										AddArticle(Convert.ToInt64(lccli.Produit.NoCritmod),
											Convert.ToInt64( dlccli.Taille.NoLibTaille),
											dic.TryGetValue(key, out string code) ? code : "", //article sans code : vendu sans code
                                            QueVeuxTu.TAction.Vente
											, dlccli.Qte_restante, dlccli.Pvuttc, cc.NoCde,
                                            TypeQuarantaine._NC);
									}
						}
						// AddArticle refreshes the display for each line it adds. When no line was
						// added, the sale is refreshed here once.
						if (nbArticles == 0)
							AfficheDebit();
						#endregion commande client
					}
				};
			ProgressForm form = new ProgressForm(progress);
			form.Launch(source);
		}
    }
}
