using System;
using System.Collections.Generic;

namespace InfosReaders
{
    /// <summary>
    /// Records read from the database, found by their number.
    /// </summary>
    public class InfosReaderCollection<T> : List<T> where T : class
    {
        private readonly Func<T, string> _No;

        public InfosReaderCollection(Func<T, string> No)
        {
            _No = No;
        }

        public T GetByNo(string No)
        {
            return Find(r => _No(r) == No);
        }
    }
}
