namespace Listes
{
    /// <summary>
    /// Told about a list's lines being built.
    /// </summary>
    public delegate void EventBrowse(object sender, EventBrowseArgs e);
}
