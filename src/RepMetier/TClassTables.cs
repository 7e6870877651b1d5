/*
 * Holds the rows of one table under a parent row. The constructors register the list with its
 * parent. Read replaces the rows with those a SQL query returns, then loads each row's children.
 * Rows are looked up by magic number or id, sorted and enumerated. Delete, Restore, Ecrire, Envoye
 * and Valider pass on to each row in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RepGestionBase;
using RepGestionBase.Replication;

namespace RepMetier
{
    /// <summary>
    /// A list of rows of one table (the children of a row, or the rows a business class loads).
    /// </summary>
    public class TClassTables : TClassTable
    {
        /// <summary>
        /// The rows in load or insertion order. Only AddNewClassTable and Read add to it, Sort
        /// reorders it and Valider removes the deleted ones.
        /// </summary>
        private List<TClassTable> _Lignes = new List<TClassTable>();

        public TypeRW TypeRW { get; set; }

        public TClassTables(TClassTable Parent, TRefTable RefTable)
            : this(Parent, RefTable, Parent == null ? null : Parent.ContexteCMetierInterne)
        {
        }

        public TClassTables(TClassTable Parent, TRefTable RefTable, CMetier.ContexteCMetier ContexteCMetier)
            : base(null, Parent, RefTable, ContexteCMetier, true)
        {
            // A null parent leaves the list unregistered; in that case the first constructor also
            // passes a null context.
            if (Parent != null)
                Parent.AjouterTables(this);
        }

        /// <summary>
        /// A new row of this list (not added).
        /// </summary>
        public virtual TClassTable NewClassTable()
        {
            return new TClassTable(this, _Parent, _RefTable, _ContexteCMetier, false);
        }

        public TClassTable AddNewClassTable()
        {
            TClassTable l = NewClassTable();
            _Lignes.Add(l);
            return l;
        }

        public int Count { get { return _Lignes.Count; } }

        public override TClassTable this[MagicNumber MagicNumber]
        {
            get { return _Lignes.FirstOrDefault(l => l.MagicNumber == MagicNumber); }
        }

        public TClassTable GetNo(long No)
        {
            // Only primary-key rows match. The id column value is converted to long, and the first
            // match is returned, or null when there is none.
            return _Lignes.FirstOrDefault(l => l.IsPrimaryKey && Convert.ToInt64(l[l.ColonneId]) == No);
        }

        public void Sort(Comparison<TClassTable> Comparison)
        {
            _Lignes.Sort(Comparison);
        }

        public override bool IsCreation
        {
            // An empty list counts as a creation.
            get { return _Lignes.Count == 0; }
        }

        public override void Delete()
        {
            foreach (TClassTable l in _Lignes)
                l.Delete();
        }

        public override void Restore()
        {
            foreach (TClassTable l in _Lignes)
                l.Restore();
        }

        public override IEnumerator<TClassTable> GetEnumerator()
        {
            // Enumerates a copy, so rows added or removed while looping do not break the loop.
            return _Lignes.ToList().GetEnumerator();
        }

        /// <summary>
        /// Loads the rows chosen by the condition, then their child lists.
        /// </summary>
        public override void Read(ContexteMetier ContexteMetier, ChampWhere ChampWhere)
        {
            // Clearing first makes a second Read replace the rows rather than append to them.
            _Lignes.Clear();
            // The rows come back ordered by the id column, and the condition's values are passed
            // to the reader separately from the text.
            ContexteMetier.SQLReader(string.Format("SELECT * FROM {0} WHERE {1} ORDER BY {2}", Table, ChampWhere.Where, ColonneId), d =>
            {
                TClassTable l = NewClassTable();
                l.Remplir(d);
                _Lignes.Add(l);
            }, ChampWhere.Valeurs);
            // Children are read once the query has finished, not inside the reader callback.
            foreach (TClassTable l in _Lignes)
                l.LireEnfants(ContexteMetier);
        }

        internal override void Ecrire(List<Instruction> EnCours, int Pos, bool ErreurStop)
        {
            // A read-only list writes nothing for any of its rows.
            if (TypeRW == TypeRW.Read)
                return;
            // Each row gets its index in the list as its position.
            for (int i = 0; i < _Lignes.Count; i++)
                _Lignes[i].Ecrire(EnCours, i, ErreurStop);
        }

        internal override void Envoye()
        {
            foreach (TClassTable l in _Lignes)
                l.Envoye();
        }

        internal override void Valider()
        {
            // Deleted rows are dropped before the remaining rows are validated.
            _Lignes.RemoveAll(l => l.IsDeleted);
            foreach (TClassTable l in _Lignes)
                l.Valider();
        }
    }
}
