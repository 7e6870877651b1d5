using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RepGestionBase;
using RepGestionBase.Replication;
using RepGestionSQL;

namespace RepMetier
{
    /// <summary>
    /// A row of a business class: its values (loaded from its table or set), the columns changed, its child lists,
    /// and the replication instructions that write its changes back.
    /// </summary>
    public class TClassTable : IEnumerable<TClassTable>
    {
        protected TClassTable _Parent;
        protected TRefTable _RefTable;
        protected CMetier.ContexteCMetier _ContexteCMetier;
        protected TClassTables _ParentList;

        private readonly Dictionary<string, object> _Valeurs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _Modifs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<TClassTables> _Tables = new List<TClassTables>();
        private readonly Dictionary<string, TClassTable> _Pointeurs = new Dictionary<string, TClassTable>(StringComparer.OrdinalIgnoreCase);
        private readonly List<AutoCalCul> _AutoCalCuls = new List<AutoCalCul>();
        private bool _Envoye;

        internal CMetier.ContexteCMetier ContexteCMetierInterne { get { return _ContexteCMetier; } }

        /// <summary>
        /// Whether the row was written into the open transaction (a new row keeps no id until the commit).
        /// </summary>
        internal bool IsEnvoye { get { return _Envoye; } }

        public MagicNumber MagicNumber { get; private set; }
        public Comportement Comportement { get; private set; }
        public bool IsDeleted { get; private set; }
        public TClassTable Parent { get { return _Parent; } }
        public string Table { get { return _RefTable.Table; } }

        /// <summary>
        /// The primary key column: no_table.
        /// </summary>
        public string ColonneId { get { return "no_" + _RefTable.Table; } }

        /// <summary>
        /// A single row; with a parent, it is one of the parent's children.
        /// </summary>
        public TClassTable(TClassTable Parent, TRefTable RefTable, CMetier.ContexteCMetier ContexteCMetier)
            : this(null, Parent, RefTable, ContexteCMetier)
        {
        }

        /// <summary>
        /// A row of a list.
        /// </summary>
        protected TClassTable(TClassTables ParentList, TClassTable Parent, TRefTable RefTable, CMetier.ContexteCMetier ContexteCMetier)
            : this(ParentList, Parent, RefTable, ContexteCMetier, false)
        {
        }

        internal TClassTable(TClassTables ParentList, TClassTable Parent, TRefTable RefTable, CMetier.ContexteCMetier ContexteCMetier, bool Liste)
        {
            _ParentList = ParentList;
            _Parent = Parent;
            _RefTable = RefTable;
            _ContexteCMetier = ContexteCMetier;
            MagicNumber = new MagicNumber();
            Comportement = new Comportement(_Valeurs.Keys);
            if (!Liste)
                RefTable.Construction(this);
        }

        #region Valeurs
        public virtual object this[string Colonne]
        {
            get
            {
                TClassTable p;
                if (_Pointeurs.TryGetValue(Colonne, out p))
                    return p[p.ColonneId];
                object v;
                return _Valeurs.TryGetValue(Colonne, out v) ? v : null;
            }
            set
            {
                _Pointeurs.Remove(Colonne);
                _Valeurs[Colonne] = value;
                _Modifs.Add(Colonne);
            }
        }

        /// <summary>
        /// The column holds the id of the given row, even before that row is in the database.
        /// </summary>
        public void SetPointeurMemoire(TClassTable Ligne, string Colonne)
        {
            _Pointeurs[Colonne] = Ligne;
            _Modifs.Add(Colonne);
        }

        /// <summary>
        /// A field naming this row, for the instructions of the same batch.
        /// </summary>
        public MagicField GetMagicField(string Colonne)
        {
            return new MagicField(Colonne, Table, MagicNumber);
        }

        /// <summary>
        /// The columns computed when the row is written.
        /// </summary>
        public IEnumerable<AutoCalCul> AutoCalCuls { get { return _AutoCalCuls; } }

        public void AddAutoCalcul(AutoCalCul AutoCalCul)
        {
            _AutoCalCuls.Add(AutoCalCul);
        }

        public virtual TClassTable this[MagicNumber MagicNumber]
        {
            get { return this.MagicNumber == MagicNumber ? this : null; }
        }

        public bool GetIsModifDonnee(string Colonne)
        {
            return _Modifs.Contains(Colonne);
        }

        /// <summary>
        /// Marks the column as changed, so that it is written back.
        /// </summary>
        public void SetModifDonnee(string Colonne)
        {
            _Modifs.Add(Colonne);
        }

        /// <summary>
        /// Whether the column is only read (true) or also written back (false).
        /// </summary>
        public void SetLecture(string Colonne, bool Lecture)
        {
            Comportement.Force(Lecture ? TypeRW.Read : TypeRW.ReadWrite, Colonne);
        }

        /// <summary>
        /// Whether the row is in the database.
        /// </summary>
        public bool IsPrimaryKey
        {
            get { return this[ColonneId] != null; }
        }

        /// <summary>
        /// Whether the row is new (not yet in the database).
        /// </summary>
        public virtual bool IsCreation
        {
            get { return !IsPrimaryKey; }
        }
        #endregion

        #region Lignes
        public TClassTables GetTables(string Table)
        {
            return _Tables.FirstOrDefault(t => string.Equals(t.Table, Table, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The first row of a child list.
        /// </summary>
        public TClassTable GetTable(string Table)
        {
            TClassTables t = GetTables(Table);
            return t == null ? null : t.A_Afficher.FirstOrDefault();
        }

        internal void AjouterTables(TClassTables Tables)
        {
            _Tables.Add(Tables);
        }

        public virtual void Delete()
        {
            IsDeleted = true;
        }

        public virtual void Delete(MagicNumber MagicNumber)
        {
            TClassTable l = this[MagicNumber];
            if (l != null)
                l.Delete();
        }

        public virtual void Restore()
        {
            IsDeleted = false;
        }

        /// <summary>
        /// The rows not deleted.
        /// </summary>
        public IEnumerable<TClassTable> A_Afficher
        {
            get { return this.Where(l => !l.IsDeleted).ToList(); }
        }

        public virtual IEnumerator<TClassTable> GetEnumerator()
        {
            yield return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Lecture
        /// <summary>
        /// Loads the row chosen by the condition, then its child lists.
        /// </summary>
        public virtual void Read(ContexteMetier ContexteMetier, ChampWhere ChampWhere)
        {
            bool lu = false;
            ContexteMetier.SQLReader(string.Format("SELECT * FROM {0} WHERE {1} LIMIT 1", Table, ChampWhere.Where), d => { Remplir(d); lu = true; }, ChampWhere.Valeurs);
            if (lu)
                LireEnfants(ContexteMetier);
        }

        internal void Remplir(SQLReaderResult Data)
        {
            _Valeurs.Clear();
            _Modifs.Clear();
            for (int i = 0; i < Data.DataReader.FieldCount; i++)
                _Valeurs[Data.DataReader.GetName(i)] = Data.DataReader.IsDBNull(i) ? null : Data.DataReader.GetValue(i);
            MagicNumber.Id = Convert.ToInt64(this[ColonneId]);
        }

        internal void LireEnfants(ContexteMetier ContexteMetier)
        {
            foreach (TClassTables t in _Tables)
                t.Read(ContexteMetier, new ChampWhere(t.Table, ColonneId + " = " + MagicNumber.Id.Value));
        }
        #endregion

        #region Ecriture
        /// <summary>
        /// Adds to EnCours the instructions that write this row's changes (insert, update or delete) and those of its children.
        /// </summary>
        internal virtual void Ecrire(List<Instruction> EnCours, int Pos, bool ErreurStop)
        {
            if (IsDeleted)
            {
                foreach (TClassTables t in _Tables)
                    t.Delete();
            }
            else
                _EcrireLigne(EnCours, Pos, ErreurStop);
            foreach (TClassTables t in _Tables)
                t.Ecrire(EnCours, Pos, ErreurStop);
            if (IsDeleted)
                _EcrireLigne(EnCours, Pos, ErreurStop);
        }

        private void _EcrireLigne(List<Instruction> EnCours, int Pos, bool ErreurStop)
        {
            foreach (AutoCalCul a in _AutoCalCuls)
                a.Calcul(this);
            Fields fields = new Fields();
            foreach (string c in _Modifs)
                if (!string.Equals(c, ColonneId, StringComparison.OrdinalIgnoreCase) && Comportement.Get(c) != TypeRW.Read && !c.Contains("."))
                {
                    TClassTable p;
                    if (_Pointeurs.TryGetValue(c, out p) && p.IsCreation)
                        fields.Add(new MagicField(c, p.Table, p.MagicNumber));
                    else
                        fields.Add(new Field(c, this[c] ?? Field.Nil));
                }
            ConstructionWrite(fields, EnCours, Pos, ErreurStop);
        }

        protected virtual void ConstructionWrite(Fields Fields, List<Instruction> EnCours, int Pos, bool ErreurStop)
        {
            if (IsDeleted)
            {
                if (!IsCreation)
                    EnCours.Add(new InstructionDelete(Table, Convert.ToString(this[ColonneId])) { Erreur = ErreurStop });
            }
            else if (IsCreation && _Envoye)
            {
                if (Fields.Count > 0)
                    EnCours.Add(new InsUpdateMagic(Table, Fields.ToArray(), MagicNumber) { Erreur = ErreurStop });
            }
            else if (IsCreation)
            {
                if (_Parent != null && !Fields.Any(f => string.Equals(f.Colonne, _Parent.ColonneId, StringComparison.OrdinalIgnoreCase)))
                    Fields.Add(new MagicField(_Parent.ColonneId, _Parent.Table, _Parent.MagicNumber));
                EnCours.Add(new InstructionInsert(Table, MagicNumber, Fields.ToArray()) { Erreur = ErreurStop });
            }
            else if (Fields.Count > 0)
                EnCours.Add(new InsUpdateMagic(Table, Fields.ToArray(), Convert.ToString(this[ColonneId])) { Erreur = ErreurStop });
        }

        /// <summary>
        /// Makes this row and its children new rows holding the same values, to be inserted as a copy.
        /// </summary>
        public void SetNouveau()
        {
            _Valeurs.Remove(ColonneId);
            if (_Parent != null)
                _Valeurs.Remove(_Parent.ColonneId);
            foreach (string c in _Valeurs.Keys)
                _Modifs.Add(c);
            MagicNumber = new MagicNumber();
            _Envoye = false;
            foreach (TClassTables t in _Tables)
                foreach (TClassTable l in t)
                    l.SetNouveau();
        }

        /// <summary>
        /// Written into an open transaction: the next write sends only what changed since (a new row is then updated).
        /// </summary>
        internal virtual void Envoye()
        {
            _Envoye = true;
            _Modifs.Clear();
            foreach (TClassTables t in _Tables)
                t.Envoye();
        }

        /// <summary>
        /// Once written: new rows take their id, deleted rows leave, nothing is changed any more.
        /// </summary>
        internal virtual void Valider()
        {
            if (IsCreation && MagicNumber.Id.HasValue)
            {
                _Valeurs[ColonneId] = MagicNumber.Id.Value;
                if (_Parent != null && _Parent.MagicNumber.Id.HasValue)
                    _Valeurs[_Parent.ColonneId] = _Parent.MagicNumber.Id.Value;
            }
            _Modifs.Clear();
            foreach (TClassTables t in _Tables)
                t.Valider();
        }
        #endregion
    }
}
