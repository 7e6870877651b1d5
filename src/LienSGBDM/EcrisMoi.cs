using logger;

namespace LienSGBDM
{
    /// <summary>
    /// Les erreurs de code signalées à l'utilisateur
    /// </summary>
    public static class EcrisMoi
    {
        /// <summary>
        /// Écrit l'erreur dans le journal du contexte et l'envoie à l'écran (exception)
        /// </summary>
        public static void UneErreurDeCode(ContexteFrontEnd ContexteFrontEnd, string Message, object Donnee)
        {
            ContexteFrontEnd.Logs.Warning(Message);
            throw new UEG_Exception(0, Message);
        }
    }
}
