using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RepCommon;
using RepGestionBase;
using RepGestionBase.Replication;

namespace RepMetier
{
    /// <summary>
    /// A business class: rows loaded from PostgreSQL (NewClass gives its tables), checked by ListCheckData, their
    /// changes written back as replication instructions.
    /// </summary>
    public abstract class CMetier
    {
        /// <summary>
        /// What the rows of a business class share: the class itself.
        /// </summary>
        public class ContexteCMetier
        {
            public CMetier CMetier { get; private set; }

            public ContexteCMetier(CMetier CMetier)
            {
                this.CMetier = CMetier;
            }
        }

        /// <summary>
        /// Given to the handlers called just before the instructions of a save are sent.
        /// </summary>
        public class ContexteMetierNoReturnsEnTransactionEventArgs : ContexteMetierEventArgs
        {
            public Instructions Instructions { get; private set; }

            public ContexteMetierNoReturnsEnTransactionEventArgs(ContexteMetier ContexteMetier, Instructions Instructions)
                : base(ContexteMetier)
            {
                this.Instructions = Instructions;
            }
        }

        /// <summary>
        /// The data of the class break its rules: the codes returned by ListCheckData, with their texts.
        /// </summary>
        public class ErreurDataException : Exception
        {
            public List<int> Erreurs { get; private set; }

            public ErreurDataException(List<int> Erreurs, string Message)
                : base(Message)
            {
                this.Erreurs = Erreurs;
            }
        }

        private readonly ContexteCMetier _ContexteCMetier;
        private TClassTable[] _Tables = new TClassTable[0];
        private ContexteMetier _ContexteTransaction;

        public bool TransactionClient { get; set; }
        public Constantes.RepPriorities RepPriorities { get; set; }
        public Constantes.JobTypes JobTypes { get; set; }

        public event EventHandler<ContexteMetierEventArgs> EvAvantSauvegarde;
        public event EventHandler<ContexteMetierForLoadEventArgs> EvApresLoad;
        public event EventHandler<ContexteMetierNoReturnsEnTransactionEventArgs> EvAvantSauvegardeBlock;

        protected CMetier()
            : this(true)
        {
        }

        /// <summary>
        /// With Init, the class starts as a new (empty) one.
        /// </summary>
        protected CMetier(bool Init)
        {
            _ContexteCMetier = new ContexteCMetier(this);
            if (Init)
                NewMetier();
        }

        protected abstract TClassTable[] NewClass(TClassTable Parent, ContexteCMetier ContexteCMetier);

        /// <summary>
        /// The codes of the rules that the data break (empty when they can be saved).
        /// </summary>
        public abstract List<int> ListCheckData(ContexteMetier ContexteMetier);

        /// <summary>
        /// Starts again as a new, empty business object.
        /// </summary>
        public void NewMetier()
        {
            _Tables = NewClass(null, _ContexteCMetier);
        }

        /// <summary>
        /// Loads the rows of the table named by ChampWhere that match it, with their children.
        /// </summary>
        public void Load(ContexteMetier ContexteMetier, ChampWhere ChampWhere)
        {
            NewMetier();
            foreach (TClassTable t in _Tables)
                if (string.Equals(t.Table, ChampWhere.Table, StringComparison.OrdinalIgnoreCase))
                    t.Read(ContexteMetier, ChampWhere);
            if (EvApresLoad != null)
                EvApresLoad(this, new ContexteMetierForLoadEventArgs(ContexteMetier));
        }

        /// <summary>
        /// Whether nothing of it is in the database yet.
        /// </summary>
        public bool IsCreation()
        {
            return _Tables.All(t => t.IsCreation);
        }

        public void Sauvegarde(ContexteMetier ContexteMetier)
        {
            Sauvegarde(ContexteMetier, null);
        }

        public void Sauvegarde(ContexteMetier ContexteMetier, bool? Controle)
        {
            SauvegardeParBlock(ContexteMetier, 0, null, null);
        }

        /// <summary>
        /// Checks the data, then sends the instructions that write the changes (and Plus after them) in batches of Bloc.
        /// </summary>
        public void SauvegardeParBlock(ContexteMetier ContexteMetier, int Bloc, Instructions Plus, string[] Magasins, bool bInsertSql = false)
        {
            if (EvAvantSauvegarde != null)
                EvAvantSauvegarde(this, new ContexteMetierEventArgs(ContexteMetier));
            List<int> erreurs = ListCheckData(ContexteMetier);
            if (erreurs != null && erreurs.Count > 0)
                throw new ErreurDataException(erreurs, _TexteErreurs(erreurs));
            List<Instruction> enCours = new List<Instruction>();
            for (int i = 0; i < _Tables.Length; i++)
                _Tables[i].Ecrire(enCours, i, true);
            Instructions instructions = new Instructions();
            instructions.AddRange(enCours);
            if (Plus != null)
                instructions.Add(Plus);
            if (EvAvantSauvegardeBlock != null)
                EvAvantSauvegardeBlock(this, new ContexteMetierNoReturnsEnTransactionEventArgs(ContexteMetier, instructions));
            if (ContexteMetier.EnTransaction)
            {
                ContexteMetier.Transaction(true).EvCloture += (sender, e) => { if (e.Commit) _Valider(); };
                ContexteMetier.SendToReplicateur(Bloc, instructions, RepPriorities, JobTypes, Magasins, false);
                foreach (TClassTable t in _Tables)
                    t.Envoye();
            }
            else
            {
                ContexteMetier.SendToReplicateur(Bloc, instructions, RepPriorities, JobTypes, Magasins, false);
                _Valider();
            }
        }

        /// <summary>
        /// Saves the changes into the transaction opened by BeginTransation; the next block sends only what changed since.
        /// </summary>
        public void BlockSauvegarde()
        {
            SauvegardeParBlock(0, null, null);
        }

        /// <summary>
        /// Saves the changes, and Plus after them, into the transaction opened by BeginTransation.
        /// </summary>
        public void SauvegardeParBlock(int Bloc, Instructions Plus, string[] Magasins, bool bInsertSql = false)
        {
            SauvegardeParBlock(_ContexteTransaction, Bloc, Plus, Magasins, bInsertSql);
        }

        private void _Valider()
        {
            foreach (TClassTable t in _Tables)
                t.Valider();
        }

        private string _TexteErreurs(List<int> Erreurs)
        {
            MethodInfo m = GetType().GetMethod("ListCheckData", new Type[] { typeof(ContexteMetier) });
            ErreurAttribut a = m == null ? null : (ErreurAttribut)Attribute.GetCustomAttribute(m, typeof(ErreurAttribut));
            Dictionary<int, string> textes = new Dictionary<int, string>();
            if (a != null)
                foreach (string ligne in a.Erreurs.Split('\n'))
                {
                    string[] p = ligne.Split(new[] { ':' }, 2);
                    int code;
                    if (p.Length == 2 && int.TryParse(p[0].Trim(), out code))
                        textes[code] = p[1].Trim();
                }
            return string.Join(Environment.NewLine, Erreurs.Select(e => textes.ContainsKey(e) ? textes[e] : "Erreur " + e));
        }

        /// <summary>
        /// Opens a transaction on the context: the saves until Commit are sent together.
        /// </summary>
        public ContextTransaction BeginTransation(ContexteMetier ContexteMetier, bool Ouvrir, bool withRO = false)
        {
            _ContexteTransaction = ContexteMetier;
            return new ContextTransaction(ContexteMetier.Transaction(Ouvrir));
        }

        public void Commit()
        {
            if (_ContexteTransaction != null)
                _ContexteTransaction.Commit();
            _ContexteTransaction = null;
        }

        public void RollBack()
        {
            if (_ContexteTransaction != null)
                _ContexteTransaction.RollBack();
            _ContexteTransaction = null;
        }
    }
}
