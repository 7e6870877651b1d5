using System.Collections;
using System.Collections.Generic;

namespace RepGestionBase.Replication
{
    /// <summary>
    /// A batch of instructions, applied by the replication server in their order, all or none.
    /// </summary>
    public class Instructions : IEnumerable<Instruction>
    {
        private readonly List<Instruction> _Liste = new List<Instruction>();

        public int Count { get { return _Liste.Count; } }

        public void Add(Instruction Instruction)
        {
            _Liste.Add(Instruction);
        }

        /// <summary>
        /// Adds a write given as SQL text.
        /// </summary>
        public void Add(string Sql)
        {
            _Liste.Add(new InstructionSQL(Sql));
        }

        public void Add(Instructions Instructions)
        {
            _Liste.AddRange(Instructions._Liste);
        }

        public void AddRange(IEnumerable<Instruction> Instructions)
        {
            _Liste.AddRange(Instructions);
        }

        public IEnumerator<Instruction> GetEnumerator() { return _Liste.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _Liste.GetEnumerator(); }
    }
}
