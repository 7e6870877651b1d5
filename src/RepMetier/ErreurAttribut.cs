using System;

namespace RepMetier
{
    /// <summary>
    /// The texts of the error codes returned by a ListCheckData, one "code : text" a line.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ErreurAttribut : Attribute
    {
        public string Erreurs { get; private set; }

        public ErreurAttribut(string Erreurs)
        {
            this.Erreurs = Erreurs;
        }
    }
}
