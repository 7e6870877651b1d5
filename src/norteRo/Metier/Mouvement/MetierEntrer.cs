/*
 * Loads, creates and looks up the entry lines of a multi-store document, where each store has a
 * header in _Entete and its lines in the table named "lig" + TypeText. Each load method reads
 * lines from the database for every saved header and wraps them as Ligne objects. It then loads
 * the critmods, attaches each critmod object to its line and indexes the line in _DicLigneMagCrit
 * by store number and MagicCritMod. Unless the entry type is Cde, it then copies details from the
 * linked order line. AddNewLigne fills that index with one line per store and critmod of the
 * current model, and GetLignes only reads the index, so lines must be loaded or added before they
 * can be found.
 */
using RepCommon;
using RepGestionBase;
using RepGestionBase.Replication;
using RepGestionSQL;
using RepMetier;
using System;
using System.Collections.Generic;

namespace norteRo.Metier.Mouvement
{
    public partial class MetierEntrer : CMetier, IOptionOArondi
    {
        #region Fonctions lignes
        /// <summary>
        /// Reads the in-memory index only and never the database. When No_Magasin is given, only
        /// that store is searched, and an unknown store gives an empty list. Otherwise stores are
        /// visited in _Entete order. Within a store the filters have a priority: No_LigCde wins
        /// over No_Critmod, and with neither set every indexed line is returned. For example,
        /// GetLignes(No_Critmod: 7) over two stores that each index critmod 7 returns two Ligne
        /// wrappers, the first store's line first.
        /// </summary>
        public List<Ligne> GetLignes(long? No_Magasin = null, long? No_Critmod = null, long? No_LigCde = null)
        {
            List<Ligne> ls = new List<Ligne>();
            if (No_Magasin != null)
            {
                if (_DicLigneMagCrit.ContainsKey(No_Magasin.Value))
                {
                    foreach (var lm in _DicLigneMagCrit[No_Magasin.Value].Values)
                    {
                        // Each match makes a new Ligne wrapper around the same TClassTable, so the
                        // wrappers returned by different calls share the underlying row data.
                        if (No_LigCde != null) { if (No_LigCde == (long?)lm["no_ligcde"]) { ls.Add(new Ligne(lm, this)); } }
                        else if (No_Critmod != null) { if (No_Critmod == (long?)lm["no_critmod"]) { ls.Add(new Ligne(lm, this)); } }
                        else { ls.Add(new Ligne(lm, this)); }
                    }
                }
            }
            else
            {
                // The header's no_magasin is cast to a non-nullable long, so every header must
                // carry a store number.
                foreach (TClassTable entMagasin in _Entete)
                {
                    long no_magasin = (long)entMagasin["no_magasin"];
                    if (_DicLigneMagCrit.ContainsKey(no_magasin))
                    {
                        foreach (var lm in _DicLigneMagCrit[no_magasin].Values)
                        {
                            if (No_LigCde != null) { if (No_LigCde == (long?)lm["no_ligcde"]) { ls.Add(new Ligne(lm, this)); } }
                            else if (No_Critmod != null) { if (No_Critmod == (long?)lm["no_critmod"]) { ls.Add(new Ligne(lm, this)); } }
                            else { ls.Add(new Ligne(lm, this)); }
                        }
                    }
                }
            }
            return ls;
        }

        /// <summary>
        /// Get-or-create: when the filtered lookup is empty, one line set is created and the same
        /// lookup runs again. The result can still be empty, for example when the entry type is Cde
        /// and AddLigneCde creates nothing.
        /// </summary>
        public List<Ligne> GetAddLignes(ContexteMetier ContexteMetier, long? No_Critmod, long? No_Magasin = null, long? No_LigCde = null)
        {
            List<Ligne> ls = GetLignes(No_Magasin, No_Critmod, No_LigCde);
            if (ls.Count == 0)
            {
                // An order line takes priority over a critmod for creation, which matches the
                // filter priority in GetLignes. No_Magasin plays no part in the creation, because
                // the add methods create lines for every store header.
                if (No_LigCde != null) { AddLigneCde(ContexteMetier, No_LigCde); }
                else { AddLigne(ContexteMetier, No_Critmod: No_Critmod); }
                ls = GetLignes(No_Magasin, No_Critmod, No_LigCde);
            }
            return ls;
        }

        /// <summary>
        /// Loads every line of each saved header whose critmod belongs to any model used by a line
        /// of group LigMulti in that same header. All sizes and colours of those models are
        /// therefore loaded, not only the critmods already used by the group. With ForceALL, lines
        /// are also created for critmods that have none, and the returned list is rebuilt from the
        /// index.
        /// </summary>
        public List<Ligne> LoadLigMultiModele(ContexteMetier ContexteMetier, long LigMulti, bool ForceALL = true)
        {
            ResetLigne(false);
            List<Ligne> ls = new List<Ligne>();
            Dictionary<long, Dictionary<long, TClassTable>> d = new Dictionary<long, Dictionary<long, TClassTable>>();
            foreach (TClassTable entMag in _Entete)
            {
                // Only headers whose IsPrimaryKey is true are queried, since the filter needs
                // their no_ent value. Other headers get no entry in d and so are not indexed here.
                if (entMag.IsPrimaryKey)
                {
                    long no_mag = (long)entMag["no_magasin"];
                    if (!d.ContainsKey(no_mag)) { d.Add(no_mag, new Dictionary<long, TClassTable>()); }

                    TClassTables lignes = entMag.GetTables("lig" + TypeText);
                    lignes.TypeRW = TypeRW.Lecture;
                    // LigMulti is written into the SQL filter as a quoted literal, and the header
                    // key as a plain number. The subquery finds the models through the critmods of
                    // lines in the group, and the outer filter keeps the lines whose critmod
                    // belongs to those models.
                    lignes.Read(ContexteMetier, new ChampWhere("lig" + TypeText, $"lig{TypeText}.no_critmod IN(SELECT no_critmod FROM critmod WHERE no_modele IN(SELECT no_modele FROM modele LEFT JOIN critmod USING(no_modele) LEFT JOIN lig{TypeText} as ll USING(no_critmod) WHERE ll.ligmulti = '{LigMulti}' and ll.no_ent{TypeText} = {entMag["no_ent" + TypeText]}))  and lig{TypeText}.no_ent{TypeText} = {entMag["no_ent" + TypeText]}"));
                    foreach (TClassTable l in lignes)
                    {
                        ls.Add(new Ligne(l, this));
                        long no_critmod = (long)l["no_critmod"];
                        // If several lines share a critmod in one store, only the first one read
                        // goes into d, so only that one gets indexed later. All of them still
                        // appear in ls.
                        if (!d[no_mag].ContainsKey(no_critmod)) { d[no_mag].Add(no_critmod, l); }
                    }
                }
            }

            // The critmods are loaded from the first line read, which assumes every line loaded
            // belongs to that line's model.
            if (ls.Count > 0)
            {

                ///On charge le Critmod
                if (ls[0].No_CritMod != null) { LoadCritmodAll(ContexteMetier, ls[0].No_CritMod.Value); }

                ///On charge le DicLigneMagCrit
                foreach (MetierModele.CritMod cm in MetierModele.GetCritModsFull())
                {
                    // For each critmod of the loaded model and each store, the matching line gets
                    // the critmod object under "metiermodele.critmod" and is indexed by
                    // MagicCritMod. An index entry that already exists is kept and never replaced.
                    foreach (KeyValuePair<long, Dictionary<long, TClassTable>> kp in d)
                    {
                        if (!_DicLigneMagCrit.ContainsKey(kp.Key)) { _DicLigneMagCrit.Add(kp.Key, new Dictionary<MagicNumber, TClassTable>()); }
                        if (kp.Value.ContainsKey(cm.No_CritMod.Value) && !_DicLigneMagCrit[kp.Key].ContainsKey(cm.MagicCritMod))
                        {
                            kp.Value[cm.No_CritMod.Value]["metiermodele.critmod"] = cm;
                            _DicLigneMagCrit[kp.Key].Add(cm.MagicCritMod, kp.Value[cm.No_CritMod.Value]);
                        }
                    }
                }

                // Linking to an order is skipped when the entry is itself an order. Only the first
                // line's order number is synced, and _SymcCommand then pulls in any sibling order
                // lines.
                if (_TypeEntrer != TypeEntrer.Cde)
                {
                    if (ls[0].No_LigCde != null) { _SymcCommand(ContexteMetier, ls[0].No_LigCde.Value); }
                }
            }
            else
            {
                // When nothing was read, the model state is reset instead, so a later AddNewLigne
                // with a null _MetierModele returns an empty list.
                RazModele();
            }

            if (ForceALL)
            {
                // The list built from the read is thrown away here: AddNewLigne returns one Ligne
                // per store and critmod of the model, reusing indexed lines and creating the
                // missing ones, and AllTaille is then applied to that full set.
                ls = AddNewLigne();
                AllTaille(ContexteMetier, ls, false);
            }
            return ls;
        }

        /// <summary>
        /// Same flow as LoadLigMultiModele, but the read is limited to the lines of group LigMulti.
        /// With ForceALL, the other critmods of the model still get new lines through AddNewLigne.
        /// </summary>
        public List<Ligne> LoadLigMulti(ContexteMetier ContexteMetier, long LigMulti, bool ForceALL = true)
        {
            ResetLigne(false);
            List<Ligne> ls = new List<Ligne>();

            Dictionary<long, Dictionary<long, TClassTable>> d = new Dictionary<long, Dictionary<long, TClassTable>>();
            foreach (TClassTable entMag in _Entete)
            {
                if (entMag.IsPrimaryKey)
                {
                    long no_mag = (long)entMag["no_magasin"];
                    if (!d.ContainsKey(no_mag)) { d.Add(no_mag, new Dictionary<long, TClassTable>()); }

                    TClassTables lignes = entMag.GetTables("lig" + TypeText);
                    lignes.TypeRW = TypeRW.Lecture;
                    // Exact match on ligmulti plus the header key, with no model subquery.
                    lignes.Read(ContexteMetier, new ChampWhere("lig" + TypeText, $"lig{TypeText}.ligmulti = '{LigMulti}' and lig{TypeText}.no_ent{TypeText} = {entMag["no_ent" + TypeText]}"));
                    foreach (TClassTable l in lignes)
                    {
                        ls.Add(new Ligne(l, this));
                        long no_critmod = (long)l["no_critmod"];
                        if (!d[no_mag].ContainsKey(no_critmod)) { d[no_mag].Add(no_critmod, l); }
                    }
                }
            }

            if (ls.Count > 0)
            {

                ///On charge le Critmod
                if (ls[0].No_CritMod != null) { LoadCritmodAll(ContexteMetier, ls[0].No_CritMod.Value); }

                ///On charge le DicLigneMagCrit
                foreach (MetierModele.CritMod cm in MetierModele.GetCritModsFull())
                {
                    foreach (KeyValuePair<long, Dictionary<long, TClassTable>> kp in d)
                    {
                        if (!_DicLigneMagCrit.ContainsKey(kp.Key)) { _DicLigneMagCrit.Add(kp.Key, new Dictionary<MagicNumber, TClassTable>()); }
                        if (kp.Value.ContainsKey(cm.No_CritMod.Value) && !_DicLigneMagCrit[kp.Key].ContainsKey(cm.MagicCritMod))
                        {
                            kp.Value[cm.No_CritMod.Value]["metiermodele.critmod"] = cm;
                            _DicLigneMagCrit[kp.Key].Add(cm.MagicCritMod, kp.Value[cm.No_CritMod.Value]);
                        }
                    }
                }

                if (_TypeEntrer != TypeEntrer.Cde)
                {
                    if (ls[0].No_LigCde != null) { _SymcCommand(ContexteMetier, ls[0].No_LigCde.Value); }
                }
            }
            else
            {
                RazModele();
            }

            if (ForceALL)
            {
                ls = AddNewLigne();
                AllTaille(ContexteMetier, ls, false);
            }
            return ls;
        }




        /// <summary>
        /// Loads every line in the same ligmulti group as line No_Ligne, for each saved header.
        /// Unlike the LigMulti loaders, it never creates missing lines, so the result holds only
        /// the rows read.
        /// </summary>
        public List<Ligne> LoadAllNoLigne(ContexteMetier ContexteMetier, long No_Ligne)
        {
            ResetLigne(false);
            List<Ligne> ls = new List<Ligne>();

            Dictionary<long, Dictionary<long, TClassTable>> d = new Dictionary<long, Dictionary<long, TClassTable>>();
            foreach (TClassTable entMag in _Entete)
            {
                if (entMag.IsPrimaryKey)
                {
                    long no_mag = (long)entMag["no_magasin"];
                    if (!d.ContainsKey(no_mag)) { d.Add(no_mag, new Dictionary<long, TClassTable>()); }

                    TClassTables lignes = entMag.GetTables("lig" + TypeText);
                    lignes.TypeRW = TypeRW.Lecture;
                    // The subquery gets the group from No_Ligne. If that line does not exist, no
                    // rows match, and the method falls through to RazModele with an empty result.
                    lignes.Read(ContexteMetier, new ChampWhere("lig" + TypeText, $"lig{TypeText}.ligmulti IN(SELECT ligmulti FROM lig{TypeText} WHERE no_lig{TypeText} = {No_Ligne}) and lig{TypeText}.no_ent{TypeText} = {entMag["no_ent" + TypeText]}"));
                    foreach (TClassTable l in lignes)
                    {
                        ls.Add(new Ligne(l, this));
                        long no_critmod = (long)l["no_critmod"];
                        if (!d[no_mag].ContainsKey(no_critmod)) { d[no_mag].Add(no_critmod, l); }
                    }
                }
            }

            if (ls.Count > 0)
            {

                ///On charge le Critmod
                if (ls[0].No_CritMod != null) { LoadCritmodAll(ContexteMetier, ls[0].No_CritMod.Value); }

                ///On charge le DicLigneMagCrit
                foreach (MetierModele.CritMod cm in MetierModele.GetCritModsFull())
                {
                    foreach (KeyValuePair<long, Dictionary<long, TClassTable>> kp in d)
                    {
                        if (!_DicLigneMagCrit.ContainsKey(kp.Key)) { _DicLigneMagCrit.Add(kp.Key, new Dictionary<MagicNumber, TClassTable>()); }
                        if (kp.Value.ContainsKey(cm.No_CritMod.Value) && !_DicLigneMagCrit[kp.Key].ContainsKey(cm.MagicCritMod))
                        {
                            kp.Value[cm.No_CritMod.Value]["metiermodele.critmod"] = cm;
                            _DicLigneMagCrit[kp.Key].Add(cm.MagicCritMod, kp.Value[cm.No_CritMod.Value]);
                        }
                    }
                }

                if (_TypeEntrer != TypeEntrer.Cde)
                {
                    if (ls[0].No_LigCde != null) { _SymcCommand(ContexteMetier, ls[0].No_LigCde.Value); }
                }
            }
            else
            {
                RazModele();
            }
            return ls;
        }

        /// <summary>
        /// Loads the single line No_Ligne within each saved header. Only LoadCritmod is used here,
        /// not LoadCritmodAll, so the index is built from the critmods that call loads.
        /// </summary>
        public List<Ligne> LoadNoLigne(ContexteMetier ContexteMetier, long No_Ligne)
        {
            ResetLigne(false);
            List<Ligne> ls = new List<Ligne>();

            Dictionary<long, Dictionary<long, TClassTable>> d = new Dictionary<long, Dictionary<long, TClassTable>>();
            foreach (TClassTable entMag in _Entete)
            {
                if (entMag.IsPrimaryKey)
                {
                    long no_mag = (long)entMag["no_magasin"];
                    if (!d.ContainsKey(no_mag)) { d.Add(no_mag, new Dictionary<long, TClassTable>()); }

                    TClassTables lignes = entMag.GetTables("lig" + TypeText);
                    lignes.TypeRW = TypeRW.Lecture;
                    // Matching on both the line key and the header key means at most the header
                    // that owns the line returns a row.
                    lignes.Read(ContexteMetier, new ChampWhere("lig" + TypeText, $"lig{TypeText}.no_lig{TypeText} = {No_Ligne} and lig{TypeText}.no_ent{TypeText} = {entMag["no_ent" + TypeText]}"));
                    foreach (TClassTable l in lignes)
                    {
                        ls.Add(new Ligne(l, this));
                        long no_critmod = (long)l["no_critmod"];
                        if (!d[no_mag].ContainsKey(no_critmod)) { d[no_mag].Add(no_critmod, l); }
                    }
                }
            }

            if (ls.Count > 0)
            {

                ///On charge le Critmod
                if (ls[0].No_CritMod != null) { LoadCritmod(ContexteMetier, ls[0].No_CritMod.Value); }

                ///On charge le DicLigneMagCrit
                foreach (MetierModele.CritMod cm in MetierModele.GetCritModsFull())
                {
                    foreach (KeyValuePair<long, Dictionary<long, TClassTable>> kp in d)
                    {
                        if (!_DicLigneMagCrit.ContainsKey(kp.Key)) { _DicLigneMagCrit.Add(kp.Key, new Dictionary<MagicNumber, TClassTable>()); }
                        if (kp.Value.ContainsKey(cm.No_CritMod.Value) && !_DicLigneMagCrit[kp.Key].ContainsKey(cm.MagicCritMod))
                        {
                            kp.Value[cm.No_CritMod.Value]["metiermodele.critmod"] = cm;
                            _DicLigneMagCrit[kp.Key].Add(cm.MagicCritMod, kp.Value[cm.No_CritMod.Value]);
                        }
                    }
                }

                if (_TypeEntrer != TypeEntrer.Cde)
                {
                    if (ls[0].No_LigCde != null) { _SymcCommand(ContexteMetier, ls[0].No_LigCde.Value); }
                }
            }
            else
            {
                RazModele();
            }
            return ls;
        }

        /// <summary>
        /// Loads the lines that share both the group and the critmod of line No_Ligne, which is one
        /// critmod's lines across every saved header. It then indexes them like LoadNoLigne.
        /// </summary>
        public List<Ligne> LoadAllNoLigneOnCritmod(ContexteMetier ContexteMetier, long No_Ligne)
        {
            ResetLigne(false);
            List<Ligne> ls = new List<Ligne>();

            Dictionary<long, Dictionary<long, TClassTable>> d = new Dictionary<long, Dictionary<long, TClassTable>>();
            foreach (TClassTable entMag in _Entete)
            {
                if (entMag.IsPrimaryKey)
                {
                    long no_mag = (long)entMag["no_magasin"];
                    if (!d.ContainsKey(no_mag)) { d.Add(no_mag, new Dictionary<long, TClassTable>()); }

                    TClassTables lignes = entMag.GetTables("lig" + TypeText);
                    lignes.TypeRW = TypeRW.Lecture;
                    // Both subqueries take their value from the same line No_Ligne, so the two
                    // conditions narrow the result to that group and that critmod together.
                    lignes.Read(ContexteMetier, new ChampWhere("lig" + TypeText, $"lig{TypeText}.ligmulti IN(SELECT ligmulti FROM lig{TypeText} WHERE no_lig{TypeText} = {No_Ligne}) and lig{TypeText}.no_critmod IN(SELECT no_critmod FROM lig{TypeText} WHERE no_lig{TypeText} = {No_Ligne}) and lig{TypeText}.no_ent{TypeText} = {entMag["no_ent" + TypeText]}"));
                    foreach (TClassTable l in lignes)
                    {
                        ls.Add(new Ligne(l, this));
                        long no_critmod = (long)l["no_critmod"];
                        if (!d[no_mag].ContainsKey(no_critmod)) { d[no_mag].Add(no_critmod, l); }
                    }
                }
            }

            if (ls.Count > 0)
            {

                ///On charge le Critmod
                if (ls[0].No_CritMod != null) { LoadCritmod(ContexteMetier, ls[0].No_CritMod.Value); }

                ///On charge le DicLigneMagCrit
                foreach (MetierModele.CritMod cm in MetierModele.GetCritModsFull())
                {
                    foreach (KeyValuePair<long, Dictionary<long, TClassTable>> kp in d)
                    {
                        if (!_DicLigneMagCrit.ContainsKey(kp.Key)) { _DicLigneMagCrit.Add(kp.Key, new Dictionary<MagicNumber, TClassTable>()); }
                        if (kp.Value.ContainsKey(cm.No_CritMod.Value) && !_DicLigneMagCrit[kp.Key].ContainsKey(cm.MagicCritMod))
                        {
                            kp.Value[cm.No_CritMod.Value]["metiermodele.critmod"] = cm;
                            _DicLigneMagCrit[kp.Key].Add(cm.MagicCritMod, kp.Value[cm.No_CritMod.Value]);
                        }
                    }
                }

                if (_TypeEntrer != TypeEntrer.Cde)
                {
                    if (ls[0].No_LigCde != null) { _SymcCommand(ContexteMetier, ls[0].No_LigCde.Value); }
                }
            }
            else
            {
                RazModele();
            }
            return ls;
        }






        /// <summary>
        /// Only the first non-null of No_Modele, No_Critmod and No_LigCde is used, in that order.
        /// With none, or with only No_LigCde on a Cde entry, lines are created from the model
        /// already set, if there is one.
        /// </summary>
        public List<Ligne> AddLigne(ContexteMetier ContexteMetier, long? No_Modele = null, long? No_Critmod = null, long? No_LigCde = null)
        {
            ResetLigne(false);

            if (No_Modele != null) { LoadModele(ContexteMetier, No_Modele.Value); }
            else if (No_Critmod != null) { LoadCritmod(ContexteMetier, No_Critmod.Value); }
            else if (No_LigCde != null && _TypeEntrer != TypeEntrer.Cde) { return AddLigneCde(ContexteMetier, No_LigCde); }

            return AddNewLigne();
        }

        /// <summary>
        /// Creates lines for the critmod of an order line and then copies that order's details into
        /// them. It returns null, and does nothing, when No_LigCde is null or the entry is an
        /// order.
        /// </summary>
        List<Ligne> AddLigneCde(ContexteMetier ContexteMetier, long? No_LigCde = null)
        {
            if (No_LigCde != null && _TypeEntrer != TypeEntrer.Cde)
            {
                // The query result is cast straight to long, so the order line must exist and have
                // a critmod.
                long no_critmod = (long)ContexteMetier.SQLReader($"SELECT no_critmod  FROM ligcde WHERE no_ligcde = {No_LigCde}");
                LoadCritmod(ContexteMetier, no_critmod);
                List<Ligne> ls = AddNewLigne();
                // The sync runs after AddNewLigne because _SymcCommand only fills lines that are
                // not yet saved, and those must exist first.
                _SymcCommand(ContexteMetier, No_LigCde.Value);


                return ls;
            }

            return null;
        }

        /// <summary>
        /// Attaches lines that are not yet saved to an order line, and copies its details with
        /// their purchase and sale prices into them.
        /// </summary>
        void _SymcCommand(ContexteMetier ContexteMetier, long No_LigCde)
        {
            string sql = "";
            // With more than one store header, every order line in the same ligmulti group as
            // No_LigCde is fetched, each with its own store. With a single header, only that order
            // line is fetched and its group count is fixed at 1.
            if (_Entete.Count > 1)
            {
                sql = $@"SELECT l.no_ligcde, e.no_magasin, d.no_detcde, d.no_article, d.pa_hc, d.pa, d.pv, COALESCE(d.pvht, 0), l.no_critmod, (SELECT count(*) FROM ligcde WHERE ligmulti in(SELECT ligmulti FROM ligcde WHERE no_ligcde = {No_LigCde})), a.no_libtaille 
                                                            FROM ligcde as l LEFT JOIN entcde as e USING(no_entcde)
                                                            LEFT JOIN detcde as d USING(no_ligcde)
                                                            LEFT JOIN article as a USING(no_article)
                                                            WHERE ligmulti in(SELECT ligmulti FROM ligcde WHERE no_ligcde = {No_LigCde})";
            }
            else
            {
                // The column positions are read by index below: 0 order line, 1 store, 4 pa_hc, 5
                // pa, 6 pv, 7 pvht (0 when null), 8 critmod, 9 group count. The LEFT JOIN on
                // detcde gives one row per detail, or one row with a null no_detcde when the order
                // line has no detail.
                sql = $@"SELECT l.no_ligcde, e.no_magasin, d.no_detcde, d.no_article, d.pa_hc, d.pa, d.pv, COALESCE(d.pvht, 0), l.no_critmod, 1, a.no_libtaille
                                                            FROM ligcde as l LEFT JOIN entcde as e USING(no_entcde)
                                                            LEFT JOIN detcde as d USING(no_ligcde)
                                                            LEFT JOIN article as a USING(no_article)
                                                            WHERE no_ligcde = {No_LigCde}";
            }

            // Runs once per result row. A row fills lines in every store when the group count is
            // at most 1, and otherwise only the store that placed that order line.
            ContexteMetier.SQLReader(sql, delegate (SQLReaderResult data)
            {
                long no_magasin = data.DataReader.GetInt64(1);
                long no_ligcde = data.DataReader.GetInt64(0);
                long? no_detcde = data.GetInt64DB("no_detcde");
                long? no_article = data.GetInt64DB("no_article");
                long no_critmod = data.DataReader.GetInt64(8);
                long nbrCde = data.DataReader.GetInt64(9);
                long? no_libtaille = data.GetInt64DB("no_libtaille");

                foreach (TClassTable entMag in _DicEntMagasin.Values)
                {
                    // Example: a group of three order lines for stores 1, 2 and 3 gives nbrCde 3,
                    // so a row from store 2 only touches the header of store 2. A lone order line
                    // gives nbrCde 1, and its details are copied into every store header.
                    if (nbrCde <= 1 || (long)entMag["no_magasin"] == no_magasin)
                    {
                        // The table name "ligmvt" is fixed here, unlike the TypeText-based names
                        // used elsewhere in this file.
                        foreach (TClassTable ligne in entMag.GetTables("ligmvt"))
                        {
                            // Only lines of the same critmod that are not yet saved are filled, so
                            // lines loaded from the database are never changed by the sync.
                            if ((long)ligne["no_critmod"] == no_critmod && ligne.IsPrimaryKey == false)
                            {
                                Ligne l = new Ligne(ligne, this);
                                // A line already linked to another order line is left alone. One
                                // linked to this order line, or to none, is claimed, even when the
                                // row has no detail.
                                if (l.No_LigCde != null && l.No_LigCde != no_ligcde) { continue; }
                                l.No_LigCde = no_ligcde;
                                if (no_detcde == null) { continue; } //ligne de commande sans détail

                                // Each detail is added over a new connection from GetNewConnexion,
                                // which the using block disposes after the add.
                                using (ContexteMetier ContexteMetierThread = ContexteMetier.GetNewConnexion())
                                {
                                    Detail d;
                                    // For the order's own store the detail is keyed by article.
                                    // For other stores, which only happens when nbrCde is at most
                                    // 1, it is keyed by no_libtaille with no article. Both take
                                    // pa_hc and pa from the order.
                                    if ((long)entMag["no_magasin"] != no_magasin) { d = l.AddDetail(ContexteMetierThread, null, no_libtaille, null, data.DataReader.GetDecimal(4), data.DataReader.GetDecimal(5), null); }
                                    else { d = l.AddDetail(ContexteMetierThread, no_article, null, null, data.DataReader.GetDecimal(4), data.DataReader.GetDecimal(5), null); }

                                    // Sale prices are set after the detail is created, and the
                                    // link to the order detail is set last.
                                    d.SetPV(data.DataReader.GetDecimal(6), data.DataReader.GetDecimal(7));


                                    d.No_DetCde = no_detcde.Value;
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Fills the _DicDispo cache with the availability of each critmod of the model, at most
        /// once per critmod. An availability for which IsCreation() is true is cached as null, so
        /// the key still marks that critmod as looked up and it is not read again.
        /// </summary>
        void LoadDispo(ContexteMetier ContexteMetier)
        {
            foreach (MetierModele.CritMod cm in _MetierModele.GetCritModsFull())
            {
                if (cm.No_CritMod != null)
                {
                    if (!_DicDispo.ContainsKey(cm.No_CritMod.Value))
                    {
                        MetierDisponibilite disp = MetierDisponibilite.LoadFromCritmod(ContexteMetier, cm.No_CritMod.Value, false);
                        if (disp.IsCreation()) { disp = null; }
                        _DicDispo.Add(cm.No_CritMod.Value, disp);
                    }
                }
            }
        }
        #endregion

        #region Fonctions de Chargement/Affection des metiers
        /// <summary>
        /// Sets the given model and builds its lines. ResetLigne is not called here, so lines
        /// already indexed for matching critmods are reused.
        /// </summary>
        public List<Ligne> AddLigne(ContexteMetier ContexteMetier, MetierModele MetierModele)
        {
            SetMetierModele(ContexteMetier, MetierModele);
            return AddNewLigne();
        }
        /// <summary>
        /// Returns one Ligne for each store header and each critmod of _MetierModele, creating the
        /// lines that are missing from _DicLigneMagCrit. Example: two stores and three critmods
        /// give six wrappers, ordered by store and then by critmod. With no model set it returns an
        /// empty list.
        /// </summary>
        List<Ligne> AddNewLigne()
        {
            List<Ligne> ls = new List<Ligne>();
            if (_MetierModele != null)
            {
                AutoMulti am = null;
                long? ligmulti = null;
                //Recherche si la ligne est en multiple et altération du ligmulti
                foreach (TClassTable entMagasin in _Entete)
                {
                    // Only the first line of the first header is checked: its AutoMulti
                    // calculation and its ligmulti are reused so that new lines join the same
                    // group. Both breaks stop after that one line.
                    foreach (TClassTable ligne in entMagasin.GetTables("lig" + TypeText))
                    {
                        foreach (AutoCalCul AC in ligne.AutoCalCuls) { if (AC is AutoMulti) { am = AC as AutoMulti; break; } }
                        ligmulti = (long?)ligne["ligmulti"];
                        break;
                    }
                    break;
                }
                // With no existing line, a new AutoMulti is created with ligmulti left null. A
                // single instance is attached to every line created in this call.
                if (am == null) { am = new AutoMulti("ligmulti"); }

                foreach (TClassTable entMagasin in _Entete)
                {
                    long no_magasin = (long)entMagasin["no_magasin"];
                    if (!_DicLigneMagCrit.ContainsKey(no_magasin)) { _DicLigneMagCrit.Add(no_magasin, new Dictionary<MagicNumber, TClassTable>()); }
                    TClassTables lignes = entMagasin.GetTables("lig" + TypeText);
                    foreach (MetierModele.CritMod cm in _MetierModele.GetCritModsFull())
                    {
                        MagicNumber m = cm.MagicCritMod;
                        TClassTable ligne = null;
                        // An index entry decides whether a line exists, so a line present in the
                        // table but not indexed gets a new line added next to it.
                        if (!_DicLigneMagCrit[no_magasin].ContainsKey(m))
                        {
                            ligne = lignes.AddNewClassTable();
                            ligne.AddAutoCalcul(am);
                            ligne["ligmulti"] = ligmulti;
                            // no_critmod is bound to the critmod row through SetPointeurMemoire
                            // rather than copied as a value, and the critmod object is stored on
                            // the line the same way the load methods do.
                            ligne.SetPointeurMemoire(cm._CritMod, "no_critmod");
                            ligne["metiermodele.critmod"] = cm;
                            _DicLigneMagCrit[no_magasin].Add(m, ligne);
                        }
                        else
                        {
                            ligne = _DicLigneMagCrit[no_magasin][m];
                        }
                        Ligne l = new Ligne(ligne, this);
                        // A non-null _DatePre is applied to every returned wrapper, existing lines
                        // included.
                        if(_DatePre != null)
                        {
                            l.DatePrev = _DatePre;
                        }
                        ls.Add(l);
                    }


                }
            }

            return ls;
        }

        /// <summary>
        /// Indexes the given lines of one store under MagicCritMod for each critmod of
        /// _MetierModele, taking the first line whose no_critmod equals the critmod number.
        /// Dictionary.Add throws if that store already has an entry for the critmod, so it must
        /// only run on a store whose index has no such entries.
        /// </summary>
        void _CalCulDicLigneMagCrit(long no_magasin, TClassTables lignes)
        {
            if (!_DicLigneMagCrit.ContainsKey(no_magasin)) { _DicLigneMagCrit.Add(no_magasin, new Dictionary<MagicNumber, TClassTable>()); }
            foreach (MetierModele.CritMod cm in _MetierModele.GetCritModsFull())
            {
                foreach (TClassTable ligne in lignes)
                {
                    // Equals is called on the boxed column value, so a line with a null no_critmod
                    // would throw here.
                    if (ligne["no_critmod"].Equals(cm.No_CritMod))
                    {
                        MagicNumber m = cm.MagicCritMod;
                        ligne["metiermodele.critmod"] = cm;
                        _DicLigneMagCrit[no_magasin].Add(m, ligne);
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
