using System;
using System.Windows.Forms;

namespace PlugIns.Addons
{
    public class PluginComportement : PluginEntry
    {
        public PluginComportement(string Menu, Type Type)
            : base(Menu, null)
        {
            this.Type = Type;
        }

        public Type Type { get; private set; }

        public override void Execute(Form Owner)
        {
        }
    }
}
