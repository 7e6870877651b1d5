namespace Browse
{
    /// <summary>
    /// A column of a search list bound to a field of its query (ChampSQL).
    /// </summary>
    public class BrowseColumnHeader : Listes.BColumnHeader
    {
        public string ChampSQL { get; set; }
        public bool AutoGt { get; set; }
    }
}
