/*
 * Copies a bon (movement) into new mvtmagasin records, to cancel it, to turn it into a draft, or
 * to move it to another collection or store. SetCloneMvt holds MutexRead, reads the distinct
 * critmods of the bon's lines in code_ligne order, opens a transaction and dispatches on
 * CloneType. CloneAnnule marks the current mvtmagasin rows as cancelled and picks which of them
 * must be rebuilt as reversed copies. CloneMvt loads each chosen row into its own MetierMvt,
 * rewrites its status, stores and direction, copies quantities per critmod and size from this
 * instance, and saves it in a nested transaction. It also queues mvtmagasinlien rows tying each
 * copy to its source, and GetAllDetail matches old and new details by critmod, size label and
 * sens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using RepCommon;
using static RepCommon.Constantes;
using RepGestionBase;
using RepGestionBase.Replication;
using RepGestionSQL;
using RepMetier;

namespace norteRo.Metier.Mouvement
{
	public partial class MetierMvt : CMetier, IOptionOArondi
	{
		/// <summary>
		/// Parameters passed on to CloneMvt: No_Collection, No_Magasin and No_MagasinLien of 0 and
		/// a Coef_Pa of -1 leave those values unchanged, and TypeUniversalMvt.Aucun keeps the
		/// sub-type. Annule only cancels and reverses. Brouillon only copies. CollectionMagasin
		/// copies the bon with the new values first, then cancels and reverses the originals.
		/// </summary>
		public void SetCloneMvt(ContexteMetier ContexteMetier, CloneType CloneType, long No_Collection = 0, long No_Magasin = 0, long No_MagasinLien = 0, TypeUniversalMvt TypeUniversalMvt = TypeUniversalMvt.Aucun, decimal Coef_Pa = -1)
		{
			// MutexRead is taken before the try, so other threads locking on it wait until the
			// finally block releases it.
			System.Threading.Monitor.Enter(MutexRead);
			try
			{
				// The progress display is reset to two steps: pre-computing the bon, then writing
				// to the base.
				ContexteMetier.ProgressTraitment.Stats.ClearSteps();
				ContexteMetier.ProgressTraitment.Stats.AddStep(new TemplateObjet.ProgressStep(LoadResources.LoadPack.Translate("Pré-calcul du bon"), LoadResources.LoadPack.Translate("Préparation de l'annulation du bon"), true));
				ContexteMetier.ProgressTraitment.Stats.AddStep(new TemplateObjet.ProgressStep(LoadResources.LoadPack.Translate("Enregistrement des données dans la base"), LoadResources.LoadPack.Translate("Enregistre les données des bons dans la base.\nAucune donnée ne sera réellement enregistrée avant la fin de cette opération"), true));
				// DISTINCT applies to the (no_critmod, code_ligne) pair, so the same critmod can
				// come back more than once. The set drops repeats, and the list keeps each
				// critmod's first position in code_ligne order.
				var listcritmod = new List<long>();
				var hashcritmod = new HashSet<long>();

				// The critmods are read from the base for this bon's no_mvtent, not from the rows
				// held in memory.
				var SqlReadCritMod = new SQLDirectReader(ContexteMetier.Pool, string.Format("SELECT distinct l.no_critmod, l.code_ligne FROM mvtlig AS l LEFT JOIN mvtmagasin AS m ON(m.no_mvtmagasin = l.no_mvtmagasin) WHERE m.no_mvtent = {0} ORDER BY l.code_ligne", (long)_MvtEnt["no_mvtent"]));
				SqlReadCritMod.DatasTraitment += delegate (SQLDirectReader Reader, SQLReaderResult SqlDataResult)
				{
					while (SqlDataResult.DataReader.Read())
					{
						// Checked at every row, so a cancelled progress stops the read.
						Reader.CancelCheck();
						var No_CritMod = SqlDataResult.DataReader.GetInt64(0);
						// Pas de doublon
						if (!hashcritmod.Contains(No_CritMod))
						{
							hashcritmod.Add(No_CritMod);
							listcritmod.Add(No_CritMod);
						}
					}
				};

				// The read runs before the transaction is opened. The same critmod list is then
				// handed to both CloneAnnule and CloneMvt.
				SqlReadCritMod.Execute(ContexteMetier.ProgressTraitment);

				List<TClassTable> ListMvtMagasins = new List<TClassTable>();
				// This outer transaction wraps every step of the switch. Each clone built in
				// CloneMvt opens its own transaction on the clone's MetierMvt.
				BeginTransation(ContexteMetier, true, withRO: true);
				try
				{
					switch (CloneType)
					{
						// CloneAnnule fills ListMvtMagasins with the rows to reverse, and CloneMvt
						// then builds the reversed copies.
						case CloneType.Annule:
							CloneAnnule(ContexteMetier, ListMvtMagasins, listcritmod, CloneType);
							CloneMvt(ContexteMetier, ListMvtMagasins, listcritmod, CloneType);
							break;
						// Every mvtmagasin row is copied with the requested collection, stores,
						// type and coefficient.
						case CloneType.CollectionMagasin:
							ListMvtMagasins.AddRange(_MvtEnt.GetTables("mvtmagasin"));
							CloneMvt(ContexteMetier, ListMvtMagasins, listcritmod, CloneType, No_Collection, No_Magasin, No_MagasinLien, TypeUniversalMvt, Coef_Pa);
							// CloneAnnule only appends to the list, so without clearing it the
							// rows just copied would also reach the reversing CloneMvt.
							ListMvtMagasins.Clear();
							CloneAnnule(ContexteMetier, ListMvtMagasins, listcritmod, CloneType.Annule);
							CloneMvt(ContexteMetier, ListMvtMagasins, listcritmod, CloneType.Annule);
							break;
						// A draft only copies the rows; the original bon is not cancelled.
						case CloneType.Brouillon:
							ListMvtMagasins.AddRange(_MvtEnt.GetTables("mvtmagasin"));
							CloneMvt(ContexteMetier, ListMvtMagasins, listcritmod, CloneType, No_Collection, No_Magasin, No_MagasinLien, TypeUniversalMvt, Coef_Pa);
							break;
						// Any other CloneType does nothing but still commits.
						default:
							break;
					}
					Commit();
				}
				catch (TemplateObjet.CancelException)
				{
					// A cancel rolls back and returns normally; any other exception rolls back and
					// is rethrown.
					RollBack();
				}
				catch
				{
					RollBack();
					throw;
				}
			}
			finally
			{
				try
				{
					// An exception from Monitor.Exit is ignored, so it never replaces an exception
					// already leaving the try block.
					System.Threading.Monitor.Exit(MutexRead);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Marks every mvtmagasin row of this bon as cancelled in memory and queues the
		/// cancellation instructions built by _LectureMvtMagasinAnnulation. Rows that CloneMvt must
		/// rebuild as reversed copies are added to ListMvtMagasins.
		/// </summary>
		private void CloneAnnule(ContexteMetier ContexteMetier, List<TClassTable> ListMvtMagasins, List<long> ListeCritmod, CloneType CloneType)
		{
			// Instruction groups filled by _LectureMvtMagasinAnnulation. Each group is saved on
			// its own at the end, with its key passed as a one-element string array.
			Dictionary<long, Instructions> insts = new Dictionary<long, Instructions>();
			TClassTables _tables_mvtmagasins = _MvtEnt.GetTables("mvtmagasin");

			long no_profil;
			// When No_Profil is not a number, profile 16384 is used. The no_rev_user of that
			// profile is stamped on every cancelled row.
			if (!long.TryParse(ContexteMetier.UserParams.No_Profil, out no_profil))
				no_profil = 16384;
			long no_rev_user = Convert.ToInt64(ContexteMetier.SQLReader(string.Format("SELECT no_rev_user FROM profil WHERE no_profil = {0}", no_profil)));
			foreach (TClassTable MvtMagasin in _tables_mvtmagasins)
			{
				ContexteMetier.ProgressTraitment.CancelCheck();
				// Ajout rows only get cancellation instructions. Modification rows get them and
				// are also queued for reversal when GetAnnuleBon is true. For any other status, a
				// row is either queued or gets instructions, depending on GetAnnuleBon.
				switch ((OpMaj)MvtMagasin["maj"])
				{
					case OpMaj.Ajout:
						_LectureMvtMagasinAnnulation(ContexteMetier,(long)MvtMagasin["no_mvtmagasin"], (long)MvtMagasin["no_magasin"], MvtMagasin["no_magasinlien"], insts, OpMaj.Ajout);
						break;
					case OpMaj.Modification:
						_LectureMvtMagasinAnnulation(ContexteMetier, (long)MvtMagasin["no_mvtmagasin"], (long)MvtMagasin["no_magasin"], MvtMagasin["no_magasinlien"], insts, OpMaj.Modification);
						if (GetAnnuleBon())
						{
							//Si un bon est en annulation, on supprimer la modification
							ListMvtMagasins.Add(MvtMagasin);
						}
						break;
					// A Valide row gets no instructions and is not queued, but it is still marked
					// cancelled below.
					case OpMaj.Valide:
						break;
					default:
						if (GetAnnuleBon())
							//Si on reçoit un bon migré 5.6.0 ou d'adsynch il n'est pas dans mvtmagasinmodif
							ListMvtMagasins.Add(MvtMagasin);
						else
							//On ajoute juste la demande de stock, nauvengest, exmag etc
							_LectureMvtMagasinAnnulation(ContexteMetier, (long)MvtMagasin["no_mvtmagasin"], (long)MvtMagasin["no_magasin"], MvtMagasin["no_magasinlien"], insts, (OpMaj)MvtMagasin["maj"]);
						break;
				}
				//Le bon est annulé
				MvtMagasin["annulation"] = true;
				//Le numéro de la banque est effacé
				MvtMagasin["tag"] = "";
				MvtMagasin["tagmeta"] = "";
				//la maj force et on efface la clef du TLR
				MvtMagasin["maj"] = OpMaj.Annulation;
				// These stamps apply to every row whatever its former maj, so after the loop every
				// row has maj Annulation and no keytlr.
				MvtMagasin["keytlr"] = null;
				MvtMagasin["heureutc"] = DateTime.UtcNow;
				MvtMagasin["no_rev_profil"] = no_rev_user;
			}

			BlockSauvegarde();
			// The groups are saved only after every row has been marked, with a cancel check
			// between groups.
			foreach (KeyValuePair<long, Instructions> kpInst in insts)
			{
				ContexteMetier.ProgressTraitment.CancelCheck();
				SauvegardeParBlock(30, kpInst.Value, new string[] { kpInst.Key.ToString() }, bInsertSql: false);
			}
		}

		/// <summary>
		/// True only for the seven entry types listed. For any other type, CloneAnnule queues
		/// nothing for reversal and CloneMvt does nothing under Annule.
		/// </summary>
		private bool GetAnnuleBon()
		{
			bool b = false;

			switch(GetMvtEntTypeEntConfiguration())
			{
				case TypeRealMvt.ReceptionFournisseur:
				case TypeRealMvt.AjustementStock:
				case TypeRealMvt.CommandeFournisseur:
				case TypeRealMvt.EmissionStock:
				case TypeRealMvt.ReceptionStock:
				case TypeRealMvt.CommmandeClient:
				case TypeRealMvt.VenteClient:
					b = true;
					break;
			}

			return b;
		}

		/// <summary>
		/// For each source row, loads it and its linked rows into a new MetierMvt and rewrites
		/// status, stores and direction according to CloneType. CloneNew then makes it a new bon,
		/// quantities per critmod and size are copied from this instance, and the clone is saved in
		/// its own transaction. Link rows to the sources are saved last, grouped by store.
		/// </summary>
		private void CloneMvt(ContexteMetier ContexteMetier, List<TClassTable> ListMvtMagasins, List<long> ListeCritmod, CloneType CloneType, long No_Collection = 0, long No_Magasin = 0, long No_MagasinLien = 0, TypeUniversalMvt TypeUniversalMvt = TypeUniversalMvt.Aucun, decimal Coef_Pa = -1)
		{
			// Under Annule, bon types outside GetAnnuleBon get no reversed copy.
			if (CloneType == CloneType.Annule && GetAnnuleBon() == false)
				return;

			// Link instructions are grouped by the source store key ("5" or "5-9") and saved after
			// all clones.
			Dictionary<string, Instructions> insts = new Dictionary<string, Instructions>();

			// A clone loads every mvtmagasin row linked to its source, and all of them are
			// recorded here. A later source row already covered by an earlier clone is therefore
			// skipped.
			HashSet<long> donemvtmagasin = new HashSet<long>();
			// The requested stores are kept aside because the loop swaps or fills No_Magasin and
			// No_MagasinLien for a single row. They are restored at the start of each iteration.
			long No_MagasinDemande = No_Magasin, No_MagasinLienDemande = No_MagasinLien;
			foreach (TClassTable MvtMagasinSource in ListMvtMagasins)
			{
				No_Magasin = No_MagasinDemande;
				No_MagasinLien = No_MagasinLienDemande;
				// EmissionStock source rows are skipped. An EmissionStock row can still be among a
				// clone's loaded rows (see entemissiondemandeid).
				if ((TypeRealMvt)MvtMagasinSource["typeent"] == TypeRealMvt.EmissionStock)
					continue;
				long no_mvtmagasin = (long)MvtMagasinSource["no_mvtmagasin"];
				long no_magasin = (long)MvtMagasinSource["no_magasin"];
				// refmagasin starts as the source store and follows No_Magasin when that is
				// applied. It is the store used for the clone's transfer lookup.
				long refmagasin = (long)MvtMagasinSource["no_magasin"];
				object no_magasinlien = MvtMagasinSource["no_magasinlien"];

				// Si c'est un mouvement inverse, on échange les magasins
				if ((TypeRealMvt)MvtMagasinSource["typeent"] == TypeRealMvt.ReceptionStock)
				{
					// For a ReceptionStock source, the requested stores swap for this row only.
					// For example, No_Magasin 5 and No_MagasinLien 9 become 9 and 5.
					long temp = No_Magasin;
					No_Magasin = No_MagasinLien;
					No_MagasinLien = temp;
				}

				if (!donemvtmagasin.Contains(no_mvtmagasin))
				{
					OpMaj oldmaj = OpMaj.Ajout;
					MetierMvt metiermvtclone = LoadFromMetierMvtMagasinSeulement(ContexteMetier, no_mvtmagasin.ToString());

					// Number of an EmissionStock row loaded with the clone. When it is non-zero,
					// the emission copy's link points to it instead of to the source row.
					long entemissiondemandeid = 0;
					
					foreach (TClassTable mvtmagasinclone in metiermvtclone._MvtEnt.GetTables("mvtmagasin"))
					{
						mvtmagasinclone["datevalidation"] = null;
						if ((TypeRealMvt)mvtmagasinclone["typeent"] == TypeRealMvt.EmissionStock)
							entemissiondemandeid = (long)mvtmagasinclone["no_mvtmagasin"];
						// Ajuster le sens selon le type du mouvement
						bool valuemodifsens;
						// With Aucun, modifsens is false. With EmissionRet, ReceptionRet or
						// RetrocessionAvoir, it is false only on RetrocessionAvoir rows. With any
						// other requested type, it is true only on RetrocessionAvoir rows.
						switch (TypeUniversalMvt)
						{
							case TypeUniversalMvt.Aucun:
								valuemodifsens = false;
								break;
							case TypeUniversalMvt.EmissionRet:
							case TypeUniversalMvt.ReceptionRet:
							case TypeUniversalMvt.RetrocessionAvoir:
								if ((TypeUniversalMvt)mvtmagasinclone["soustype"] == TypeUniversalMvt.RetrocessionAvoir)
									valuemodifsens = false;
								else
									valuemodifsens = true;
								break;
							default:
								if ((TypeUniversalMvt)mvtmagasinclone["soustype"] == TypeUniversalMvt.RetrocessionAvoir)
									valuemodifsens = true;
								else
									valuemodifsens = false;
								break;
						}

						mvtmagasinclone["modifsens"] = valuemodifsens;

						// The sub-type is rewritten only when a type was requested and the clone
						// is not a cancellation.
						if (TypeUniversalMvt != TypeUniversalMvt.Aucun && CloneType != CloneType.Annule)
						{
							metiermvtclone.SetMvtMagasinsSousType(mvtmagasinclone.MagicNumber, TypeUniversalMvt);
						}
					}

					if (Coef_Pa != -1 && CloneType != CloneType.Annule)
					{
						metiermvtclone.SetMvtEntCoefPa(Coef_Pa);
					}
					
					TClassTables _tables_mvtmagasins = metiermvtclone._MvtEnt.GetTables("mvtmagasin");

					long no_profil;
					if (!long.TryParse(ContexteMetier.UserParams.No_Profil, out no_profil))
						no_profil = 16384;
					// The profile is looked up again for each source row that is cloned.
					long no_rev_user = Convert.ToInt64(ContexteMetier.SQLReader(string.Format("SELECT no_rev_user FROM profil WHERE no_profil = {0}", no_profil)));
					foreach (TClassTable MvtMagasin in _tables_mvtmagasins)
					{
						switch (CloneType)
						{
							// A reversed copy keeps the stores as loaded; its quantities are
							// negated later, in the critmod loop.
							case CloneType.Annule:
								MvtMagasin["maj"] = OpMaj.Annulation;
								MvtMagasin["tag"] = "";
								MvtMagasin["tagmeta"] = "";
								MvtMagasin["heureutc"] = DateTime.UtcNow;
								MvtMagasin["no_rev_profil"] = no_rev_user;
								break;
							case CloneType.Brouillon:
								MvtMagasin["tag"] = "";
								MvtMagasin["tagmeta"] = "";
								// A draft also clears the tags, then follows the CollectionMagasin
								// path.
								goto case CloneType.CollectionMagasin;
							case CloneType.CollectionMagasin:
								// oldmaj keeps the former status of the last row processed. The
								// commit handler below uses it to decide whether the new bon is
								// validated.
								oldmaj = (OpMaj)MvtMagasin["maj"];
								MvtMagasin["maj"] = OpMaj.Ajout;
								if (No_Collection != 0)
								{
									MvtMagasin["no_collection"] = No_Collection;
									metiermvtclone._MvtEnt["no_collection"] = No_Collection;
								}
								// Changing a store or the direction forces the row's keys to be
								// rebuilt: its _DicMvtMagasin entry is removed under the old
								// store/sens/link key and added back under the new one, and it
								// leaves and rejoins the exist table.
								var modifsens = (bool)MvtMagasin["modifsens"];
								var val_sens = (int)MvtMagasin["sens"];
								//Si on modifie le magasin ou le magasin de lien, on supprime le mouvement de mvtmagasinvalide et on le remet au propre
								if ((No_Magasin != 0 || No_MagasinLien != 0) || modifsens)
								{
									// Unset requested values are filled from the source. A link
									// store of 0 takes the source link, if there is one, and a
									// store of 0 takes refmagasin.
									if(No_MagasinLien == 0)
									{
										if (no_magasinlien != null)
										No_MagasinLien = (long)no_magasinlien;
									}
									if (No_Magasin == 0)
									{
										No_Magasin = refmagasin;
									}
									var valuekey_mag = _CleMag((long)MvtMagasin["no_magasin"], val_sens, MvtMagasin["no_magasinlien"]);
									if (metiermvtclone._DicMvtMagasin.ContainsKey(valuekey_mag))
									{
										//ancien mvtmagasinvalide
										metiermvtclone._DicMvtMagasin.Remove(valuekey_mag);
									}
									//Enlever l'entête du mvtmagasinexist
									metiermvtclone._RemouveExist(MvtMagasin);
									
									// sens is recomputed from the sub-type only when a type was
									// requested.
									if(TypeUniversalMvt != TypeUniversalMvt.Aucun)
										MvtMagasin["sens"] = _RetourSens((TypeUniversalMvt)MvtMagasin["soustype"]);
									val_sens = (int)MvtMagasin["sens"];
									valuekey_mag = _CleMag((long)MvtMagasin["no_magasin"], val_sens, MvtMagasin["no_magasinlien"]);

									// Emission rows hold the stores the other way round: the
									// requested store goes into no_magasinlien, and the requested
									// link store goes into no_magasin. ReceptionStock and every
									// other type take them as named.
									if (No_Magasin != 0)
									{
										if ((TypeRealMvt)MvtMagasin["typeent"] == TypeRealMvt.EmissionStock)
										{
											MvtMagasin["no_magasinlien"] = No_Magasin;
										}
										else if ((TypeRealMvt)MvtMagasin["typeent"] == TypeRealMvt.ReceptionStock)
										{
											MvtMagasin["no_magasin"] = No_Magasin;
											refmagasin = No_Magasin;
										}
										else
										{
											MvtMagasin["no_magasin"] = No_Magasin;
											refmagasin = No_Magasin;
										}
									}
									if (No_MagasinLien != 0)
									{
										if ((TypeRealMvt)MvtMagasin["typeent"] == TypeRealMvt.EmissionStock)
										{
											MvtMagasin["no_magasin"] = No_MagasinLien;
										}
										else if ((TypeRealMvt)MvtMagasin["typeent"] == TypeRealMvt.ReceptionStock)
										{
											MvtMagasin["no_magasinlien"] = No_MagasinLien;
											// The local link store is updated too, so the
											// link-group key and the clone's transfer lookup use
											// the new link.
											no_magasinlien = No_MagasinLien;
										}
										else
										{
											MvtMagasin["no_magasinlien"] = No_MagasinLien;
											no_magasinlien = No_MagasinLien;
										}
									}

									// The key is rebuilt from the stores just written and the new
									// sens.
									valuekey_mag = _CleMag((long)MvtMagasin["no_magasin"], val_sens, MvtMagasin["no_magasinlien"]);
									metiermvtclone._DicMvtMagasin.Add(valuekey_mag, MvtMagasin.MagicNumber);
									//L'ajout de l'entête du mvtmagasinexist
									metiermvtclone._AddExist(MvtMagasin);

								}
								break;
							
						}
						// Every loaded row is marked done and left not cancelled, whatever the
						// clone type.
						donemvtmagasin.Add((long)MvtMagasin["no_mvtmagasin"]);
						MvtMagasin["annulation"] = false;
					}

					metiermvtclone.CloneNew();

					// The store dictionaries are emptied before CalculDicMagasinEnt is called for
					// each row in the next loop.
					metiermvtclone._ForceSauveEntete = true;
					metiermvtclone._DicMagasinExist.Clear();
					metiermvtclone._DicMvtMagasin.Clear();

					
					foreach (TClassTable mvtmagasinclone in metiermvtclone._MvtEnt.GetTables("mvtmagasin"))
					{
						// The key uses the source row's original store and the possibly updated
						// link store. For example, store 5 with link 9 gives "5-9", and no link
						// gives "5". It is split back on '-' when saving.
						string clef_ins = "";
						if (no_magasinlien != null)
						{
							clef_ins = string.Format("{0}-{1}", no_magasin, no_magasinlien);
						}
						else
						{
							clef_ins = string.Format("{0}", no_magasin);
						}
						if (!insts.ContainsKey(clef_ins))
						{
							insts.Add(clef_ins, new Instructions());
						}
	
						if ((TypeRealMvt)mvtmagasinclone["typeent"] == TypeRealMvt.EmissionStock && entemissiondemandeid != 0)
							insts[clef_ins].Add(new InstInsertLienMagic("mvtmagasinlien", new Field[] { new MagicField("no_mvtmagasinvers", "", mvtmagasinclone.MagicNumber), new Field("no_mvtmagasinref", entemissiondemandeid) }));
						else
							insts[clef_ins].Add(new InstInsertLienMagic("mvtmagasinlien", new Field[] { new MagicField("no_mvtmagasinvers", "", mvtmagasinclone.MagicNumber), new Field("no_mvtmagasinref", no_mvtmagasin) }));

						metiermvtclone.CalculDicMagasinEnt(mvtmagasinclone);
					}

					// The clone's own transaction, committed or rolled back at the end of its
					// critmod loop.
					ContextTransaction ct = metiermvtclone.BeginTransation(ContexteMetier, true, withRO: true);
					if (CloneType == CloneType.CollectionMagasin)
					{
						// For CollectionMagasin, the new bon is validated after its transaction
						// commits, but only if oldmaj was not Ajout.
						ct.InterContexteTransaction.EvCloture += delegate (object sender, ContexteMetier.ContextEventCommitArgs e)
						{
							if (oldmaj != OpMaj.Ajout && e.Commit)
							{
								metiermvtclone.SetValideMvt(ContexteMetier, true);
							}
						};
					}
					if (CloneType == CloneType.Annule)
					{
						foreach (TClassTable mvtmagasinclone in metiermvtclone._MvtEnt.GetTables("mvtmagasin"))
						{
							// Reversed copies keep their sub-type in soustypeclone and have
							// MasqueNature ORed into soustype.
							mvtmagasinclone["soustypeclone"] = mvtmagasinclone["soustype"];
							mvtmagasinclone["soustype"] = ((int)mvtmagasinclone["soustype"] | MasqueNature);
						}
					}
					try
					{
						metiermvtclone.BlockSauvegarde();
						// For each critmod, both this bon and the clone load it. The demanded
						// quantity per size is then copied from this bon's transfer to the
						// clone's.
						foreach (long no_critmod in ListeCritmod)
						{
							LoadCritMod(ContexteMetier, no_critmod);
							metiermvtclone.LoadCritMod(ContexteMetier, no_critmod);

							// Only drafts leave the price entry mode as loaded.
							if(CloneType != CloneType.Brouillon)
								metiermvtclone._SaisiePrix = SaisiePrix.FixePc | SaisiePrix.FixePv;

							MvtTransfert transfertEnvoie;
							MvtTransfert transfertReception;

							// For a ReceptionStock source, this bon's side is looked up with the
							// link store as the store. The clone's side uses the updated link
							// store with refmagasin.
							if ((TypeRealMvt)MvtMagasinSource["typeent"] == TypeRealMvt.ReceptionStock)
							{
								transfertEnvoie = GetTransfert((long)MvtMagasinSource["no_magasinlien"], no_magasin, no_critmod, MvtTransfert.TypeLigneAffiche.Demande);
								transfertReception = metiermvtclone.GetTransfert((long)no_magasinlien, refmagasin, no_critmod, MvtTransfert.TypeLigneAffiche.Demande);
							}
							else
							{
								// A missing link store is passed as 0.
								var _no_magasinlien = MvtMagasinSource["no_magasinlien"] == null ? 0 : (long)MvtMagasinSource["no_magasinlien"];
								transfertEnvoie = GetTransfert(no_magasin, _no_magasinlien, no_critmod, MvtTransfert.TypeLigneAffiche.Demande);
								transfertReception = metiermvtclone.GetTransfert(refmagasin,no_magasinlien == null ? 0 : (long)no_magasinlien, no_critmod, MvtTransfert.TypeLigneAffiche.Demande);
							}

							// Sizes run from 1 to NombreMaxTaille. A size is set on the clone only
							// when GetQuantite reports that it has a value.
							for (int iTaille = 1; iTaille <= _ParamsValues.LocalComportement.NombreMaxTaille; iTaille++)
							{
								bool gotQuantite = false;
								var qteTransfert = transfertEnvoie.GetQuantite(iTaille, MvtTransfert.TypeLigneAffiche.Demande, ref gotQuantite);
								if (gotQuantite)
									transfertReception.SetQuantite(ContexteMetier, iTaille, qteTransfert);
							}

							// Details are matched by the "critmod-libtaille-sens" key; a key
							// present on only one side is left alone.
							var details = GetAllDetail();
							var newdetails = metiermvtclone.GetAllDetail();
							foreach (var detailoldkp in details)
							{
								if (newdetails.ContainsKey(detailoldkp.Key))
								{
									// Le bon est en annulation, on remet les quantités à jour
									if (CloneType == CloneType.Annule)
									{
										// Every read-write field whose name does not contain "no_"
										// is copied from the old detail, so the clone keeps its
										// own numbers and links.
										foreach (string champ in detailoldkp.Value.Comportement.GetListChampRW())
										{
											if (champ.IndexOf("no_") < 0)
											{
												newdetails[detailoldkp.Key][champ] = detailoldkp.Value[champ];
											}
										}

										// The copied quantity is negated. For example, qt_mvt 4
										// gives qt_mvt, qt_cde and qt_mvtcde of -4, with qt_a set
										// to 0.
										int _qt_mvt = -(int)newdetails[detailoldkp.Key]["qt_mvt"];
										newdetails[detailoldkp.Key]["manuel"] = 3; // Pour forcer le calcul des quantités
										newdetails[detailoldkp.Key]["qt_mvtcde"] = _qt_mvt;
										newdetails[detailoldkp.Key]["qt_a"] = 0;
										newdetails[detailoldkp.Key]["qt_cde"] = _qt_mvt;
										newdetails[detailoldkp.Key]["qt_mvt"] = _qt_mvt;
									}
									// Le bon est modifié, on met à zéro les quantités
									else if (CloneType == CloneType.Brouillon)
									{
										//Gestion du prix de revient/vente

										if (((int)newdetails[detailoldkp.Key]["manuel"] & 1) == 1)
										{
											//Récup le prix saisie ESS si il existe
											TypeUniversalMvt typemvt = (TypeUniversalMvt)newdetails[detailoldkp.Key].Parent.Parent["soustype"];
											if (newdetails[detailoldkp.Key].Parent.Parent["soustypeclone"] != null)
											{
												typemvt = (TypeUniversalMvt)newdetails[detailoldkp.Key].Parent.Parent["soustypeclone"];
											}

											// When bit 1 of manuel is set, the reception purchase
											// types keep the old paht and the listed sale types
											// keep the old pvht. Any other type loses bit 1; for
											// example, manuel 3 becomes 2.
											switch (typemvt)
											{
												case TypeUniversalMvt.ReceptionAchTra:
												case TypeUniversalMvt.ReceptionAchCdeTra:
													newdetails[detailoldkp.Key]["paht"] = detailoldkp.Value["paht"];
													break;
												case TypeUniversalMvt.PrepaVteCdeTra:
												case TypeUniversalMvt.EmissionVteTra:
												case TypeUniversalMvt.EmissionVteCdeTra:
													newdetails[detailoldkp.Key]["pvht"] = detailoldkp.Value["pvht"];
													break;
												default:
													newdetails[detailoldkp.Key]["manuel"] = (int)newdetails[detailoldkp.Key]["manuel"] & ~1;
													break;

											}

										}
										//Ces lignes doivent être APRES la première condition
										if (((int)newdetails[detailoldkp.Key]["manuel"] & 2) == 2)
										{
											// When bit 2 of manuel is set, the old pvttc is kept.
											// Clearing bit 1 above never changes bit 2.
											newdetails[detailoldkp.Key]["pvttc"] = detailoldkp.Value["pvttc"];
										}

										// Draft lines keep prices but start with no quantity.
										newdetails[detailoldkp.Key]["qt_mvt"] = 0;
										newdetails[detailoldkp.Key]["qt_a"] = 0;
										newdetails[detailoldkp.Key]["qt_mvtcde"] = 0;
									}

									// Le bon est validé, on met à zéro les quantités
									else if (CloneType == CloneType.CollectionMagasin)
									{
										//Gestion du prix de revient/vente

										if (((int)newdetails[detailoldkp.Key]["manuel"] & 1) == 1)
										{
											//Récup le prix saisie ESS si il existe
											TypeUniversalMvt typemvt = (TypeUniversalMvt)newdetails[detailoldkp.Key].Parent.Parent["soustype"];
											if (newdetails[detailoldkp.Key].Parent.Parent["soustypeclone"] != null)
											{
												typemvt = (TypeUniversalMvt)newdetails[detailoldkp.Key].Parent.Parent["soustypeclone"];
											}

											// Same price handling as the draft branch, read from
											// soustypeclone when it is set.
											switch (typemvt)
											{
												case TypeUniversalMvt.ReceptionAchTra:
												case TypeUniversalMvt.ReceptionAchCdeTra:
													newdetails[detailoldkp.Key]["paht"] = detailoldkp.Value["paht"];
													break;
												case TypeUniversalMvt.PrepaVteCdeTra:
												case TypeUniversalMvt.EmissionVteTra:
												case TypeUniversalMvt.EmissionVteCdeTra:
													newdetails[detailoldkp.Key]["pvht"] = detailoldkp.Value["pvht"];
													break;
												default:
													newdetails[detailoldkp.Key]["manuel"] = (int)newdetails[detailoldkp.Key]["manuel"] & ~1;
													break;

											}

										}
										//Ces lignes doivent être APRES la première condition
										if (((int)newdetails[detailoldkp.Key]["manuel"] & 2) == 2)
										{
											newdetails[detailoldkp.Key]["pvttc"] = detailoldkp.Value["pvttc"];
										}

										// The new bon's lines start with no quantity.
										newdetails[detailoldkp.Key]["qt_mvt"] = 0;
										newdetails[detailoldkp.Key]["qt_a"] = 0;
										newdetails[detailoldkp.Key]["qt_mvtcde"] = 0;
									}
								}
							}
							foreach (TClassTable mvtmagasinclone in metiermvtclone._MvtEnt.GetTables("mvtmagasin"))
							{
								foreach (TClassTable mvtligclone in mvtmagasinclone.GetTables("mvtlig"))
								{
									// Every line of the clone is restamped, for each critmod pass.
									mvtligclone["heureutc"] = DateTime.UtcNow;
									mvtligclone["no_rev_profil"] = no_rev_user;
								}
							}
							metiermvtclone.BlockSauvegarde();

							if (CloneType == CloneType.Annule)
							{
								TClassTables _tables_critmod = _ModeleEnCours.GetTables("critmod");
								foreach (TClassTable critmod in _tables_critmod)
								{
									if ((long)critmod["no_critmod"] == no_critmod)
									{
										TClassTables _tables_article = critmod.GetTables("article");
										break;
									}
								}
							}
						}

						// Reached only after every critmod has been copied.
						metiermvtclone.Commit();
					}
					catch (TemplateObjet.CancelException)
					{
						// A cancel rolls back only this clone; the loop goes on with the next
						// source row.
						metiermvtclone.RollBack();
					}
					catch
					{
						metiermvtclone.RollBack();
						throw;
					}
				}
			}


			foreach (KeyValuePair<string, Instructions> kpInst in insts)
			{
				ContexteMetier.ProgressTraitment.CancelCheck();
				// Link rows are saved per store group, after every clone has been committed or
				// rolled back.
				SauvegardeParBlock(30, kpInst.Value, kpInst.Key.Split('-'), bInsertSql: false);
			}
		}

		/// <summary>
		/// Indexes this instance's mvtdet rows that have an article by critmod, size label and
		/// sens, all read from the article row. For example, critmod 120, libtaille 3 and sens 1
		/// give "120-3-1". Dictionary.Add throws if two details share a key.
		/// </summary>
		private Dictionary<string, TClassTable> GetAllDetail()
		{
			Dictionary<string, TClassTable> DicDet = new Dictionary<string, TClassTable>();
			TClassTables _tables_critmod = _ModeleEnCours.GetTables("critmod");
			foreach (TClassTable mvtmagasin in _MvtEnt.GetTables("mvtmagasin"))
			{
				foreach (TClassTable mvtlig in mvtmagasin.GetTables("mvtlig"))
				{
					// The critmod row is taken from _ModeleEnCours, the model loaded through
					// LoadCritMod.
					TClassTable critmod = _tables_critmod.GetNo((long)mvtlig["no_critmod"]);
					TClassTables _tables_article = critmod.GetTables("article");

					var key_critmod = critmod.MagicNumber;
					foreach (TClassTable mvtdet in mvtlig.GetTables("mvtdet"))
					{
						if (mvtdet["no_article"] != null)
						{
							TClassTable art = _tables_article.GetNo((long)mvtdet["no_article"]);
							DicDet.Add(string.Format("{0}-{1}-{2}", (long)art["no_critmod"], (long)art["no_libtaille"], mvtmagasin["sens"]), mvtdet);
						}
					}
				}
			}
			return DicDet;
		}

	}
}
