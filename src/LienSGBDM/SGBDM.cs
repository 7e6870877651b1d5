using System;
using System.Windows.Forms;
using DesignProgress;
using Npgsql;
using RepClient;
using RepCommon;
using RepGestionBase.Replication;
using RepGestionSQL;
using TemplateObjet;

namespace LienSGBDM
{
    /// <summary>
    /// The program's gateway to its database and to the replication server.
    /// </summary>
    public static class SGBDM
    {
        public static string ConnectionString { get; private set; }

        public static readonly Replicateur Replicateur = new Replicateur();

        /// <summary>
        /// The connections to the program's database.
        /// </summary>
        public static ISqlConnectionsPool ListeConnexions { get; private set; }

        /// <summary>
        /// The stores of the database.
        /// </summary>
        public static InfosReaders.InfosReaderCollection<InfosReaders.InfosMagasin> Magasins
        {
            get { return InfosReaders.InfosMagasin.CreateFromBase(ListeConnexions); }
        }

        /// <summary>
        /// Points the program at its database and checks that it answers.
        /// </summary>
        public static void Connecter(string ConnectionString)
        {
            using (NpgsqlConnection c = new NpgsqlConnection(ConnectionString))
                c.Open();
            SGBDM.ConnectionString = ConnectionString;
            ListeConnexions = new SqlConnectionsPool(ConnectionString);
        }

        public static RepMessage SendToReplicateur(ProgressTraitment Source, Instructions Instructions)
        {
            return SendToReplicateur(Source, Constantes.RepPriorities.P3, Instructions);
        }

        /// <summary>
        /// Sends one batch to the replication server and returns its answer.
        /// </summary>
        public static RepMessage SendToReplicateur(ProgressTraitment Source, Constantes.RepPriorities Priorite, Instructions Instructions)
        {
            if (Source != null)
                Source.CancelCheck();
            return Replicateur.Appliquer(ListeConnexions, Instructions);
        }

        public static RepMessage SendToReplicateur(ProgressTraitment Source, Constantes.RepPriorities Priorite, Instruction Instruction)
        {
            Instructions l = new Instructions();
            l.Add(Instruction);
            return SendToReplicateur(Source, Priorite, l);
        }

        /// <summary>
        /// Runs Travail here, on the window's thread (it may show dialogs and wait for other actions); an error is shown.
        /// </summary>
        public static void Action(Form Owner, WorkEvent Travail)
        {
            Traitment t = new Traitment("");
            try
            {
                Travail(t);
            }
            catch (Exception e)
            {
                logger.ULog.AppLog.Error(e);
                MessageBox.Show(Owner, e.Message, LoadResources.LoadPack.Translate("Erreur"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public static void Action(Form Owner, Action<ContexteFrontEnd> Travail)
        {
            Action(Owner, Travail, null, null, "");
        }

        public static void Action(Form Owner, Action<ContexteFrontEnd> Travail, Action<Traitment> Fin)
        {
            Action(Owner, Travail, Fin, null, "");
        }

        /// <summary>
        /// Runs Travail away from the window with a fresh context, then Fin on the window's thread; an error goes to
        /// Erreur, which answers whether it handled it (otherwise it is shown).
        /// </summary>
        public static void Action(Form Owner, Action<ContexteFrontEnd> Travail, Action<Traitment> Fin, Func<Traitment, Exception, bool> Erreur, string Titre)
        {
            new Traitment(Titre ?? "")
                .OnDo((t, stats) =>
                {
                    using (ContexteFrontEnd c = new ContexteFrontEnd(t))
                        Travail(c);
                })
                .OnEnd((Traitment t, Exception error, ref bool handled) =>
                {
                    if (error == null)
                    {
                        if (Fin != null)
                            Fin(t);
                    }
                    else if (Erreur != null)
                        handled = Erreur(t, error);
                })
                .BeginExecute(Owner);
        }
    }
}
