namespace Listes
{
    /// <summary>
    /// A list with its buttons (create, modify, ...); GeneListeNonThread builds its lines again at once.
    /// </summary>
    public class ListeAvecBouton : BListView
    {
        public virtual void GeneListeNonThread()
        {
            Rafraichir();
        }
    }
}
