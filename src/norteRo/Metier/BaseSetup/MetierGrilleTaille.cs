/*
 * Loads, edits, validates and saves one size grid (a grille_taille row) with its child size rows
 * (libtaille), and imports grids from a plain list. The root TClassTable built in NewClass owns a
 * "libtaille" child list. That list is read and written through MagicNumber-keyed getters and
 * setters, or wrapped in LibTaille objects. GetLibTailles normalises the list to one row per
 * position 1..NombreMaxTaille, and OrdreNaturel and CompleteGrille build on that to fill and
 * re-rank sizes. Before a save, ListCheckData drops unlabeled rows and reports error codes, while
 * a pre-save handler and TLibTaille.ConstructionWrite queue an extra ordre update for every
 * existing row once any row's ordre changes. The nested GrilleTaille type reads grids changed
 * since a date into plain objects and writes such lists back as protected grids matched by
 * TagMeta.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;
using System.Linq;
using ralrifen_Systeme;
using RepCommon;
using static RepCommon.StringSQL;
using RepGestionBase;
using RepGestionBase.Manager;
using RepGestionBase.Replication;
using RepGestionSQL;
using TemplateObjet.ParamsControl;
using RepMetier;
using logger;
using LoadResources;
using ReplicationTCP;

namespace norteRo.Metier.BaseSetup
{
    /// <summary>
    /// Metier des grilles de taille des produit
    /// </summary>
    public class MetierGrilleTaille : CMetier
    {
        /// <summary>
        /// User parameters; LocalComportement.NombreMaxTaille here bounds the valid ordre values
        /// and the number of rows GetLibTailles pads to.
        /// </summary>
        TemplateObjet.ParamsControl.IParamsValues _ParamsValues;
        /// <summary>
        /// Grille de tailles
        /// </summary>
        TClassTable _GrilleTaille;
        /// <summary>
        /// Letter sizes from smallest to largest, each prefixed by "-", so IndexOf("-" + size)
        /// gives a rank; for example "-m" is found before "-l", so m sorts before l in
        /// OrdreNaturel.
        /// </summary>
        private const string chaine = "-6xs-5xs-4xs-3xs-2xs-xs-s-m-l-xl-2xl-3xl-4xl-5xl-6xl-7xl";
        /// <summary>
        /// Set only by GrilleTaille.Importation; while true, ListCheckData does not report error 7
        /// for a protected grid, so imported grids can be saved even though the import marks them
        /// protected.
        /// </summary>
        protected bool _Importation;

		

        /// <summary>
        /// Construteur
        /// </summary>
        public MetierGrilleTaille(TemplateObjet.ParamsControl.IParamsValues ParamsValues)
        {
            TransactionClient = false;
            RepPriorities = RepCommon.Constantes.RepPriorities.LowWithLock;
            _ParamsValues = ParamsValues;
            // Pre-save handler: if the ordre of at least one size row was changed, every size row
            // is flagged as changed too, so TLibTaille.ConstructionWrite queues its preliminary
            // ordre update for all existing rows, not only the moved ones.
            EvAvantSauvegarde += (sender, e) =>
            {
                bool modif = false;
                // First pass only detects a change; flags are not touched until all rows have been
                // checked.
                foreach (TClassTable LibTaille in (TClassTable)_GrilleTaille.GetTables("libtaille"))
                {
                    modif |= LibTaille.GetIsModifDonnee("ordre");
                }
                if (modif)
                {
                    foreach (TClassTable LibTaille in (TClassTable)_GrilleTaille.GetTables("libtaille"))
                    {
                        LibTaille.SetModifDonnee("ordre");
                    }
                }
            };
        }


        #region misc methode
        /// <summary>
        /// Builds the root table from Ref_GrilleTaille; its construction event attaches the
        /// TLibTailles child list that every "libtaille" lookup in this class relies on.
        /// </summary>
        protected override TClassTable[] NewClass(TClassTable Parent, RepMetier.CMetier.ContexteCMetier ContexteCMetier)
        {
            _GrilleTaille = new TClassTable(Parent, new Ref_GrilleTaille(), ContexteCMetier);
            return new TClassTable[] { _GrilleTaille };
        }
        #endregion

        #region Methode GetSet
        /// <summary>
        /// Obtient grille taille no grille taille.
        /// </summary>
        /// <returns>The grille taille no grille taille.</returns>
        public long GetGrilleTailleNoGrilleTaille()
        {
            // Unlike the libtaille getters below, there is no null fallback: unboxing a null field
            // to long throws.
            return (long)_GrilleTaille["no_grille_taille"];
        }

        public string GetGrilleTailleGroupeClassification()
        {
            return (string)_GrilleTaille["groupeclassification"];
        }
        /// <summary>
        /// Obtient le libellé de la grille.
        /// </summary>
        /// <returns>Libellé</returns>
        public string GetGrilleTailleLibelle()
        {
            object o = _GrilleTaille["libelle"];
            if (o == null)
                return "";
            return (string)o;
        }
        /// <summary>
        /// Obtient libellé de la taille
        /// </summary>
        /// <param name="MagicLibtaille">Magic number</param>
        /// <returns>libellé</returns>
        public string GetLibTailleLibelle(MagicNumber MagicLibtaille)
        {
            // The size row is looked up by its MagicNumber in the child list; a null libellé is
            // returned as an empty string.
            object o = ((TClassTable)_GrilleTaille.GetTables("libtaille"))[MagicLibtaille]["libelle"];
            if (o == null)
                return "";
            return (string)o;
        }

        public int GetLibTailleOrdre(MagicNumber MagicLibtaille)
        {
            object o = ((TClassTable)_GrilleTaille.GetTables("libtaille"))[MagicLibtaille]["ordre"];
            if (o == null)
                return 0;
            return (int)o;
        }

        public long GetLibTailleNoLibTaille(MagicNumber MagicLibtaille)
        {
            object o = ((TClassTable)_GrilleTaille.GetTables("libtaille"))[MagicLibtaille]["no_libtaille"];
            if (o == null)
                return 0;
            return (long)o;
        }

        /// <summary>
        /// Obtient Le Tag meta de la grille.
        /// </summary>
        /// <returns> Le TagMeta.</returns>
        public string GetGrilleTailleTagMeta()
        {
            return (string)_GrilleTaille["tagmeta"];
        }


        public String GetGrilleTailleTag(String Tag)
        {
            return (string)_GrilleTaille["tag"];
        }

		/// <summary>
		/// Retourne la protection de la grille
		/// </summary>
		/// <returns>Protection</returns>
		public bool GettGrilleTailleProtected()
		{
			// A null value is read as not protected.
			return _GrilleTaille["protected"] != null && (bool)_GrilleTaille["protected"];
		}

		/// <summary>
		/// Affecte la protection
		/// </summary>
		public void SetGrilleTailleProtected(bool proteger)
		{
			_GrilleTaille["protected"] = proteger;
		}
        /// <summary>
        /// Affecte le Tag Meta
        /// </summary>
        /// <param name="Tag"> Nouveau tag</param>
        public void SetGrilleTailleTag(string Tag)
        {
            _GrilleTaille["tag"] = Tag.ToLower().Trim();
        }
        /// <summary>
        /// Affecte le tag Meta
        /// </summary>
        /// <param name="tagmeta"> Nouveau tag</param>
        public void SetGrilleTailleTagMeta(string tagmeta)
        {
            _GrilleTaille["tagmeta"] = tagmeta.ToLower().Trim();
        }
        /// <summary>
        /// Affecte le GroupeClassification.
        /// </summary>
        /// <param name="GroupeClassification">Nouveau GroupeClassification</param>
        public void SetGrilleTailleGroupeClassification(string GroupeClassification)
        {
            // A null group is stored as null; any other value is trimmed and lowered like the
            // other text fields.
            if(GroupeClassification != null)
                _GrilleTaille["groupeclassification"] = GroupeClassification.ToLower().Trim();
            else
                _GrilleTaille["groupeclassification"] = null;
        }
        /// <summary>
        /// Affecte le libellé de la grille.
        /// </summary>
        /// <param name="Libelle">Libellé de la grille</param>
        public void SetGrilleTailleLibelle(string Libelle)
        {
            _GrilleTaille["libelle"] = Libelle.Trim().ToLower();
        }
        /// <summary>
        /// Affecte le libellé de la taille.
        /// </summary>
        /// <param name="MagicLibtaille">IDendifiant de la colonne</param>
        /// <param name="Libelle">Libellé de la taille</param>
        public void SetLibTailleLibelle(MagicNumber MagicLibtaille, string Libelle)
        {
            ((TClassTable)_GrilleTaille.GetTables("libtaille"))[MagicLibtaille]["libelle"] = Libelle.Trim().ToLower();
        }
        /// <summary>
        /// Affecte l'Ordre de la taille
        /// </summary>
        /// <param name="MagicLibtaille">Identifiant de la colonne</param>
        /// <param name="Ordre">Ordre de la taille</param>
        public void SetLibTailleOrdre(MagicNumber MagicLibtaille, int Ordre)
        {
            // Valid range is 1..NombreMaxTaille inclusive; with a maximum of 20, values 0 and 21
            // both raise UEG_Exception 16777378 and leave the row unchanged.
            if (Ordre > 0 && Ordre <= _ParamsValues.LocalComportement.NombreMaxTaille)
                ((TClassTable)_GrilleTaille.GetTables("libtaille"))[MagicLibtaille]["ordre"] = Ordre;
            else
                throw new UEG_Exception(16777378, LoadResources.LoadPack.StringFormat("L'ordre doit être comprise entre 1 et {0}", _ParamsValues.LocalComportement.NombreMaxTaille));
        }

        #endregion

        #region methode d'enregistrement et de lecture

        /// <summary>
        /// Obtient la liste des tailles de la grille.
        /// </summary>
        /// <returns>Liste des tailles</returns>
        public List<LibTaille> GetLibTailles()
        {
            // Returns exactly NombreMaxTaille entries, one per ordre from 1 upward, creating empty
            // rows for missing positions; rows with an ordre outside that range stay in the table
            // but are not in the list.
            List<LibTaille> list = new List<LibTaille>();
            Dictionary<int, TClassTable> dico = new Dictionary<int, TClassTable>();
            foreach (TClassTable LibTaille in (TClassTable)_GrilleTaille.GetTables("libtaille"))
            {
                // A null ordre counts as 0. The first row met for each ordre is kept, and any
                // later row with the same ordre is deleted.
                if (!dico.ContainsKey((int)(LibTaille["ordre"] ?? 0)))
                {
                    dico.Add((int)(LibTaille["ordre"] ?? 0), LibTaille);
                }
                else
                {
                    LibTaille.Delete();
                }
            }
            TClassTables ttables = _GrilleTaille.GetTables("libtaille");
            // Example with a maximum of 5 and rows at ordre 1, 3 and 3: the second row at 3 was
            // deleted above, and new empty rows are added for 2, 4 and 5.
            for (int i = 1; i <= _ParamsValues.LocalComportement.NombreMaxTaille; i++)
            {
                if (!dico.ContainsKey(i))
                {
                    TClassTable LibTaille = ttables.AddNewClassTable();
                    LibTaille["ordre"] = i;
                    LibTaille["libelle"] = "";
                    list.Add(new LibTaille(LibTaille));
                }
                else
                {
                    list.Add(new LibTaille(dico[i]));
                }
            }
            return list;

        }

        /// <summary>
        /// Ajoute une taille
        /// </summary>
        /// <returns>identifiant de la ligne modifitée</returns>
        public MagicNumber AddLibTaille()
        {
            // The new row has neither libellé nor ordre; the returned MagicNumber is the key for
            // the SetLibTaille* methods.
            return _GrilleTaille.GetTables("libtaille").AddNewClassTable().MagicNumber;
        }

        /// <summary>
        /// Ajoute une taille
        /// </summary>
        /// <param name="Libelle">Libellé de la taille</param>
        /// <param name="Ordre">Ordre de la taille dans la grille</param>
        /// <returns>identifiant de la ligne modifitée</returns>
        public MagicNumber AddLibTaille(string Libelle, int Ordre)
        {
            // The row is created first so that its MagicNumber exists; the libellé and ordre are
            // then set through the usual setters, including the ordre range check.
            TClassTable LibTaille = _GrilleTaille.GetTables("libtaille").AddNewClassTable();
            SetLibTailleLibelle(LibTaille.MagicNumber, Libelle);
            SetLibTailleOrdre(LibTaille.MagicNumber, Ordre);
            return LibTaille.MagicNumber;
        }
        /// <summary>
        /// Ajoute une taille
        /// </summary>
        /// <param name="Libelle">Libellé de la taille</param>
        /// <param name="Ordre">Ordre de la taille dans la grille</param>
        /// <returns>la taille</returns>
        public LibTaille AddTaille(string Libelle, int Ordre)
        {
            TClassTable LibTaille = _GrilleTaille.GetTables("libtaille").AddNewClassTable();
            SetLibTailleLibelle(LibTaille.MagicNumber, Libelle);
            SetLibTailleOrdre(LibTaille.MagicNumber, Ordre);
            return new LibTaille(LibTaille);
        }

        /// <summary>
        /// Supprime une taille
        /// </summary>
        /// <param name="MagicLibTaille">Indenfitifant de la colonne</param>
		public void DeleteLibTaille(MagicNumber MagicLibTaille)
		{
            // The libellé is blanked before deletion: ListCheckData restores every row that still
            // has a libellé, so a labeled deleted row would come back at validation.
            SetLibTailleLibelle(MagicLibTaille, "");
            ((TClassTable)_GrilleTaille.GetTables("libtaille")).Delete(MagicLibTaille);
		}

        /// <summary>
        /// Detecte l'ordre naturel des tailles
        /// </summary>
        public void OrdreNaturel()
        {
            // Works on the padded list, so empty slots take part in the sort and receive the last
            // positions.
            List<LibTaille> taille = GetLibTailles();

            // Comparator in tiers: blank labels last; then letter sizes (xs..xl) by rank; then
            // child sizes in months or years; then numeric sizes; other text is compared as
            // strings. Between tiers, free text comes first, then letter sizes, then child sizes,
            // then numbers.
            taille.Sort((x, y) =>
            {
                string libx = StantandartisationDeLibelle(x.Libelle);
                string liby = StantandartisationDeLibelle(y.Libelle);

                // A label that standardises to "" ("?", "*", ".", blanks) sorts after all others;
                // between two such labels the longer original goes first, so "?" comes before "".
                if (libx == "" && liby == "")
                {
                    return -x.Libelle.Length.CompareTo(y.Libelle.Length);
                }
                else if (libx == "")
                {
                    return 1;
                }
                else if (liby == "")
                {
                    return -1;
                }

                // Letter sizes are labels ending in "xs" or "xl", or exactly "s", "m" or "l",
                // after standardisation.
                bool x_xxl = IsXMLXL(libx);
                bool y_xxl = IsXMLXL(liby);
                if (x_xxl && y_xxl)
                {
                    // Example: "xxl" has become "2xl", whose "-2xl" is found after "-xl", so xl
                    // comes before 2xl.
                    int ix = chaine.IndexOf("-" + libx);
                    int iy = chaine.IndexOf("-" + liby);
                    // A letter size missing from chaine is ranked 99 (last) unless it ends in
                    // "xs"; then it keeps -1 and goes first, as "7xs" (standardised from
                    // "xxxxxxxs") does ahead of "6xs".
                    if (ix < 0 && !libx.EndsWith("xs"))
                        ix = 99;
                    if (iy < 0 && !liby.EndsWith("xs"))
                        iy = 99;

                    return ix.CompareTo(iy);

                }
                else if (x_xxl && !y_xxl)
                {
                    // A letter size goes before a label starting with a digit and after any other
                    // text.
                    if (IsNombre(liby))
                        return -1;
                    else
                        return 1;
                }
                else if (!x_xxl && y_xxl)
                {
                    if (IsNombre(libx))
                        return 1;
                    else
                        return -1;
                }

                // Child sizes are 1 or 2 digits followed by a/m/ans/mois, for example "18 m" or "2
                // ans".
                bool x_enfant = IsEnfant(libx);
                bool y_enfant = IsEnfant(liby);

                if (x_enfant && y_enfant)
                {
                    decimal nominx = Extration(libx);
                    decimal nominXy = Extration(liby);
                    bool x_enfant_m = IsEnfantMois(libx);
                    bool y_enfant_m = IsEnfantMois(liby);
                    // Months come before years whatever the number, so "18m" sorts before "2a";
                    // within one unit the leading number decides.
                    if (x_enfant_m && y_enfant_m)
                        return nominx.CompareTo(nominXy);
                    else if (x_enfant_m)
                        return -1;
                    else if (y_enfant_m)
                        return 1;
                    return nominx.CompareTo(nominXy);
                }
                else if (x_enfant && !y_enfant)
                {
                    // A child size goes before a plain numeric label and after any other text.
                    if (IsNombre(liby))
                        return -1;
                    else
                        return 1;
                }
                else if (!x_enfant && y_enfant)
                {
                    if (IsNombre(libx))
                        return 1;
                    else
                        return -1;
                }


                // From here on, a label is numeric if its first character is a digit.
                bool x_IsNombre = IsNombre(libx);
                bool y_IsNombre = IsNombre(liby);

                if (x_IsNombre && y_IsNombre)
                {
                    decimal nominx = Extration(libx);
                    decimal nominXy = Extration(liby);
                    // Leading numbers are compared first ("38" before "40"); when they are equal,
                    // as with "40" and "40l", the whole labels are compared as strings.
                    int n = nominx.CompareTo(nominXy);
                    if (n == 0)
                        return libx.CompareTo(liby);
                    else
                        return n;
                }
                else if (x_IsNombre)
                {
                    return 1;
                }
                else if (y_IsNombre)
                {
                    return -1;
                }


                // Remaining labels, neither empty, letter, child nor numeric, are ordered by
                // string CompareTo.
                return libx.CompareTo(liby);
            });

            // Positions are rewritten 1..n through LibTaille.Ordre in sorted order, which also
            // triggers the pre-save ordre handling.
            int ordre = 1;

            foreach (LibTaille t in taille)
            {
                t.Ordre = ordre++;
            }

        }

        private decimal Extration(string libtaille)
        {
            // Reads the leading digits: "12 ans" gives 12 and "40" gives 40; a label not starting
            // with a digit gives 0.
            Regex reg = new Regex(@"^(?<num>[0-9]+)([^0-9].*|)$");
            foreach (Match m in reg.Matches(libtaille))
            {
                return Convert.ToDecimal(m.Groups["num"].Value);
            }
            return 0;
        }

        private bool IsXMLXL(string libTaille)
        {
            // Tested on standardised labels, so "xxl" has already become "2xl" before this check.
            return libTaille.EndsWith("xs") || libTaille.EndsWith("xl") || libTaille == "m" || libTaille == "s" || libTaille == "l";
        }

        private bool IsEnfant(string libTaille)
        {
            // Matches 1 or 2 digits, optional spaces, then "a", "m", "ans" or "mois" in any case;
            // "100 ans" fails because of the digit limit.
            Regex reg = new Regex(@"^(?<num>[0-9]{1,2}) *([aAmM]|[aA][nN][sS]|[mM][oO][iI][sS])$");
            return reg.IsMatch(libTaille);
        }

        private bool IsEnfantMois(string libTaille)
        {
            // Same shape as IsEnfant, restricted to the month units "m" and "mois".
            Regex reg = new Regex(@"^(?<num>[0-9]{1,2}) *([mM]|[mM][oO][iI][sS])$");
            return reg.IsMatch(libTaille);
        }

        private bool IsNombre(string libTaille)
        {
            if (libTaille.Length == 0)
                return false;
            // Only the first character is examined, so "40l" and "3 ans" both count as numeric.
            return '0' <= libTaille[0] && libTaille[0] <= '9';
        }

        /// <summary>
        /// Standardise le libellé d'une taille
        /// </summary>
        private string StantandartisationDeLibelle(string libTaille)
        {

            // Lower-cases the label and maps repeated-x spellings to their numbered form so they
            // can be found in chaine.
            libTaille = libTaille.ToLower();

            switch (libTaille)
            {
                // Placeholder labels become empty and are therefore sorted with blank sizes at the
                // end.
                case "?":
                case "*":
                case ".":
                    return "";
                case "xxl":
                    return "2xl";
                case "xxxl":
                    return "3xl";
                case "xxxxl":
                    return "4xl";
                case "xxxxxl":
                    return "5xl";
                case "xxxxxxl":
                    return "6xl";
                case "xxs":
                    return "2xs";
                case "xxxs":
                    return "3xs";
                case "xxxxs":
                    return "4xs";
                case "xxxxxs":
                    return "5xs";
                case "xxxxxxs":
                    return "6xs";
                case "xxxxxxxs":
                    return "7xs";
                default:
                    // Whitespace-only labels also become "", while any other label is returned
                    // lowered but not trimmed.
                    if (libTaille.Trim().Length == 0)
                        return "";
                    return libTaille;
            }
        }

        #endregion

        #region Migration vers metier

        /// <summary>
        /// Charge un MetierGrilleTaille à partir d'un identifiant
        /// </summary>
        /// <param name="Contexte">ContexteMetier</param>
        /// <param name="No_Grille_Taille">No_Grille_Taille</param>
        /// <returns>MetierGrilleTaille résultant</returns>
        public static MetierGrilleTaille LoadFromGrilleTaille(ContexteMetier Contexte, string No_Grille_Taille)
        {
            // Always returns an instance, unlike the tag loaders below; when no row matches, it
            // stays in creation state.
            MetierGrilleTaille bs = new MetierGrilleTaille(Contexte.UserParams);
            long noGrilleTaille;
            // A non-numeric identifier makes TryParse leave 0, which is then used in the filter.
            long.TryParse(No_Grille_Taille, out noGrilleTaille);
            bs.Load(Contexte, new ChampWhere("grille_taille", "grille_taille.no_grille_taille = " + noGrilleTaille));
            return bs;
        }

        /// <summary>
        /// Charge un MetierGrilleTaille à partir d'un TagMeta
        /// </summary>
        /// <param name="Contexte">ContexteMetier</param>
        /// <param name="tagmeta">TagMeta</param>
        /// <returns>MetierGrilleTaille résultant</returns>
        public static MetierGrilleTaille LoadFromTagMeta(ContexteMetier Contexte, string tagmeta)
        {
            MetierGrilleTaille bs = new MetierGrilleTaille(Contexte.UserParams);
            // The tag is trimmed and its single quotes are doubled before it is placed inside the
            // SQL literal.
            bs.Load(Contexte, new ChampWhere("grille_taille", "grille_taille.tagmeta = '" + tagmeta.Trim().Replace("'", "''") + "'"));
            // IsCreation after loading means no grid matched, and null is returned instead of an
            // empty new grid.
            if (bs.IsCreation())
                return null;
            return bs;
        }

        /// <summary>
        /// Charge un MetierGrilleTaille à partir d'un Tag
        /// </summary>
        /// <param name="Contexte">ContexteMetier</param>
        /// <param name="Tag">Tag</param>
        /// <returns>MetierGrilleTaille résultant</returns>
        public static MetierGrilleTaille LoadFromTag(ContexteMetier Contexte, string Tag)
        {
            MetierGrilleTaille bs = new MetierGrilleTaille(Contexte.UserParams);
            bs.Load(Contexte, new ChampWhere("grille_taille", "grille_taille.tag = '" + Tag.Trim().Replace("'", "''") + "'"));
            if (bs.IsCreation())
                return null;
            return bs;
        }
        #endregion

        [ErreurAttribut(@"1 : Nom de la grille non défini
                         2 : Groupe de grille de tailles non défini //obsolète
                         3 : Grille de tailles non compatible //obsolète
                         4 : Grille de teste de compatibilité non défini  //obsolète
                         5 : Erreur sur le nombre de taille dans la grille  //obsolète
                         6 : Aucune taille de saisie
                         7 : La grille de taille est protégée")]
        public override List<int> ListCheckData(RepGestionBase.ContexteMetier ContexteMetier)
        {
            List<int> erreurs = new List<int>();

            // A row remains deleted only when its libellé is empty or null; every labeled row is
            // restored, including one deleted elsewhere.
            foreach (TClassTable taille in (TClassTable)_GrilleTaille.GetTables("libtaille"))
            {
                if ((string)taille["libelle"] == "" || (string)taille["libelle"] == null)
                    taille.Delete();
                else
                    taille.Restore();
            }

            // Error 1: the grid has no name.
            if (GetGrilleTailleLibelle() == "" || GetGrilleTailleLibelle() == null)
            {
                erreurs.Add(1);
            }

            int nombre = 0;
            // Counts the rows that are still to be displayed after the pass above; error 6 is
            // reported when none is left.
            foreach (TClassTable taille in ((TClassTable)_GrilleTaille.GetTables("libtaille")).A_Afficher)
            {
                TLibTaille t = (TLibTaille)taille;
                nombre++;
            }
            if (nombre == 0)
                erreurs.Add(6);

			// Error 7: the grid is protected, unless it is being saved by an import.
			if (GettGrilleTailleProtected() && !_Importation)
			{
				erreurs.Add(7);
			}
			return erreurs;
        }

        /// <summary>
        /// Permet de completer une grille de tailles pour que la grille contienne au moins les tailles fournie
        /// </summary>
        /// <param name="ContexteMetier">Contexte de connection</param>
        /// <param name="LibelleTaille">Liste des libelle de tailles à mettre dans la grille</param>
        public void CompleteGrille(ContexteMetier ContexteMetier, List<string> LibelleTaille, ULog uLog = null)
        {
            // Falls back to the context log when no log is given.
            if (uLog == null)
                uLog = ContexteMetier.Logs;
            if (_GrilleTaille.IsCreation)
                uLog.Info(LoadPack.StringFormat("Création de la grille de taille : {0}", GetGrilleTailleLibelle()));
            else
                uLog.Info(LoadPack.StringFormat("Modification de la grille de taille : {0}", GetGrilleTailleLibelle()));

            // Starts from the padded list, so empty slots up to NombreMaxTaille are available for
            // new labels.
            List<LibTaille> LibTailles = GetLibTailles();
            Dictionary<string, LibTaille> dicotailles = new Dictionary<string, LibTaille>();
            List<LibTaille> supplementaire = new List<LibTaille>();
            List<LibTaille> vaagabond = new List<LibTaille>();
            foreach (LibTaille taille in LibTailles)
            {
                taille.Libelle = taille.Libelle.Trim().ToLower();
                // Blank or neutralised rows are free slots; "." and "?" rows are placeholders that
                // can be overwritten; for other labels the first row wins if labels repeat.
                if (taille.Libelle == "" || taille.Quarantaine == TypeQuarantaine.Neutralisation)
                    supplementaire.Add(taille);
                else if (taille.Libelle == "." || taille.Libelle == "?")
                    vaagabond.Add(taille);
                else if (!dicotailles.ContainsKey(taille.Libelle))
                    dicotailles.Add(taille.Libelle, taille);
            }

            foreach (string taille in LibelleTaille)
            {
                string tailletrim = taille.Trim().ToLower();
                // A requested label already in the grid is skipped, so duplicates in LibelleTaille
                // add only one row.
                if (!dicotailles.ContainsKey(tailletrim))
                {
                    // Free slots are used before placeholders; a reused free slot also has its
                    // quarantine reset to Aucune.
                    if (supplementaire.Count > 0)
                    {
                        supplementaire[0].Libelle = tailletrim;
                        supplementaire[0].Quarantaine = TypeQuarantaine.Aucune;
                        dicotailles.Add(tailletrim, supplementaire[0]);
                        supplementaire.RemoveAt(0);
                        uLog.Info(LoadPack.StringFormat("Ajout de la taille : {0}", tailletrim));
                    }
                    else if (vaagabond.Count > 0)
                    {
                        vaagabond[0].Libelle = tailletrim;
                        dicotailles.Add(tailletrim, vaagabond[0]);
                        vaagabond.RemoveAt(0);
                        uLog.Info(LoadPack.StringFormat("Remplacement de la taille \".\" ou \"?\" par: {0}", tailletrim));
                    }
                    else
                    {
                        // No free slot and no placeholder left: UEG_Exception is raised, and
                        // earlier assignments of this call remain on the rows.
                        throw new UEG_Exception(16777378, "Débordement de taille");
                    }
                }
            }
            if (_GrilleTaille.IsCreation)
                uLog.Info(LoadPack.StringFormat("Fin de création de la grille de taille : {0}", GetGrilleTailleLibelle()));
            else
                uLog.Info(LoadPack.StringFormat("Fin de modification de la grille de taille : {0}", GetGrilleTailleLibelle()));

            // New labels were put in whatever slots were free, so the whole grid is re-ranked
            // afterwards; for example, with a maximum of 5, "s" and "m" present and "m", "l", "xl"
            // requested, l and xl fill two empty slots and the sort gives s, m, l, xl, then the
            // blank slot.
            OrdreNaturel();
        }

        /// <summary>
        /// Class pour l'importation
        /// </summary>
        [Description("Grille de tailles des produits")]
        public class GrilleTaille
        {
            /// <summary>
            /// Libellé de la grille de tailles
            /// </summary>
            [Description("Nom de la grille")]
            public String Libelle;
            /// <summary>
            /// Group de classification
            /// </summary>
            [Description("Groupe de classifcation")]
            public String GroupeClassification;
            /// <summary>
            /// Identifiant de la la grille de tailles
            /// </summary>
            [Description("Clé primaire de la grille")]
            public long? NoGrilleTaille;
            /// <summary>
            /// Information de sécurité de qualité
            /// </summary>
            [Description("Etat de quarantaine")]
            public bool? Quarantaine;

            [Description("Date en UTC de la dernière modification")]
            public DateTime? LastModif;

            /// <summary>
            /// Class des tailles
            /// </summary>
            public class Taille
            {
                /// <summary>
                /// LIbellé de la taille
                /// </summary>
                [Description("Libellé de la taille")]
                public string Libelle;
                /// <summary>
                /// Ordre de la taille dans la grille
                /// </summary>
                [Description("Ordre dans la grille")]
                public int Ordre;
                /// <summary>
                /// Identifiant de la taile
                /// </summary>
                [Description("Clé primaire de la taille")]
                public long? NoLibTaille;
                /// <summary>
                /// Information de sécurité de qualité
                /// </summary>
                [Description("Etat de quarantaine")]
                public bool? Quarantaine;

                [Description("Date en UTC de la dernière modification")]
                public DateTime? LastModif;
            }

            [Description("Liste des taille")]
            public List<Taille> Tailles = new List<Taille>();

            /// <summary>
            /// Chargeur de grille et tailles
            /// </summary>
            /// <param name="ContexteMetier">Contexte</param>
            /// <returns>Liste de grille de taille</returns>
            public static List<GrilleTaille> Load(ContexteMetier ContexteMetier, DateTime? DateModif = null)
            {
				// Without a date, 1900-01-01 is used so that every grid is read.
				if (!DateModif.HasValue)
					DateModif = new DateTime(1900, 1, 1);
                List<GrilleTaille> grilles = new List<GrilleTaille>();
				GrilleTaille grille = new GrilleTaille();
				// Returns every size row of each grid whose own row or any size row was modified
				// at or after the date (truncated to seconds), sorted by grid then ordre so that a
				// grid's rows come one after another.
				ContexteMetier.SQLReader($@"SELECT gt.libelle, gt.groupeclassification,  gt.no_grille_taille, gt.quarantaine != 0, gt.t_lastmodif, lt.libelle, lt.no_libtaille, lt.ordre, lt.quarantaine != 0, lt.t_lastmodif
FROM libtaille as lt 
LEFT JOIN grille_taille as gt USING(no_grille_taille) 
WHERE no_grille_taille IN(SELECT no_grille_taille  
FROM libtaille as lt1 
LEFT JOIN grille_taille as gt1 USING(no_grille_taille) WHERE date_trunc('seconds', gt1.t_lastmodif) >= '{FormatSQLDateTime(DateModif.Value)}' or date_trunc('seconds', lt1.t_lastmodif) >= '{FormatSQLDateTime(DateModif.Value)}')
ORDER BY gt.no_grille_taille, lt.ordre", (data) =>
					{
						int col = 0;
						// Column 2 holds the grid number; a new grid object is started whenever it
						// differs from the current one. The first row always starts one, because
						// the initial object has a null number.
						if (grille.NoGrilleTaille != data.DataReader.GetInt64(2))
						{
							grille = new GrilleTaille();
							grille.Libelle = data.DataReader.GetString(col++);
							grille.GroupeClassification = data.DataReader.GetString(col++);
							grille.NoGrilleTaille = data.DataReader.GetInt64(col++);
							grille.Quarantaine = data.DataReader.GetBoolean(col++);
							grille.LastModif = data.DataReader.GetDateTime(col++);
							grilles.Add(grille);
						}
						else
							col += 5;

						// Each result row adds one size to the current grid, read from columns 5
						// to 9; the grid columns are skipped when they repeat.
						GrilleTaille.Taille taille = new GrilleTaille.Taille();

						taille.Libelle = data.DataReader.GetString(col++);
						taille.NoLibTaille = data.DataReader.GetInt64(col++);
						taille.Ordre = data.DataReader.GetInt32(col++);
						taille.Quarantaine = data.DataReader.GetBoolean(col++);
						taille.LastModif = data.DataReader.GetDateTime(col++);
						grille.Tailles.Add(taille);
					});
                return grilles;
            }
            /// <summary>
            /// Importation d'une grille
            /// </summary>
            /// <param name="ContexteMetier">Contexte</param>
            /// <param name="grilles">Fichier des grilles</param>
            public static bool Importation(ContexteMetier ContexteMetier, List<GrilleTaille> grilles, MetaCentral.EtatServeur EtatServeur)
            {
                // Returns true when at least one grid failed to save; other grids are still
                // processed.
                bool erreur = false;
                ContexteMetier.Logs.Info("Importation des grilles : " + grilles.Count);
                foreach (GrilleTaille grille in grilles)
                {
                    // The source grid number and the server licence id give the TagMeta used to
                    // find the local copy; when none exists, a new grid carrying that TagMeta is
                    // created.
                    MetierGrilleTaille mgrille = MetierGrilleTaille.LoadFromTagMeta(ContexteMetier, MetaCentral.GetTag(grille.NoGrilleTaille, EtatServeur.ServeurLicenceID));
                    if (mgrille == null)
                    {
                        mgrille = new MetierGrilleTaille(ContexteMetier.UserParams);
                        mgrille.SetGrilleTailleTagMeta(MetaCentral.GetTag(grille.NoGrilleTaille, EtatServeur.ServeurLicenceID));
                    }
                    mgrille.SetGrilleTailleLibelle(EtatServeur.MetaComportement.Prefix + grille.Libelle);
                    mgrille.SetGrilleTailleGroupeClassification(grille.GroupeClassification);
                    // Imported grids are marked protected, and _Importation lets ListCheckData
                    // accept them despite that.
                    mgrille.SetGrilleTailleProtected(true);
                    mgrille._Importation = true;
                    Dictionary<string, LibTaille> taillese = new Dictionary<string, LibTaille>();
                    // Only saved rows (with a NoLibTaille) are indexed by TagMeta; rows with no
                    // usable tag, or whose tag repeats, are only logged and can't be matched
                    // below.
                    foreach (LibTaille t in mgrille.GetLibTailles())
                    {
                        if (t.NoLibTaille != null)
                        {
                            if (!MetaCentral.TagExiste(t.TagMeta))
                                ContexteMetier.Logs.Warning("TagMeta vide pour la taille  : " + t.NoLibTaille);
                            else if (taillese.ContainsKey(t.TagMeta))
                            {
                                ContexteMetier.Logs.Warning("Doublon de TagMeta pour la taille : " + t.NoLibTaille);
                            }
                            else
                            {
                                taillese.Add(t.TagMeta, t);
                            }
                        }
                    }
					// A source size whose tag matches an indexed row updates that row's libellé
					// and ordre; any other is added through AddTaille, whose ordre range check
					// runs outside the try below, so its exception ends the whole import.
					foreach (GrilleTaille.Taille taille in grille.Tailles)
					{
						String tag = MetaCentral.GetTag(taille.NoLibTaille, EtatServeur.ServeurLicenceID);
						if (taillese.ContainsKey(tag))
						{

                            taillese[tag].Libelle = taille.Libelle;
                            taillese[tag].Ordre = taille.Ordre;
						}
						else
						{
                            taillese.Add(tag, mgrille.AddTaille(taille.Libelle, taille.Ordre));
                        }

						// Set on both paths, so a newly added size is tied to its source on the
						// next import.
						taillese[tag].TagMeta = tag;
					}
                    // Save errors are logged and flagged per grid instead of stopping the loop.
                    try
                    {
                        ContexteMetier.Logs.Info("Importation de grille : " + grille.NoGrilleTaille);
                        mgrille.Sauvegarde(ContexteMetier);
                    }
                    catch (Exception e)
                    {
                        ContexteMetier.Logs.Error(e);
                        erreur = true;
                    }
                }
                return erreur;
            }
        }

		/// <summary>
		/// Class de données
		/// </summary>
		public class LibTaille : MetierData
        {
            /// <summary>
            /// Wraps one libtaille row; every property reads or writes that row directly, so
            /// changes show in the owning MetierGrilleTaille.
            /// </summary>
            TClassTable _LibTaille;
			/// <summary>
			/// Indice de la ligne
			/// </summary>
			public MagicNumber MagicRef
            {
                get { return _LibTaille.MagicNumber; }
            }

            internal LibTaille(TClassTable LibTaille) : base(LibTaille)
            {
                _LibTaille = LibTaille;
            }

            /// <summary>
            /// Null for a row that has not been saved yet.
            /// </summary>
            internal long? NoLibTaille
            {
                get { return (long?)_LibTaille["no_libtaille"]; }
            }

            public String Tag
            {
                get { return (string)_LibTaille["tag"]; }
                // Text setters trim and lower-case, matching the form used by the grid-level
                // setters and lookups.
                set { _LibTaille["tag"] = value.Trim().ToLower(); }
            }

            public String TagMeta
            {
                get { return (string)_LibTaille["tagmeta"]; }
                set { _LibTaille["tagmeta"] = value.Trim().ToLower(); }
            }

            public String Libelle
            {
                get { return (string)_LibTaille["libelle"]; }
                set { _LibTaille["libelle"] = value.Trim().ToLower(); }
            }

            public int Ordre
            {
                // Unboxes directly, so a row without an ordre throws here; rows returned by
                // GetLibTailles always have one.
                get { return (int)_LibTaille["ordre"]; }
                set { _LibTaille["ordre"] = value; }
            }
            public TypeQuarantaine Quarantaine
            {
                get { return (TypeQuarantaine)_LibTaille["quarantaine"]; }
                set { _LibTaille["quarantaine"] = value; }
            }
        }

        /// <summary>
        /// Table métier de la grille de taille
        /// </summary>
        class Ref_GrilleTaille : TRefTable
        {
            /// <summary>
            /// Mapping of the grille_taille table; building it attaches the libtaille child list
            /// and sets field behaviour for quarantaine (forced to Read) and protected.
            /// </summary>
            public Ref_GrilleTaille() : base("grille_taille")
            {
                EvConstruction += (sender, e) =>
                {
                    // Creating TLibTailles on the parent gives the root table the "libtaille"
                    // child list that GetTables("libtaille") returns.
                    new TLibTailles(e.Parent);
                    e.Parent.Comportement.Force(TypeRW.Read, "quarantaine");
					e.Parent.SetLecture("protected", false);
				};
            }
        }

        /// <summary>
        /// Table métier des tailles
        /// </summary>
        class Ref_LibTaille : TRefTable
        {
            /// <summary>
            /// Mapping of the libtaille table; its construction event adds nothing.
            /// </summary>
            public Ref_LibTaille() : base("libtaille")
            {
                EvConstruction += (sender, e) =>
                {
                };
            }
        }

        /// <summary>
        /// Liste des tailles de la grille
        /// </summary>
        class TLibTailles : TClassTables
        {
            public TLibTailles(TClassTable Parent) : base(Parent, new Ref_LibTaille()) { }
            /// <summary>
            /// Every new size row is created as a TLibTaille, so each row gets the overridden
            /// ConstructionWrite.
            /// </summary>
            public override TClassTable NewClassTable()
            {
                return new TLibTaille(this, _Parent, _RefTable, _ContexteCMetier);
            }
        }

        class TLibTaille : TClassTable
        {
            public TLibTaille(TClassTables ParentList, TClassTable Parent, TRefTable RefTable, CMetier.ContexteCMetier ContexteCMetier)
                : base(ParentList, Parent, RefTable, ContexteCMetier) { }

            /// <summary>
            /// Write step for one size row; before its normal write it may queue an extra update of
            /// its ordre.
            /// </summary>
            protected override void ConstructionWrite(Fields Fields, List<Instruction> EnCours, int Pos, bool ErreurStop)
            {
                // Only for rows that already exist in the database and whose ordre is flagged
                // changed; the pre-save handler flags every row as soon as one ordre changes.
                if (!IsCreation && GetIsModifDonnee("ordre"))
                {
                    // An update on libtaille, keyed by this row's no_libtaille, that sets ordre to
                    // the "%nil%" marker.
                    InsUpdateMagic ins = new InsUpdateMagic("libtaille", new[] { new Field("ordre", "%nil%") }, this["no_libtaille"].ToString());
                    // Inserted at position 0, so it comes before every instruction already queued,
                    // including the updates that write the new ordre values.
                    EnCours.Insert(0, ins);
                }
                base.ConstructionWrite(Fields, EnCours, Pos, ErreurStop);
            }
        }

    }
}
