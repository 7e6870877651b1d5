/*
 * Builds the HTML body of a scheduled job's message. The body holds a greeting, an explanation, a
 * heading for the list of generated adjustment vouchers, the content that
 * MetierEntrer.AjustementDefectueux appends to the same StringBuilder, and a signature. The
 * parameter class carries no settings.
 */
using System;
using System.Text;
using LoadResources;
using norteRo.Metier.Mouvement;
using ralrifen_Systeme.Utilitaire;
using static RepCommon.Constantes;
using RepGestionBase;
using TemplateObjet;

namespace norteRo.Utilitaire
{
    public class ParametreDefectueux : SerializableXml<ParametreDefectueux>
    {
        public ParametreDefectueux() { }

    }

    public class TacheCronGDefectueux : CronTacheWithArgs<ParametreDefectueux>
    {
        protected override void Run(ContexteReplicateur ctx, CronTache.CronTacheRunOutArgs OutArgs)
        {
            OutArgs.IsError = false;
            try
            {
                StringBuilder nb = new StringBuilder();

                nb.AppendLine(@"<p class=""hello"">");
                nb.AppendLine(LoadPack.Translate("Bonjour,"));
                nb.AppendLine("</p>");

                nb.AppendLine("<p>");
                nb.AppendLine(LoadPack.StringFormat("Vous recevez ce message car vous êtes marqué comme étant le destinataire d'une tâche automatisée {0} consistant à produire un export de données.", LoadPack.ProductName));
                nb.AppendLine("</p>");

                nb.AppendLine(LoadPack.Translate("Voici la liste des bons d'ajustements générés"));

                // AjustementDefectueux writes the list itself into nb, so it lands between the
                // heading above and the closing paragraphs below.
                MetierEntrer.AjustementDefectueux(ctx, nb);


                nb.AppendLine("<p>");
                nb.AppendLine("</p>");

                nb.AppendLine(@"<p class=""sign"">");
                nb.AppendLine(LoadPack.Translate("Le robot de tâches automatisées."));
                nb.AppendLine("</p>");

                OutArgs.Message = nb.ToString();
            }
            catch (Exception ex)
            {
                // IsError is set before rethrowing and Message is left unset, so a failed run
                // reports no partial body.
                OutArgs.IsError = true;
                throw;
            }
        }
    }
}
