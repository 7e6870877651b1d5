using System.IO;
using ralrifen_Systeme.Utilitaire;
using RepGestionBase;

namespace norteRo.Utilitaire
{
    /// <summary>
    /// Tâche planifiée (chaque jour) de la suppression des données inutiles du serveur de tête : son message est le
    /// journal de la suppression.
    /// </summary>
    public class TacheCronSuppressionBASE : CronTache
    {
        protected override void Run(ContexteReplicateur ctx, CronTache.CronTacheRunOutArgs OutArgs)
        {
            OutArgs.IsError = false;
            MetierSuppressionBASE.Delete(ctx);
            OutArgs.Message = ctx.IsTLR ? File.ReadAllText(ctx.Logs.Fichier) : "";
        }
    }
}
