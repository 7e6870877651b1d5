namespace norteRo.Metier.Mouvement
{
    /// <summary>
    /// Résultat de la mise à jour d'un fichier lu par les bars (maj des ent*bar et *code).
    /// </summary>
    public enum ResultMAJ
    {
        NonEffectuer,
        Erreur,
        TermineOk
    }
}
