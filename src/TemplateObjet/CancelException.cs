using System;

namespace TemplateObjet
{
    /// <summary>
    /// Thrown by CancelCheck when the user stopped a task.
    /// </summary>
    public class CancelException : Exception
    {
        public CancelException()
            : base("Traitement annulé")
        {
        }
    }
}
