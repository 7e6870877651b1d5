using System.Data;
using DesignProgress;
using RepCommon;
using RepGestionBase;
using RepGestionBase.Replication;
using TemplateObjet;

namespace piu_Referencier.Utilitaire
{
    /// <summary>
    /// The side of the import/export engine that runs it: its contexts, its sending to the replication server, its
    /// temporary folder. Each program that runs the engine gives its own.
    /// </summary>
    public abstract class IExtracteur
    {
        protected Traitment _CronTraitment;
        protected IDbConnection _SqlConnection;

        protected IExtracteur(Traitment CronTraitment, IDbConnection SqlConnection)
        {
            _CronTraitment = CronTraitment;
            _SqlConnection = SqlConnection;
        }

        /// <summary>
        /// True when the engine runs in a window.
        /// </summary>
        public abstract bool Graphique { get; }
        public abstract InfoTables InfoTables { get; }
        public abstract int ID { get; }
        public abstract string No_Profil { get; }
        public abstract string TmpPath { get; }
        public abstract TemplateObjet.API.ULogInfo SendToReplicateur(ContexteMetier ContexteMetier, string Commande, object donnee);
        public abstract ContexteMetier CreateContexteMetier();
        public abstract ContexteMetier CreateContexteMetier(ProgressTraitment CronTraitment);
        public abstract NoReturns SendToReplicateur(ProgressTraitment Source, Instructions Instructions);
        public abstract NoReturns SendToReplicateur(ProgressTraitment Source, Instructions Instructions, Constantes.RepPriorities RepPriorities);
        public abstract NoReturns SendToReplicateur(ProgressTraitment Source, Instruction Instruction);
        public abstract NoReturns SendToReplicateur(ProgressTraitment Source, Instruction Instruction, Constantes.RepPriorities RepPriorities);
    }
}
