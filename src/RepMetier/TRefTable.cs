using System;

namespace RepMetier
{
    /// <summary>
    /// A table of a business class: its name, and what each row of it gets when built (child lists, behaviour).
    /// </summary>
    public class TRefTable
    {
        public class ConstructionEventArgs : EventArgs
        {
            public TClassTable Parent { get; private set; }

            public ConstructionEventArgs(TClassTable Parent)
            {
                this.Parent = Parent;
            }
        }

        public event EventHandler<ConstructionEventArgs> EvConstruction;

        public string Table { get; private set; }

        public TRefTable(string Table)
        {
            this.Table = Table;
        }

        internal void Construction(TClassTable Ligne)
        {
            if (EvConstruction != null)
                EvConstruction(this, new ConstructionEventArgs(Ligne));
        }
    }
}
