using RepGestionBase;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Lit un objet d'une table par les valeurs données (sa méthode Fetch).
    /// </summary>
    public static class DBFindPKMagic
    {
        public static T GetObject<T>(ContexteMetier ContexteMetier, DynamicParameters Parametres) where T : new()
        {
            T o = new T();
            typeof(T).GetMethod("Fetch").Invoke(o, new object[] { ContexteMetier, Parametres });
            return o;
        }
    }
}
