/*
 * Imports transfer lines into stock movement bons. The lines are sorted so that each bon key, and
 * each criterion within it, forms one run. Each run's size quantities are set on the emission and
 * reception entêtes, then put through OnAvantSauvegarde and BlockSauvegarde. Bons are created on
 * demand in DicMetierMvt, keyed by CalculCleUniciteImport, and may be tied to customer orders
 * found through the line's order tag. After the loop every bon is committed, and a failure rolls
 * back all bons in the dictionary. The AJour entry points drop lines with unknown criteria, call
 * the import with a fixed type, then link the bons to the given orders or transfers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RepGestionBase;
using TemplateObjet;
using static RepCommon.Constantes;
using logger;
using RepGestionBase.Replication;
using static RepGestionBase.ContexteMetier;
using LoadResources;
using RepMetier;
using static norteRo.Metier.Mouvement.MetierMvt;

namespace norteRo.Metier.Mouvement
{
    public partial class MetierMvt : CMetier, IOptionOArondi
    {
        /// <summary>
        /// DicMetierMvt is both input and output: bons already in it are reused for matching keys,
        /// new ones are added, and all of them are committed or rolled back together. A failed
        /// ControlMetier returns without an exception, so the error is only in ULog.
        /// </summary>
        public static void ImportationTransfert(ContexteMetier ContexteMetier, Dictionary<string, MetierMvt.LigneTra> DicLignes, Dictionary<string, MetierMvt> DicMetierMvt, string Libelle, decimal Coef_Pa, MetierMvt.TypeUniversalMvt TypeUniversalMvt = MetierMvt.TypeUniversalMvt.Aucun, MetierMvt.PolitiqueDeSaisie PolitiqueDeSaisie = MetierMvt.PolitiqueDeSaisie.Aucune, Instructions ListInsPlus = null, ULog ULog = null, bool ClotureAuto = true, bool AutoCoef = false)
        {
            ULog = (ULog == null) ? ContexteMetier.Logs : ULog;
            ContexteMetier.ProgressTraitment.Stats.ClearSteps();
            ContexteMetier.ProgressTraitment.Stats.AddStep(new ProgressStep(LoadPack.Translate("Pré-calcul du bon"), LoadPack.Translate("Préparation de la validation du bon"), true));
            ContexteMetier.ProgressTraitment.Stats.AddStep(new ProgressStep(LoadPack.Translate("Enregistrement des données dans la base"), LoadPack.Translate(@"Enregistre les données des bons dans la base.
Aucune donnée ne sera réellement enregistrée avant la fin de cette opération"), true));

            ContexteMetier.ProgressTraitment.Stats.ChangeToStep(0, DicLignes.Count);

            // These are caches per order tag: hTagCde holds every entcde number carrying the tag,
            // and hTagMAgasin holds the store of the first row read. A tag whose query returns
            // nothing has an empty list and no store entry, so its lines get no order link.
            Dictionary<string, List<long>> hTagCde = new Dictionary<string, List<long>>();
            Dictionary<string, long> hTagMAgasin = new Dictionary<string, long>();

            List<LigneTra> List = new List<LigneTra>();
            List.AddRange(DicLignes.Values);
            // Sorting by bon key, then by zero-padded criterion, keeps each bon-and-criterion
            // group contiguous, which the flush at a key change relies on. The padding makes
            // criterion 7 ("…0007") sort before 12 ("…0012").
            List.Sort((x, y) => CalculCleUniciteCritereImport(x).CompareTo(CalculCleUniciteCritereImport(y)));

            try
            {
                string PreviousCleUnique = List.Count > 0 ? CalculCleUniciteCritereImport(List[0]) : null;
                MetierMvt Mvt = null;
                // True while the current group has quantities set that OnAvantSauvegarde and
                // BlockSauvegarde have not yet processed.
                bool ModificationNonValide = false;
                foreach (LigneTra Ligne in List)
                {
                    // A CancelException raised anywhere in the loop reaches the outer catch, where
                    // every bon in DicMetierMvt is rolled back and the method returns without
                    // rethrowing.
                    ContexteMetier.ProgressTraitment.CancelCheck();

                    // A line with no sizes creates no bon and triggers no order lookup.
                    if (Ligne.Tailles.Count == 0)
                        continue;

                    // The key changed after quantities were set, and Mvt still holds the previous
                    // line's bon, so that group is finished before this line is handled.
                    // _ForceSauveEntete makes OnAvantSauvegarde mark the header's libelle as
                    // modified.
                    if (ModificationNonValide && PreviousCleUnique != CalculCleUniciteCritereImport(Ligne))
                    {
                        Mvt._ForceSauveEntete = true; // dans tous les cas
                        Mvt.OnAvantSauvegarde(ContexteMetier);
                        Mvt.BlockSauvegarde();
                        ModificationNonValide = false;
                        PreviousCleUnique = CalculCleUniciteCritereImport(Ligne);
                    }


                    // The entry is added before the query, so each tag is queried only once, even
                    // when no order has it. Quotes in the tag are doubled for the SQL literal.
                    if (!string.IsNullOrEmpty(Ligne.TagCde) && !hTagCde.ContainsKey(Ligne.TagCde))
                    {
                        hTagCde.Add(Ligne.TagCde, new List<long>());

                        ContexteMetier.SQLReader($"SELECT no_entcde, no_magasin FROM entcde WHERE tag = '{(Ligne.TagCde ?? "").Replace("'", "''")}'",
                            delegate (RepGestionSQL.SQLReaderResult data)
                            {
                                hTagCde[Ligne.TagCde].Add(data.DataReader.GetInt64(0));

                                if (!hTagMAgasin.ContainsKey(Ligne.TagCde))
                                    hTagMAgasin.Add(Ligne.TagCde, data.DataReader.GetInt64(1));
                            });
                    }


                    // Lines sharing collection, day, the line's own type, order tag and both price
                    // policies go into one bon. The key uses the line's type even when the
                    // TypeUniversalMvt parameter overrides the type used for creation.
                    string Cle = CalculCleUniciteImport(Ligne);
                    if (!DicMetierMvt.ContainsKey(Cle))
                    {
                        // Only a tag whose query found at least one order has a store, so only
                        // then is the bon tied to orders.
                        if (!string.IsNullOrEmpty(Ligne.TagCde) && hTagMAgasin.ContainsKey(Ligne.TagCde))
                        {
                            // A type other than Aucun given by the caller wins over the line's
                            // type.
                            TypeUniversalMvt TypeMvt_ = (TypeUniversalMvt == TypeUniversalMvt.Aucun) ? Ligne.TypeUniversalMvt : TypeUniversalMvt;
                            switch (TypeMvt_)
                            {
                                case TypeUniversalMvt.EmissionTra:
                                case TypeUniversalMvt.EmissionVteTra:
                                case TypeUniversalMvt.ReceptionTra:
                                case TypeUniversalMvt.ReceptionAchTra:
                                    // Emission and reception transfers become order-linked
                                    // emissions; for example, ReceptionTra with a tag becomes
                                    // EmissionVteCdeTra. The order numbers are queued for
                                    // mvtentcde, and reception is forced to the order's store.
                                    TypeMvt_ = TypeUniversalMvt.EmissionVteCdeTra;
                                    Mvt = CreateMvt(ContexteMetier, TypeMvt_);
                                    Mvt.AddBonCde(ContexteMetier, hTagCde[Ligne.TagCde].ToArray());
                                    Mvt.SetMagasinReception(hTagMAgasin[Ligne.TagCde]);
                                    break;
                                case TypeUniversalMvt.CommandInterne:
                                case TypeUniversalMvt.PrepaTra:
                                case TypeUniversalMvt.CommandInterneVte:
                                case TypeUniversalMvt.PrepaTraVte:
                                    // Internal orders and preparations become order-linked
                                    // preparations (PrepaVteCdeTra).
                                    TypeMvt_ = TypeUniversalMvt.PrepaVteCdeTra;
                                    Mvt = CreateMvt(ContexteMetier, TypeMvt_);
                                    Mvt.AddBonCde(ContexteMetier, hTagCde[Ligne.TagCde].ToArray());
                                    Mvt.SetMagasinReception(hTagMAgasin[Ligne.TagCde]);
                                    break;

                                // Other types are created as they are, with no order link and no
                                // forced reception store.
                                default: Mvt = CreateMvt(ContexteMetier, TypeMvt_); break;
                            }
                        }
                        else
                        {
                            // CreateMvt adds the EmissionTra nature when the type carries none.
                            Mvt = CreateMvt(ContexteMetier, (TypeUniversalMvt == TypeUniversalMvt.Aucun) ? Ligne.TypeUniversalMvt : TypeUniversalMvt);
                        }
                        // Magasin
                        Mvt.SetAllMagasins(false);
                        // With the selection restricted to these two stores, _AddEntete creates a
                        // reception entête only for a chosen store. When a forced reception store
                        // is neither E nor R, no reception entête is made and MagicMagasinR comes
                        // back null.
                        Mvt.SetMagasins(Convert.ToInt64(Ligne.No_MagasinE), true);
                        Mvt.SetMagasins(Convert.ToInt64(Ligne.No_MagasinR), true);
                        // SetMvtEntCoefPa ignores a negative coefficient, so -1 keeps the default
                        // of 1 set by CreateMvt.
                        Mvt.SetMvtEntCoefPa(Coef_Pa);
                        Mvt.SetMvtEntDateValeur(Ligne.DateTra);
                        Mvt.SetMvtEntNoCollection(Convert.ToInt64(Ligne.No_Collection));
                        Mvt.SetMvtEntLibelle(Libelle);
                        if (PolitiqueDeSaisie != Metier.Mouvement.MetierMvt.PolitiqueDeSaisie.Aucune)
                            Mvt.SetMvtEntPolitiqueDeSaisie(PolitiqueDeSaisie);
                        // A value of -1 on the line means no price policy, and the entête field is
                        // left as it is.
                        if (Ligne.PolitiquePrixCession != -1)
                            Mvt.SetMvtEntPolitiquePrixCession((PolitiquePrixCession)Ligne.PolitiquePrixCession, ContexteMetier);
                        if (Ligne.PolitiquePrixBoutique != -1)
                            Mvt.SetMvtEntPolitiquePrixBoutique((PolitiquePrixBoutique)Ligne.PolitiquePrixBoutique);

                        // Creates the emission entête E→R (sens -1) and the reception entête R←E
                        // (sens 1), or reuses one whose store/direction/link key already exists.
                        Mvt.AddEnteteTransfert(Convert.ToInt64(Ligne.No_MagasinE), Convert.ToInt64(Ligne.No_MagasinR), out MagicNumber MagicMagasinE, out MagicNumber MagicMagasinR);
                        Mvt.SetMvtMagasinsTag(MagicMagasinE, Ligne.TagTra);
                        if (MagicMagasinR != null)
                            Mvt.SetMvtMagasinsTag(MagicMagasinR, Ligne.TagTra);

                        // On a missing store, or a store transferring to itself, every bon already
                        // in DicMetierMvt is rolled back. The new bon is not yet in the dictionary
                        // and is simply dropped.
                        if (ControlMetier(Mvt, ULog, DicMetierMvt, ContexteMetier))
                        {
                            foreach (MetierMvt Metier in DicMetierMvt.Values)
                                Metier.RollBack();
                            return;
                        }

                        // This is set before any detail is created, so _Detail prices paht as pa ×
                        // coef_pa when AutoCoef is true; for example, pa 10 with coef 1.5 gives
                        // 15.
                        Mvt.SetAutoCoefficient(AutoCoef);
                        DicMetierMvt.Add(Cle, Mvt);

                        // Copy for the closure: Mvt is reassigned by later lines, so capturing it
                        // directly would validate whichever bon came last.
                        MetierMvt MvtCree = Mvt;
                        Mvt.BeginTransation(ContexteMetier, true, true).InterContexteTransaction.EvCloture += delegate (object sender, ContextEventCommitArgs e)
                        {
                            // On a committed close with ClotureAuto, the bon is validated (entêtes
                            // in annulation are skipped) and saved, and negative stocks of its
                            // articles are logged as warnings.
                            if (ClotureAuto && e.Commit)
                            {
                                MvtCree.SetValideMvt(ContexteMetier, false);
                                Dictionary<string, MetierMvt> ListHMvt = new Dictionary<string, Metier.Mouvement.MetierMvt>();
                                ListHMvt.Add("", MvtCree);
                                EcritureJournalNegatif(ContexteMetier, true, ListHMvt, ULog);
                            }
                        };
                    }
                    else
                    {
                        // For an existing bon, the stores are added to its selection without
                        // clearing earlier ones, and a missing entête pair is created. With
                        // AutoCoef, the paht of details not set by hand is recomputed from the
                        // bon's coefficient.
                        Mvt = DicMetierMvt[Cle];
                        Mvt.SetMagasins(Convert.ToInt64(Ligne.No_MagasinE), true);
                        Mvt.SetMagasins(Convert.ToInt64(Ligne.No_MagasinR), true);
                        Mvt.AddEnteteTransfert(Convert.ToInt64(Ligne.No_MagasinE), Convert.ToInt64(Ligne.No_MagasinR), out MagicNumber MagicMagasinE, out MagicNumber MagicMagasinR);
                        Mvt.SetMvtMagasinsTag(MagicMagasinE, Ligne.TagTra);
                        if (MagicMagasinR != null)
                            Mvt.SetMvtMagasinsTag(MagicMagasinR, Ligne.TagTra);

                        Mvt.SetCoefMvtMagasin();
                    }

                    // The first bon to reach a linked line gives it its entête references. When
                    // that partner line is handled later, AddLien ties its bon's entêtes to these.
                    if (Ligne.LienLigneTra != null && Ligne.LienLigneTra.No_MvtMagasinsLien.Count == 0)
                        Ligne.LienLigneTra.No_MvtMagasinsLien.AddRange(Mvt.GetMvtMagasinsMagicField());

                    // AddLien skips self-links and pairs already queued, so repeating the same
                    // list adds no duplicate mvtmagasinlien row.
                    Mvt.AddLien(Ligne.No_MvtMagasinsLien);

                    // A pending group at this point has the same bon and criterion as the previous
                    // line, so the criterion is already loaded.
                    if (!ModificationNonValide)
                        Mvt.LoadCritMod(ContexteMetier, Ligne.No_CritMod);

                    // Null when the bon has no entête from E linked to R and none from R linked to
                    // E.
                    MvtTransfert MvtTra = Mvt.GetTransfert(Convert.ToInt64(Ligne.No_MagasinE), Convert.ToInt64(Ligne.No_MagasinR), Convert.ToInt64(Ligne.No_CritMod), Metier.Mouvement.MetierMvt.MvtTransfert.TypeLigneAffiche.Demande);

                    if (MvtTra != null)
                    {
                        // Ordre is the size's rank in the model's grid. SetQuantite skips a rank
                        // with no size for this criterion, and a value replaces, rather than adds
                        // to, an earlier one for the same size.
                        foreach (LigneTra.CTailles Taille in Ligne.Tailles.Values)
                        {
                            MvtTra.SetQuantite(ContexteMetier, Taille.Ordre, Taille.Qte);
                        }

                        // This is set even if no size matched, so the group is still flushed at
                        // the next key change.
                        ModificationNonValide = true;
                    }
                }

                // The last group has no following key change, so it is finished here.
                if (ModificationNonValide)
                {
                    Mvt._ForceSauveEntete = true;
                    Mvt.OnAvantSauvegarde(ContexteMetier);
                    Mvt.BlockSauvegarde();
                }

                try
                {
                    // Because of the break, only the first bon in DicMetierMvt saves with the
                    // extra instructions. Its JobTypes is restored in finally, even when that save
                    // throws.
                    if (ListInsPlus != null)
                    {
                        foreach (KeyValuePair<string, MetierMvt> Entry in DicMetierMvt)
                        {
                            JobTypes JT = Entry.Value.JobTypes;
                            try
                            {
                                Entry.Value.SauvegardeParBlock(30, ListInsPlus, new string[] { });
                                break;
                            }
                            finally
                            {
                                Entry.Value.JobTypes = JT;
                            }
                        }
                    }

                    // An exception from any commit rolls back every bon and is rethrown, except a
                    // CancelException, which is swallowed.
                    foreach (KeyValuePair<string, MetierMvt> Entry in DicMetierMvt)
                    {
                        Entry.Value.Commit();
                    }
                }
                catch (CancelException)
                {
                    foreach (MetierMvt Metier in DicMetierMvt.Values)
                    {
                        Metier.RollBack();
                    }
                }
                catch
                {
                    foreach (MetierMvt Metier in DicMetierMvt.Values)
                    {
                        Metier.RollBack();
                    }
                    throw;
                }
            }
            catch (CancelException)
            {
                foreach (MetierMvt Metier in DicMetierMvt.Values)
                {
                    Metier.RollBack();
                }
            }
            catch
            {
                foreach (MetierMvt Metier in DicMetierMvt.Values)
                {
                    Metier.RollBack();
                }
                throw;
            }
        }

        /// <summary>
        /// Imports as order-linked bons. Preparation chooses PrepaTra over EmissionTra, and
        /// Reliquat turns off automatic validation. Lines with unknown criteria go to
        /// DicModeleErreur, and DateValidite replaces every line's date. Afterwards every bon is
        /// linked to BonCdes and saved.
        /// </summary>
        public static void ImportationTransfertAJourCommande(ContexteMetier ContexteMetier, Dictionary<string, MetierMvt.LigneTra> DicLignes, Dictionary<string, MetierMvt> DicMetierMvt, string Libelle, decimal Coef_Pa, List<long> BonCdes, bool Reliquat, bool Preparation, DateTime? DateValidite, Dictionary<string, RefErreur> DicModeleErreur, Instructions ListInsPlus = null, ULog ulog = null)
        {
            ImportationTransfertAJourX(ContexteMetier, DicLignes, DicMetierMvt, Libelle, Coef_Pa, BonCdes, Reliquat, Preparation, DateValidite, ListInsPlus, ulog, true, DicModeleErreur);
        }

        /// <summary>
        /// Transfer variant: a Coef_Pa of -1 leaves each new bon's coefficient at 1, and the type
        /// is EmissionTra. Afterwards, the entêtes of the BonTra bons are linked to each bon, which
        /// is then saved.
        /// </summary>
        public static void ImportationTransfertAJourTransfert(ContexteMetier ContexteMetier, Dictionary<string, MetierMvt.LigneTra> DicLignes, Dictionary<string, MetierMvt> DicMetierMvt, string Libelle, List<long> BonTra, bool Reliquat, DateTime? DateValidite, Dictionary<string, RefErreur> DicModeleErreur, Instructions ListInsPlus = null, ULog ulog = null)
        {
            ImportationTransfertAJourX(ContexteMetier, DicLignes, DicMetierMvt, Libelle, -1, BonTra, Reliquat, false, DateValidite, ListInsPlus, ulog, false, DicModeleErreur);
        }


    }
}
