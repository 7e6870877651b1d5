using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PlugIns.Addons
{
    /// <summary>
    /// A behaviour that a plugin gives to a screen of the program: not a menu entry, the main window keeps it in
    /// Comportements and each window of the type Type gets it (Appliquer) when it opens.
    /// </summary>
    public class PluginComportement : PluginEntry
    {
        /// <summary>
        /// The behaviours of the plugins loaded by the main window.
        /// </summary>
        public static readonly List<PluginComportement> Comportements = new List<PluginComportement>();

        public PluginComportement(string Menu, Type Type)
            : base(Menu, null)
        {
            this.Type = Type;
        }

        /// <summary>
        /// The screens that get the behaviour.
        /// </summary>
        public Type Type { get; private set; }

        public override void Execute(Form Owner)
        {
        }

        /// <summary>
        /// Gives the behaviour to a screen that opens.
        /// </summary>
        public virtual void Appliquer(Form Ecran)
        {
        }
    }
}
