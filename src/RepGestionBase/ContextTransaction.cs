namespace RepGestionBase
{
    /// <summary>
    /// The transaction a business class opened on its context.
    /// </summary>
    public class ContextTransaction
    {
        public InterContexteTransaction InterContexteTransaction { get; private set; }

        public ContextTransaction(InterContexteTransaction InterContexteTransaction)
        {
            this.InterContexteTransaction = InterContexteTransaction;
        }
    }
}
