/*
 * Implements the extractor contract by delegating every need to the static SGBDM: the schema, the
 * current service number and user profile, and all sends to the replicator. Every
 * SendToReplicateur overload throws UEG_Exception with the answer's StrErr when AnswerCode is not
 * CodeOk. Otherwise it deserializes its result from that same StrErr as XML. Overloads without a
 * priority forward with P3, and contexts are always ContexteFrontEnd.
 */
using System.Data;
using TemplateObjet;
using DesignProgress;
using RepCommon;
using static RepCommon.Constantes;
using RepGestionBase;
using RepGestionBase.Replication;
using RepClient;
using NetworkLayer.Comm;
using logger;
using LienSGBDM;
using piu_Referencier.Utilitaire;

namespace PlugIn
{
    public class IEClient : IExtracteur
    {
        /// <summary>
        /// The base constructor keeps the treatment, which the parameterless CreateContexteMetier
        /// later reads as _CronTraitment.
        /// </summary>
        public IEClient(Traitment CronTraitment, IDbConnection SqlConnection)
            : base(CronTraitment, SqlConnection)
        { }

        public override bool Graphique { get { return true; } }
        public override InfoTables InfoTables { get { return SGBDM.ListeConnexions.BaseSchema; } }
        public override int ID { get { return SGBDM.Replicateur.CurrentService.NUR; } }
        public override string No_Profil { get { return SGBDM.Replicateur.CurrentUser.No_Profil; } }
        /// <summary>
        /// donnee must implement ISerializableXml or the cast throws; unlike the other overloads
        /// this one goes through SGBDM.Replicateur.Send with a packet built from the command and
        /// XML, with no priority.
        /// </summary>
        public override TemplateObjet.API.ULogInfo SendToReplicateur(ContexteMetier ContexteMetier, string Commande, object donnee)
        {
            VNWPacket l_paquet = VNWPacket.BuildQuery(Commande, ((ISerializableXml)donnee).ToXml());
            RepMessage l_answer = SGBDM.Replicateur.Send(ContexteMetier.ProgressTraitment, l_paquet);
            // StrErr holds the error text on failure and the result XML on success.
            if (l_answer.AnswerCode != AnswerCode.CodeOk)
                throw new UEG_Exception(16777327, l_answer.StrErr);
            else
                return TemplateObjet.SerializableXml<TemplateObjet.API.ULogInfo>.LoadFromXML(l_answer.StrErr);
        }
        
        
        public override ContexteMetier CreateContexteMetier()
        {
            return new ContexteFrontEnd(_CronTraitment);
        }
        /// <summary>
        /// Uses the given treatment instead of the stored one, so progress is reported where the
        /// caller chooses.
        /// </summary>
        public override ContexteMetier CreateContexteMetier(ProgressTraitment CronTraitment)
        {
            return new ContexteFrontEnd(CronTraitment);
        }

        /// <summary>
        /// Default priority for instruction batches is P3, the same as for single instructions
        /// below.
        /// </summary>
        public override NoReturns SendToReplicateur(ProgressTraitment Source, Instructions Instructions)
        {
            return this.SendToReplicateur(Source, Instructions, RepPriorities.P3);
        }
        public override NoReturns SendToReplicateur(ProgressTraitment Source, Instructions Instructions, RepPriorities RepPriorities)
        {
            RepMessage l_answer = SGBDM.SendToReplicateur(Source, RepPriorities, Instructions);
            if (l_answer.AnswerCode != RepCommon.Constantes.AnswerCode.CodeOk)
                throw new UEG_Exception(16777327, l_answer.StrErr);
            return TemplateObjet.SerializableXml<NoReturns>.LoadFromXML(l_answer.StrErr);
        }
        public override NoReturns SendToReplicateur(ProgressTraitment Source, Instruction Instruction)
        {

            return this.SendToReplicateur(Source, Instruction, RepPriorities.P3);

        }

        public override NoReturns SendToReplicateur(ProgressTraitment Source, Instruction Instruction, RepPriorities RepPriorities)
        {

            RepMessage l_answer = SGBDM.SendToReplicateur(Source, RepPriorities, Instruction);
            if (l_answer.AnswerCode != RepCommon.Constantes.AnswerCode.CodeOk)
                throw new UEG_Exception(16777327, l_answer.StrErr);
            return TemplateObjet.SerializableXml<NoReturns>.LoadFromXML(l_answer.StrErr);
        }
        /// <summary>
        /// Read from appSettings on every access; the value is null when the "TmpPath" key is
        /// absent.
        /// </summary>
        public override string TmpPath { get { return System.Configuration.ConfigurationManager.AppSettings["TmpPath"]; } }

    }
}
