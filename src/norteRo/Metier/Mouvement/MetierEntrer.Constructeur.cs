/*
 * Manages stock vouchers, either order headers (entcde) or movement headers (entmvt), chosen by
 * the Cde flag of TypeEntrer. Each voucher has headers per store, lines per criterion and details
 * per article. The private constructor caches stores and tax groups, then wires three events.
 * After load, header values are copied into fields. Before save, headers are sorted by store code,
 * collection, dates and user are filled, and empty details and lines are deleted; inside the save
 * transaction, the linked model is saved. The nested Mouvement maps order and movement types to
 * TypeConvertion and back, and static lists decide which voucher types count as clonable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using norteRo.Metier.BaseSetup;
using RepCommon;
using RepGestionBase;
using RepGestionBase.Replication;
using RepGestionSQL;
using RepMetier;
using TemplateObjet.ParamsControl;
using TemplateObjet.ParamsControl.TypeParametre;

namespace norteRo.Metier.Mouvement
{
	/// <summary>
	/// Code Attention si modif de la base !!!
	/// </summary>
	public partial class MetierEntrer : CMetier, IOptionOArondi
	{
		[Description("Description d'un mouvement de stock")]
		public partial class Mouvement
		{
			[Description("Date du mouvement")]
			public DateTime? DateMouvment;
			[Description("Code du magasin sur le deux systèmes")]
			public long? CodeMagasin;
			[Description("Tag de lien avec le Méta-Central")]
			public string TagMeta;
			[Description("Tag de lien avec un autre bon au format du Méta-Central")]
			public string TagLien;
			[Description("Catégorie de bon : 0 - Commande, 1 - réception et 2 - transfert")]
			public int Type;
			[Description("Clé TLR unique")]
			public Int64 Keytlr;
			[Description("Type d'entête du bon")]
			public TypeConvertion TypeEntete;
			[Description("Tag du fournisseur au format du Méta-Central")]
			public string TagFournisseur;
			[Description("Tag de la collection au foarmat du Méta-Central")]
			public string TagCollection;
			[Description("Le bon est annulé : oui/non")]
			public bool Annulation;
			[Description("Tag de lien du bon annulé au format du Méta-Central")]
			public string TagAnnulation;
			[Description("Tag d'importation")]
			public string TagMvt;
			[Description("Libellé")]
			public string Libelle;

			/// <summary>
			/// Partiel maps to CdePartiel. Any other order type below Reassort in the enum's order
			/// counts as a season order, and the rest as restocking.
			/// </summary>
			public static TypeConvertion GetTypeConvertion(TypeCde TypeCde)
			{
				if (TypeCde == TypeCde.Partiel)
					return TypeConvertion.CdePartiel;
				if (TypeCde < TypeCde.Reassort)
					return TypeConvertion.CdeSaison;
				return TypeConvertion.CdeReassort;
			}

			/// <summary>
			/// Named types are checked first. The rest fall back on the enum's order: below
			/// EntrerAjustement is a reception, from there up to DefDispo an adjustment, and
			/// anything after has no conversion.
			/// </summary>
			public static TypeConvertion GetTypeConvertion(TypeMvt TypeMvt)
			{
				switch (TypeMvt)
				{
					case TypeMvt.SortieAvoirClient: return TypeConvertion.AI;
					case TypeMvt.Retournisseur:
					case TypeMvt.RetournisseurCumul: return TypeConvertion.Retournisseur;
					case TypeMvt.EntreeCde:
					case TypeMvt.EntreeCdePartiel: return TypeConvertion.CdeReception;
					case TypeMvt.SortieMvtPrix: return TypeConvertion.ChangePrix;

				}

				if (TypeMvt < TypeMvt.EntrerAjustement)
					return TypeConvertion.Reception;
				if (TypeMvt <= TypeMvt.DefDispo)
				{
					return TypeConvertion.Ajustement;
				}
				
				return TypeConvertion.Aucun;
			}

			/// <summary>
			/// Only the partial and restocking conversions map back to an order type; every other
			/// value, CdeSaison included, gives Aucun.
			/// </summary>
			public static TypeCde GetTypeCommande(TypeConvertion TypeConvertion)
			{
				switch (TypeConvertion)
				{
					case TypeConvertion.CdePartiel:
						return TypeCde.Partiel;
					case TypeConvertion.CdeReassort:
						return TypeCde.Reassort;
				}
				return TypeCde.Aucun;
			}

			/// <summary>
			/// Aucun has no movement and throws. Every value not listed, Ajustement included, gives
			/// TypeMvt.Ajustement, so an EntrerAjustement converted there and back comes out as
			/// TypeMvt.Ajustement.
			/// </summary>
			public static TypeMvt GetTypeMouvement(TypeConvertion TypeConvertion)
			{
				switch (TypeConvertion)
				{
					case TypeConvertion.Aucun:
						throw new ArgumentException("TypeConvertion.Aucun");
					case TypeConvertion.AI:
						return TypeMvt.SortieAvoirClient;
					case TypeConvertion.Retournisseur:
						return TypeMvt.Retournisseur;
					case TypeConvertion.CdeReception:
						return TypeMvt.EntreeCde;
					case TypeConvertion.Reception:
						return TypeMvt.EntrerStandard;
					case TypeConvertion.AjustementTransfert:
						return TypeMvt.EntrerReassort;
					case TypeConvertion.ChangePrix:
						return TypeMvt.SortieMvtPrix;
					default:
						return TypeMvt.Ajustement;
				}
			}
		}

		#region Variables
		private string _Libelle = "";
		private string _TagMeta = "";
		private string _Tag = "";
		/// <summary>
		/// Replaced after load by the date of the first non-cancelled header, or by the first
		/// header's date when all are cancelled.
		/// </summary>
		public DateTime _DateEnt = DateTime.Now;
		private Decimal _Parite = 1;
		private Decimal _Coef_Pa = 1;
		private int _Flag_Type = 1;
		private string _Memo = "";
		#endregion

		private Dictionary<long, MetierMonnaiesParites> _MagMonnaies = new Dictionary<long, MetierMonnaiesParites>();
		private Dictionary<long, MetierDisponibilite> _DicMetierDisponibilite = new Dictionary<long, MetierDisponibilite>();
		/// <summary>
		/// Headers keyed by no_magasin, filled after each load. NewClass clears it when the header
		/// table is recreated.
		/// </summary>
		private Dictionary<long, TClassTable> _DicEntMagasin = new Dictionary<long, TClassTable>();
		private Dictionary<long, Dictionary<MagicNumber, TClassTable>> _DicLigneMagCrit = new Dictionary<long, Dictionary<MagicNumber, TClassTable>>();
		private Dictionary<long, MetierDisponibilite> _DicDispo = new Dictionary<long, MetierDisponibilite>();

		/// <summary>
		/// Every store with its HT price flag and country, read once in the constructor;
		/// Dictionary.Add needs each no_magasin only once in the result.
		/// </summary>
		private Dictionary<long, CMagasin> _DicMag = new Dictionary<long, CMagasin>();
		private Dictionary<long, MetierGroupeTaxe> _DicMetierGroupeTaxe = new Dictionary<long, MetierGroupeTaxe>();

		private static SemaphoreSlim Semaphore = new SemaphoreSlim(2);
		private static object _lockobjet = new object();
		private static long? _keytlr = null;

		/// <summary>
		/// Runs the store and tax-group queries at construction, so each instance pays for those
		/// reads, then attaches the load and save handlers.
		/// </summary>
		private MetierEntrer(ContexteMetier ContexteMetier, TypeEntrer TypeEntrer, IParamsValues UserParams)
			: base(false)
		{
			_TypeEntrer = TypeEntrer;
			_UserParams = UserParams;

		NewMetier();

			TransactionClient = true;
			RepPriorities = RepCommon.Constantes.RepPriorities.SansPriorites;

			ContexteMetier.SQLReader("SELECT no_magasin, enpvht,no_pays " +
																	$" FROM magasin" ,
																	data =>
																			 {
																				CMagasin magasin = new CMagasin();
																				magasin.no_magasin = data.DataReader.GetInt64(0);
																				magasin.enpvht = data.DataReader.GetBoolean(1);
																				magasin.no_pays = data.DataReader.GetInt64(2);
																				_DicMag.Add(magasin.no_magasin, magasin);
																			 });

			foreach (var no_groupe_taxe in ContexteMetier.SqlQueryListInt64("SELECT no_groupe_taxe FROM groupe_taxe"))
			{
				_DicMetierGroupeTaxe.Add(no_groupe_taxe, MetierGroupeTaxe.LoadFromGroupeTaxe(ContexteMetier, no_groupe_taxe.ToString()));
			}

      EvApresLoad += delegate (object sender, ContexteMetierForLoadEventArgs e)
			  {
					// A second header for the same store would make Add throw.
					foreach (TClassTable entete in _Entete)
					{
						_DicEntMagasin.Add((long) entete["no_magasin"], entete);
					}

				// Copies header fields into the object's fields, stopping at the first header that
				// is not cancelled. When all headers are cancelled, the loop runs to the end, so
				// the last header's values remain.
				bool flagtrouve = false;
				foreach (TClassTable entete in _Entete)
				{
					_No_Entech = (long?)entete["no_entech"];
					_No_Collection = (long)entete["no_collection"];
					_Libelle = (string)entete["libelle"];
					_Memo = (entete["memo"]!=null)?(string)entete["memo"]:"";
					_Tag = (string)entete["tag"];
					_No_Lien = (long?)entete["no_entcdelien"];
					_TagMeta = (string)entete["tagmeta"];

					// A null annulation counts as not cancelled.
					if (entete["annulation"] == null || !(bool)entete["annulation"])
					{
						flagtrouve = true;
						_DateEnt = (DateTime)entete["date_ent"];
					}
					_No_Collection = (long)entete["no_collection"];
					_No_Double_Monnaie = (long?)entete["no_double_monnaie"];
					_No_Fournisseur = (long?)entete["no_fournisseur"];
					_Multi = (bool)entete["multi"];
					_Parite = (decimal)entete["parite"];
					_Frais = (decimal)entete["frais"];
					_Coef_Pa = (decimal)entete["coef_pa"];
					_Flag_Type = Convert.ToInt32(entete["flag_type"]);
					_flag = Convert.ToInt32(entete["flag"]);
					if (flagtrouve)
						break;
				}
				// All headers are cancelled: the date comes from the first header.
				if (!flagtrouve)
				{
					foreach (TClassTable entete in _Entete)
					{
						_DateEnt = (DateTime)entete["date_ent"];
						break;
					}
				}
			};

			EvAvantSauvegarde += delegate (object sender, ContexteMetierEventArgs e)
			{
				// Store codes of the headers' stores, used only to sort the headers by
				// code_magasin before saving.
				Dictionary<long, int> dicmag = e.ContexteMetier.SqlQueryMap<long, int>($"SELECT no_magasin, code_magasin FROM magasin WHERE no_magasin IN({StringSQL.GenerationIN(Magasins())})"
				   , 0, 1
				   );

				_Entete.Sort((x, y) =>
				 {
					 return dicmag[(long)x["no_magasin"]].CompareTo(dicmag[(long)y["no_magasin"]]);
				 });


				if (GetAllNoCollection() == null)
					SetAllNoCollection(MetierCollection.AutoCollection(e.ContexteMetier));

				bool affilie = false;
				// For an affiliated supplier, the purchase costs of every detail are zeroed
				// further down.
				if (GetAllNoFournisseur() != null)
					affilie = (bool)e.ContexteMetier.SQLReader($"SELECT affiliation FROM fournisseur WHERE no_fournisseur = {GetAllNoFournisseur()}");

				bool Reconditionne = false;
				bool recep_Ref = false;
				bool forceRetour0 = false;
				// Only receptions whose movement type is SortieMvtPrix or later in the enum order
				// take the reconditioning path. recep_Ref and forceRetour0 narrow it further, to
				// reference receptions and to price changes.
				if (_TypeEntrer == TypeEntrer.Reception && GetAllMvtFlagType() >= TypeMvt.SortieMvtPrix)//Pas un ajustement ou inv.
				{
					Reconditionne = true;
					recep_Ref = (GetAllMvtFlagType() == TypeMvt.EntrerReference);
					forceRetour0 = (GetAllMvtFlagType() == TypeMvt.SortieMvtPrix);
				}
				
				string no_Profil = e.ContexteMetier.UserParams.No_Profil;
				// An empty or non-numeric profile falls back to profile 16384 to find the revision
				// user written on each line.
				long No_User = Convert.ToInt64(e.ContexteMetier.SQLReader($"SELECT no_rev_user FROM profil WHERE no_profil = {((no_Profil != "" && long.TryParse(no_Profil, out long noProfil)) ? noProfil : 16384)}"));


				// Rows to delete are collected first and deleted only after every header has been
				// walked, so the loops never remove rows from tables they are enumerating.
				List<TClassTable> lt = new List<TClassTable>();
				foreach (TClassTable entete in _Entete)
				{
					foreach (TClassTable ligne in entete.GetTables(LigTable))
					{
						if (ligne["date_liv"] == null)
							ligne["date_liv"] = entete["date_ent"];

						ligne["heureutc"] = DateTime.UtcNow;
						ligne["no_rev_profil"] = No_User;

						MetierModele.CritMod lcritmod = (MetierModele.CritMod)ligne["metiermodele.critmod"];

						// quantiteremplie means the line keeps at least one detail.
						// compteurdetailsremplis adds up the kept quantity and the priced details,
						// and clears the line's cancellation. compteuretourmodelelec counts empty
						// details kept on a model that is not Pm.
						bool quantiteremplie = false;
						int compteuretourmodelelec = 0;
						int compteurdetailsremplis = 0;
            foreach (TClassTable ligneDetails in ligne.GetTables(DetTable))
            {
              // tarif: the detail has a selling price above zero, with or without tax.
              bool tarif = (ligneDetails["pv"] != null && ((decimal)ligneDetails["pv"] > Decimal.Zero) || (ligneDetails["pvht"] != null && ((decimal)ligneDetails["pvht"]) > Decimal.Zero));

              // An empty quantity on a detail that is not IsPrimaryKey and has no order detail.
              // Filled details and the others go to the final else.
              if ((ligneDetails[QteTable] == null || Convert.ToInt32(ligneDetails[QteTable]) == 0)
                && !ligneDetails.IsPrimaryKey && ligneDetails["no_detcde"] == null)
              {
                TClassTable tarticle;

                if (Reconditionne)
                {
                  tarticle = ligneDetails.GetTable("article");

                  // Reference-reception example on a model that is not Pm: the first empty priced
                  // detail is kept, because the counter is still 0. Later empty ones are deleted
                  // with their article when it is not IsPrimaryKey. An unpriced empty detail is
                  // deleted under the same article condition.
                  if (!tarticle.IsPrimaryKey
                    && (!((recep_Ref || forceRetour0) && compteuretourmodelelec == 0) || !tarif)) //si recompteur modele 
                  {
                    lcritmod.DeleteArticle(tarticle);
                    lt.Add(ligneDetails);
                  }
                  else if (forceRetour0)
                  {
                    long no_libtaille = (long)tarticle["no_libtaille"];
                    bool foundlibtailleenmodele = false;
                    foreach (TClassTable ltarticlemodele in lcritmod._CritMod.GetTables("article"))
                    {
                      if ((long)ltarticlemodele["no_libtaille"] == no_libtaille)
                      {
                        foundlibtailleenmodele = true;
                        break;
                      }
                    }

                    bool prix = (ligneDetails["pv"] != null && !ligneDetails["pv"].Equals(tarticle["pva"]) && (Decimal)(ligneDetails["pvht"] ?? Decimal.Zero) == Decimal.Zero);
                    prix = prix || (ligneDetails["pvht"] != null && !ligneDetails["pvht"].Equals(tarticle["pvaht"]) && (Decimal)(ligneDetails["pv"] ?? Decimal.Zero) == Decimal.Zero);
                    prix = prix || (!(ligneDetails["pa_hc"].Equals(tarticle["pa_hc"])) && ligneDetails["pa_hc"] != null);

                    if (!foundlibtailleenmodele || !prix)
                    {
                      lt.Add(ligneDetails);
                      if (!tarticle.IsPrimaryKey)
                        lcritmod.DeleteArticle(tarticle);
                    }
                    else
                    {
                      compteurdetailsremplis++;
                      quantiteremplie = true;
                    }
                  }
                  else
                  {
                    if (!lcritmod.Pm)
                    {
                      compteuretourmodelelec++;
                    }

                    // A kept empty detail gets an explicit quantity of 0 instead of null.
                    if (ligneDetails[QteTable] == null)
                      ligneDetails[QteTable] = 0;

                    quantiteremplie = true;
                    if (tarif)
                      compteurdetailsremplis++;
                  }
                }
                else
                {
                  // Outside reconditioning, every empty detail of this kind is removed, with its
                  // article unless that is IsPrimaryKey.
                  lt.Add(ligneDetails);
                  tarticle = ligneDetails.GetTable("article");

                  if (!tarticle.IsPrimaryKey)
                    lcritmod.DeleteArticle(tarticle);
                }
              }
              else
              {
                // A filled detail counts its quantity, plus one when priced on a reference
                // reception or price change: a quantity of 3 on a priced detail adds 4.
                compteurdetailsremplis += Convert.ToInt32(ligneDetails[QteTable]);

                if ((recep_Ref | forceRetour0) && tarif)
                  compteurdetailsremplis++;

                quantiteremplie = true;
              }

              if (affilie) //ne pas cumuler les cout avec les fourniseur affilié
              {
                ligneDetails["pa_hc"] = Decimal.Zero;
                ligneDetails["pa"] = Decimal.Zero;
                ligneDetails["pa_hc2"] = Decimal.Zero;
                ligneDetails["pa2"] = Decimal.Zero;
              }
            }
            // A line with no kept detail is deleted, unless it is IsPrimaryKey.
            if (!quantiteremplie && !ligne.IsPrimaryKey)
            {
              lt.Add(ligne);
            }

            if (compteurdetailsremplis > 0)
            {
              ligne["annulation"] = false;
            }
          }
				}

				foreach (TClassTable t2 in lt)
					t2.Delete();
			};

			//Avant que le contexte soit sauvegardé
			EvAvantSauvegardeBlock += delegate (object sender, CMetier.ContexteMetierNoReturnsEnTransactionEventArgs e)
			  {
					// Runs inside the save transaction. A modified model is saved in full;
					// otherwise only its barcodes are saved, and only when they pass their checks.
					if (MetierModele != null)
					{
						if (MetierModele.IsModification())
						{
							MetierModele.Sauvegarde(e.ContexteMetier, true);
						}
						else if (MetierModele.MetierGencod != null
							 && MetierModele.MetierGencod.ListCheckData(e.ContexteMetier).Count == 0)
						{
							MetierModele.MetierGencod.Sauvegarde(e.ContexteMetier, true);//Non obligatoire
						}
					}
				};
		}

		#region Methodes
		protected override RepMetier.TClassTable[] NewClass(RepMetier.TClassTable Parent, RepMetier.CMetier.ContexteCMetier ContexteCMetier)
		{
			// A new header table makes the store index built from the old one stale.
			_DicEntMagasin.Clear();
			if ((_TypeEntrer & TypeEntrer.Cde) == TypeEntrer.Cde)
			{

				_Entete = new TClassTables(Parent, new Ref_EntCde(), ContexteCMetier);
			}
			else
			{
				_Entete = new TClassTables(Parent, new Ref_EntMvt(), ContexteCMetier);
			}

			return new TClassTable[1] {
			 _Entete
			};
		}

		[ErreurAttribut("1 : ")]
		public override List<int> ListCheckData(ContexteMetier ContexteMetier)
		{
			return new List<int>();
		}

		public Arrondi GetArrondi()
		{
			return _UserParams.LocalComportement.Arrondi;
		}
		/// <summary>
		/// Read from the user parameters on the first call, then kept in _Arrondi.
		/// </summary>
		public Arrondi GetArrondiSolde()
		{
			if (_Arrondi == null)
				_Arrondi = (Arrondi)_UserParams.GetValue("ParamsArrondi");
			return _Arrondi;
		}
		#endregion

		/// <summary>
		/// Key field of the first header, named from TypeText, or null when there is no header.
		/// </summary>
		internal MagicField RetourneLienEnter()
		{
			foreach (TClassTable entete in _Entete)
			{
				return entete.GetMagicField("no_ent" + TypeText);
			}
			return null;
		}

		#region IOptionOArondi Members

		/// <summary>
		/// Types found in these lists are the ones the checks below report as not clonable.
		/// </summary>
		private static List<TypeMvt> _ListeCLoneBouillonMvt = GetClonableBouillonsMvt();
		private static List<TypeCde> _ListeCLoneBouillonCde = GetClonableBouillonsCde();
		private static List<TypeCde> GetClonableBouillonsCde()
		{
			return new List<TypeCde> { TypeCde.PartielBoul, TypeCde.ReassortBoul, TypeCde.Saison };
		}
		private static List<TypeMvt> GetClonableBouillonsMvt()
		{
			return new List<TypeMvt> {
				 TypeMvt.SortieAvoirClientCumul,
				 TypeMvt.RetournisseurCumul,
				 TypeMvt.SortieAvoirClient,
				 TypeMvt.EntrerAjustement,
				 TypeMvt.EntrerAjustementTransfert,
				 TypeMvt.SortieAjustement,
				 TypeMvt.SortieRetour,
				 TypeMvt.SortieAjustementTransfert,
				 TypeMvt.DefDispo,
				 TypeMvt.Inventaire
			   };
		}

		/// <summary>
		/// Names of the types in both lists, formatted by GenerationINCote for an SQL IN clause.
		/// </summary>
		public static string ClonableBouillonsListe()
	  {
			List<string> lst = new List<string>();

			foreach (TypeMvt value in _ListeCLoneBouillonMvt)
			{
				lst.Add(value.ToString());
			}
			foreach (TypeCde value in _ListeCLoneBouillonCde)
			{
				lst.Add(value.ToString());
			}

			return StringSQL.GenerationINCote(lst);
	  }


	/// <summary>
	/// Only a TypeEntrer equal to Cde is checked against order types here, while NewClass tests the
	/// Cde bit. Returns false when the type is in the matching list and true otherwise.
	/// </summary>
	public bool IsClonableBouillons()
	{
		TypeCde typecde;
		if (_TypeEntrer == TypeEntrer.Cde)
		{
			typecde = GetAllCdeFlagType();
			if (_ListeCLoneBouillonCde.Contains(typecde))
				return false;
			return true;
		}

		TypeMvt typemouvemnt = GetAllMvtFlagType();
		if (_ListeCLoneBouillonMvt.Contains(typemouvemnt))
			return false;
		return true;
	}

	static private List<TypeCde> GetClonableCde()
		{
			return new List<TypeCde> { TypeCde.Saison, TypeCde.ReassortBoul, TypeCde.PartielBoul };
		}

		static private List<TypeMvt> GetClonableMvt()
		{
			return new List<TypeMvt> { TypeMvt.SortieAvoirClient, TypeMvt.EntrerAjustement, 
			  TypeMvt.EntrerAjustementTransfert,
				TypeMvt.DefDispo, TypeMvt.Inventaire
			};
		}


		/// <summary>
		/// Same scheme as the bouillon lists, with a shorter set of types; ClonableListe and
		/// IsClonable read them.
		/// </summary>
		private static List<TypeCde> _ListeCloneCde = GetClonableCde();
		private static List<TypeMvt> _ListeCloneMvt = GetClonableMvt();
		public static string ClonableListe()
		{
		  List<string> lst = new List<string>();

		  foreach (TypeMvt value in _ListeCloneMvt)
		  {
		    lst.Add(value.ToString());
		  }

		  foreach (TypeCde value in _ListeCloneCde)
		  {
		    lst.Add(value.ToString());
		  }

		  return StringSQL.GenerationINCote(lst);
		}


		public bool IsClonable()
		{
			TypeCde typecde;
			if (_TypeEntrer == TypeEntrer.Cde)
			{
        typecde = GetAllCdeFlagType();
				if (_ListeCloneCde.Contains(typecde))
					return false;
				return true;
			}

      TypeMvt typemouvemnt = GetAllMvtFlagType();
			if (_ListeCloneMvt.Contains(typemouvemnt))
				return false;
			return true;
		}
		/// <summary>
		/// The field name is always no_entmvt, unlike RetourneLienEnter, which builds it from
		/// TypeText.
		/// </summary>
		public MagicField GetEnteteMagic()
		{
			foreach (TClassTable entete in _Entete)
			{
				return entete.GetMagicField("no_entmvt");
			}
			return null;
		}



		/// <summary>
		/// Has no effect: GetArrondi reads the rounding from the user parameters on every call.
		/// </summary>
		public void SetArrondi(TemplateObjet.ParamsControl.TypeParametre.Arrondi Arrondi)
		{
		}
		#endregion

	}
}
