/*
 * Scheduled job that recalculates PA values incrementally from a stored reference date. Its
 * XML-serializable parameters hold recalculRF, which defaults to true and is passed on to
 * ReCalCul.
 */
using System;
using LoadResources;
using TemplateObjet;
using TemplateObjet.API;

namespace norteRo.Utilitaire
{
    public class ParametrePATemporel : SerializableXml<ParametrePATemporel>
    {
        public bool recalculRF = true;
        public ParametrePATemporel() { }
    }

    public class TacheCronPATemporel : ralrifen_Systeme.Utilitaire.CronTacheWithArgs<ParametrePATemporel>
    {
        protected override void Run(RepGestionBase.ContexteReplicateur ctx, ralrifen_Systeme.Utilitaire.CronTache.CronTacheRunOutArgs OutArgs)
        {
            OutArgs.IsError = false;
            try
            {
                MetierPATemporel me = new MetierPATemporel();
                DateTime date = DateTime.UtcNow.AddHours(-1); // on prend un retard de 1h pour assurer que on n'a pas des modifications faites depuis une horloge décalée
                // The timestamp is taken before ReCalCul runs, so changes made while it runs fall
                // after the new reference and are picked up next time. The new reference is stored
                // only if ReCalCul throws nothing. After a failure the old reference stays, and
                // the next run starts again from it.
                me.ReCalCul(ctx, GetDateRef(ctx, "PATemporel", false), _Configuration.recalculRF);
                InserDateRef(ctx, "PATemporel", date);
                OutArgs.Message = LoadPack.StringFormat("Traitement des calculs du PA ! : " + ctx.Logs.GetUlogInfo().GetLien());
            }
            catch (Exception ex)
            {
                OutArgs.IsError = true;
                OutArgs.Message = LoadPack.StringFormat("Traitement des calculs du PA avec des erreurs ! : " + ctx.Logs.GetUlogInfo().GetLien());
                throw;
            }
        }

    }

}
