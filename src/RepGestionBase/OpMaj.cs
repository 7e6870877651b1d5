namespace RepGestionBase
{
    /// <summary>
    /// État de mise à jour d'un bon (maj) : ajouté, modifié, validé ou annulé.
    /// </summary>
    public enum OpMaj
    {
        Ajout,
        Modification,
        Valide,
        Annulation
    }
}
