using System.Collections.Generic;
using System.Configuration;
using RepClient;
using RepGestionBase.Replication;
using RepGestionSQL;

namespace LienSGBDM
{
    /// <summary>
    /// The link to the replication server: the current service and user, their rights, and the sending of instructions.
    /// </summary>
    public class Replicateur
    {
        /// <summary>
        /// The replication node this program is: its number (setting "NUR") and its store (setting "NoMagasin").
        /// </summary>
        public class Service
        {
            public int NUR { get { int n; return int.TryParse(ConfigurationManager.AppSettings["NUR"], out n) ? n : 0; } }
            public long NoMagasin { get { long n; return long.TryParse(ConfigurationManager.AppSettings["NoMagasin"], out n) ? n : 0; } }
        }

        /// <summary>
        /// The user connected: his profile.
        /// </summary>
        public class Utilisateur
        {
            public string No_Profil { get { return Parametre.CurrentUser.Params.No_Profil; } }
            public IOLicence.TokenKind? ProfilToken { get { return Parametre.CurrentUser.Params.ProfilToken; } }
        }

        public readonly IOLicence.Rights CurrentRights = new IOLicence.Rights();
        public readonly Service CurrentService = new Service();
        public readonly Utilisateur CurrentUser = new Utilisateur();

        /// <summary>
        /// Sends a command to the replication server. The stand-in of the server carries out no command: it answers
        /// with the error code and the command's name.
        /// </summary>
        public RepMessage Send(TemplateObjet.ProgressTraitment Source, NetworkLayer.Comm.VNWPacket Paquet)
        {
            return ReplicationTCP.ServeurReplication.Commande(Paquet.Commande, Paquet.Donnees);
        }

        /// <summary>
        /// Sends one batch to the replication server, which applies it all or nothing.
        /// </summary>
        public RepMessage Appliquer(ISqlConnectionsPool Pool, IEnumerable<Instruction> Instructions)
        {
            return ReplicationTCP.ServeurReplication.Appliquer(Pool, Instructions);
        }
    }
}
