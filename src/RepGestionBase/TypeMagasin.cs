using System;

namespace RepGestionBase
{
    /// <summary>
    /// The kinds of the stores, read from the database of a context.
    /// </summary>
    public class TypeMagasin
    {
        private readonly ContexteMetier _ContexteMetier;

        public TypeMagasin(ContexteMetier ContexteMetier)
        {
            _ContexteMetier = ContexteMetier;
        }

        /// <summary>
        /// Whether the store of the given code is a central store (magasin.centrale).
        /// </summary>
        public bool IsMagasinCentral(tlDefCentrale Info)
        {
            return Info.Magasin != null && Convert.ToBoolean(_ContexteMetier.SqlQueryValue("SELECT COALESCE(bool_or(centrale), false) FROM magasin WHERE code_magasin = @p0", (int)Info.Magasin.Value));
        }
    }
}
