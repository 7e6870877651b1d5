using System;
using System.Collections.Generic;
using System.Configuration;
using logger;
using Npgsql;
using RepClient;
using RepCommon;
using RepGestionBase.Replication;
using RepGestionSQL;
using TemplateObjet;
using TemplateObjet.ParamsControl;

namespace RepGestionBase
{
    /// <summary>
    /// A business context: a connection to the database for reading, the user's parameters, the current log, and
    /// the way to the replication server for writing (queued while a transaction is open, sent at its commit).
    /// </summary>
    public class ContexteMetier : IContexteMetier, IDisposable
    {
        /// <summary>
        /// Given to the handlers of the end of a transaction.
        /// </summary>
        public class ContextEventCommitArgs : EventArgs
        {
            public ContexteMetier ContexteMetier { get; private set; }
            public bool Commit { get; private set; }

            public ContextEventCommitArgs(ContexteMetier ContexteMetier, bool Commit)
            {
                this.ContexteMetier = ContexteMetier;
                this.Commit = Commit;
            }
        }

        private NpgsqlConnection _Connexion;
        private InterContexteTransaction _Transaction;

        public ISqlConnectionsPool Pool { get; private set; }
        public ProgressTraitment ProgressTraitment { get; private set; }
        public IParamsValues UserParams { get; set; }
        public ULog Logs { get; set; }

        /// <summary>
        /// Whether this program runs on the head server (setting "IsTLR").
        /// </summary>
        public bool IsTLR { get; set; }

        /// <summary>
        /// The number of this replication node.
        /// </summary>
        public int NUR { get { return LienSGBDM.SGBDM.Replicateur.CurrentService.NUR; } }

        public global::IOLicence.IOLicence IOLicence { get; private set; }

        /// <summary>
        /// The kinds of the stores.
        /// </summary>
        public TypeMagasin TypeMagasin { get { return new TypeMagasin(this); } }

        /// <summary>
        /// The till works cut off from the central server: its documents are printed as specimens.
        /// </summary>
        public bool IsolatedMode { get; set; }

        /// <summary>
        /// The till is in training mode: its documents are printed as specimens.
        /// </summary>
        public bool ModeEcoleCaisse { get; set; }

        /// <summary>
        /// The number of decimals of a kind of value (3: quantities, else amounts) of the user's local behaviour.
        /// </summary>
        public int GetPrecision(int Type)
        {
            return Type == 3 ? 0 : UserParams.LocalComportement.TailleDecimal;
        }

        public ContexteMetier(ISqlConnectionsPool Pool, ProgressTraitment ProgressTraitment)
        {
            this.Pool = Pool;
            this.ProgressTraitment = ProgressTraitment ?? new ProgressTraitment();
            UserParams = Parametre.CurrentUser.Params;
            Logs = ULog.ThreadLog;
            bool tlr;
            IsTLR = bool.TryParse(ConfigurationManager.AppSettings["IsTLR"], out tlr) && tlr;
            IOLicence = new global::IOLicence.IOLicence();
        }

        #region SQL
        private NpgsqlCommand _Commande(string Sql, object[] Valeurs = null)
        {
            if (_Connexion == null)
                _Connexion = Pool.Ouvrir();
            NpgsqlCommand cmd = new NpgsqlCommand(Sql, _Connexion);
            if (Valeurs != null)
                for (int i = 0; i < Valeurs.Length; i++)
                    cmd.Parameters.AddWithValue("p" + i, Valeurs[i] ?? DBNull.Value);
            return cmd;
        }

        /// <summary>
        /// The first column of the first row (null when there is none or it is NULL).
        /// </summary>
        public object SQLReader(string Sql)
        {
            return SqlQueryValue(Sql);
        }

        /// <summary>
        /// Calls Ligne for each row, the row being current.
        /// </summary>
        public void SQLReader(string Sql, Action<SQLReaderResult> Ligne)
        {
            SQLReader(Sql, Ligne, null);
        }

        /// <summary>
        /// Calls Ligne for each row, the row being current; the values are given as the parameters @p0, @p1...
        /// </summary>
        public void SQLReader(string Sql, Action<SQLReaderResult> Ligne, params object[] Valeurs)
        {
            using (NpgsqlCommand cmd = _Commande(Sql, Valeurs))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                SQLReaderResult res = new SQLReaderResult(r);
                while (res.DataReader.Read())
                    Ligne(res);
            }
        }

        /// <summary>
        /// Hands the rows to Lecture, the first row current (its next Read() stays on it), and returns what it returns;
        /// null when there is no row.
        /// </summary>
        public object SQLReader(string Sql, Func<SQLReaderResult, object> Lecture)
        {
            using (NpgsqlCommand cmd = _Commande(Sql))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
            {
                SQLReaderResult res = new SQLReaderResult(r);
                if (!res.DataReader.Read())
                    return null;
                res.DataReader.GarderLigne();
                return Lecture(res);
            }
        }

        /// <summary>
        /// The first column of the first row (null when there is none or it is NULL), the values given as the parameters @p0, @p1...
        /// </summary>
        public object SqlQueryValue(string Sql, params object[] Valeurs)
        {
            using (NpgsqlCommand cmd = _Commande(Sql, Valeurs))
            {
                object v = cmd.ExecuteScalar();
                return v is DBNull ? null : v;
            }
        }

        /// <summary>
        /// The first column of the rows (NULLs left out), the values given as the parameters @p0, @p1...
        /// </summary>
        public List<long> SqlQueryListInt64(string Sql, params object[] Valeurs)
        {
            List<long> l = new List<long>();
            using (NpgsqlCommand cmd = _Commande(Sql, Valeurs))
            using (NpgsqlDataReader r = cmd.ExecuteReader())
                while (r.Read())
                    if (!r.IsDBNull(0))
                        l.Add(Convert.ToInt64(r.GetValue(0)));
            return l;
        }

        public Dictionary<K, V> SqlQueryMap<K, V>(string Sql, int ColonneCle = 0, int ColonneValeur = 1)
        {
            Dictionary<K, V> d = new Dictionary<K, V>();
            SQLReader(Sql, r => { d[(K)Convert.ChangeType(r.DataReader.GetValue(ColonneCle), typeof(K))] = (V)Convert.ChangeType(r.DataReader.GetValue(ColonneValeur), typeof(V)); });
            return d;
        }

        /// <summary>
        /// Runs SQL on this base only (not replicated).
        /// </summary>
        public void NonQueriesNoReplicate(string Sql)
        {
            using (NpgsqlCommand cmd = _Commande(Sql))
                cmd.ExecuteNonQuery();
        }
        #endregion

        /// <summary>
        /// Another context on its own connection, with the same user, log and task.
        /// </summary>
        public ContexteMetier GetNewConnexion()
        {
            return new ContexteMetier(Pool, ProgressTraitment) { UserParams = UserParams, Logs = Logs, IsTLR = IsTLR };
        }

        /// <summary>
        /// Opens a log of the given code; it stays the context's log.
        /// </summary>
        public IDisposable UseLog(string Code)
        {
            Logs = new ULog(Code);
            return new LogEnCours();
        }

        public IDisposable UseLog(string Code, bool Debut, bool Fin)
        {
            return UseLog(Code);
        }

        private class LogEnCours : IDisposable
        {
            public void Dispose()
            {
            }
        }

        #region Transaction et réplication
        /// <summary>
        /// Opens a transaction (or returns the open one): the instructions sent until Commit are queued and applied together.
        /// </summary>
        public InterContexteTransaction Transaction(bool Ouvrir)
        {
            if (_Transaction == null)
                _Transaction = new InterContexteTransaction();
            return _Transaction;
        }

        public bool EnTransaction { get { return _Transaction != null; } }

        public void Commit()
        {
            InterContexteTransaction t = _Transaction;
            _Transaction = null;
            if (t == null)
                return;
            _Envoyer(0, t.Instructions);
            t.Cloture(new ContextEventCommitArgs(this, true));
        }

        public void RollBack()
        {
            InterContexteTransaction t = _Transaction;
            _Transaction = null;
            if (t != null)
                t.Cloture(new ContextEventCommitArgs(this, false));
        }

        public void SendToReplicateur(Instructions Instructions)
        {
            SendToReplicateur(0, Instructions);
        }

        public void SendToReplicateur(Instruction Instruction)
        {
            Instructions l = new Instructions();
            l.Add(Instruction);
            SendToReplicateur(0, l);
        }

        public void SendToReplicateur(Instruction Instruction, Constantes.RepPriorities Priorite, Constantes.JobTypes JobType)
        {
            SendToReplicateur(Instruction);
        }

        public void SendToReplicateur(Instructions Instructions, Constantes.RepPriorities Priorite, Constantes.JobTypes JobType, string[] Magasins, bool Attendre)
        {
            SendToReplicateur(0, Instructions);
        }

        public void SendToReplicateur(int Bloc, Instructions Instructions, Constantes.RepPriorities Priorite, Constantes.JobTypes JobType, string[] Magasins)
        {
            SendToReplicateur(Bloc, Instructions);
        }

        public void SendToReplicateur(int Bloc, Instructions Instructions, Constantes.RepPriorities Priorite, Constantes.JobTypes JobType, string[] Magasins, bool Attendre)
        {
            SendToReplicateur(Bloc, Instructions);
        }

        /// <summary>
        /// Sends the instructions to the replication server in batches of Bloc (0: one batch), or queues them in the
        /// open transaction. Throws UEG_Exception 16777327 when the server refuses a batch.
        /// </summary>
        public void SendToReplicateur(int Bloc, Instructions Instructions)
        {
            if (_Transaction != null)
                _Transaction.Instructions.Add(Instructions);
            else
                _Envoyer(Bloc, Instructions);
        }

        private void _Envoyer(int Bloc, Instructions Instructions)
        {
            List<Instruction> l = new List<Instruction>(Instructions);
            if (Bloc <= 0)
                Bloc = Math.Max(1, l.Count);
            for (int i = 0; i < l.Count; i += Bloc)
            {
                ProgressTraitment.CancelCheck();
                RepMessage m = LienSGBDM.SGBDM.Replicateur.Appliquer(Pool, l.GetRange(i, Math.Min(Bloc, l.Count - i)));
                if (m.AnswerCode != Constantes.AnswerCode.CodeOk)
                    throw new UEG_Exception(16777327, m.StrErr);
            }
        }
        #endregion

        public virtual void Dispose()
        {
            if (_Connexion != null)
                _Connexion.Dispose();
            _Connexion = null;
        }
    }
}
