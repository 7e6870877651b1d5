namespace Listes
{
    /// <summary>
    /// A list with its buttons (create, modify, select...) given to the screens' binders.
    /// </summary>
    public class ListeAvecBouton : BListView
    {
    }
}
