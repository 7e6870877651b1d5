using System.Threading;

namespace RepGestionBase.Replication
{
    /// <summary>
    /// The identity of a row held in memory, before and after it gets its id in the database.
    /// </summary>
    public class MagicNumber
    {
        private static long _Dernier;

        /// <summary>
        /// The number of the row in memory, unique in the program.
        /// </summary>
        public long Numero { get; private set; }

        /// <summary>
        /// The id of the row in the database, once it is there.
        /// </summary>
        public long? Id { get; set; }

        public MagicNumber()
        {
            Numero = Interlocked.Increment(ref _Dernier);
        }

        public MagicNumber(long Id)
            : this()
        {
            this.Id = Id;
        }

        public override string ToString()
        {
            return Id.HasValue ? Id.Value.ToString() : "#" + Numero;
        }
    }
}
