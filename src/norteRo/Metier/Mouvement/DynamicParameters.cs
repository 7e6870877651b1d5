using System;
using System.Collections.Generic;
using System.Data;

namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Les valeurs qui choisissent une ligne d'une table : colonne, type et valeur.
    /// </summary>
    public class DynamicParameters : IDisposable
    {
        public readonly List<KeyValuePair<string, object>> Valeurs = new List<KeyValuePair<string, object>>();

        public void Add(string Colonne, DbType DbType, object Valeur)
        {
            Valeurs.Add(new KeyValuePair<string, object>(Colonne, Valeur));
        }

        public void Dispose()
        {
            Valeurs.Clear();
        }
    }
}
