namespace VegaControl.Templates
{
    /// <summary>
    /// The standard buttons of the program's windows.
    /// </summary>
    public enum VButtonTemplateType
    {
        Ok,
        Annuler,
        Valider,
        Appliquer,
        Fermer,
        Modifier,
        Selectionner
    }
}
