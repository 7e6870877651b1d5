using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PlugIns
{
    /// <summary>
    /// A plugin of the program: a name, a loading priority and the menu entries that it offers.
    /// </summary>
    public abstract class Plugin
    {
        protected abstract string GetName();

        protected abstract int GetPriority();

        protected abstract PluginEntry[] GetEntries();

        public string Name { get { return GetName(); } }

        public PluginEntry[] Entries { get { return GetEntries(); } }

        /// <summary>
        /// Every plugin of the assembly, the lowest priority first.
        /// </summary>
        public static List<Plugin> LoadAll(Assembly Assembly)
        {
            return Assembly.GetTypes()
                .Where(t => typeof(Plugin).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (Plugin)Activator.CreateInstance(t))
                .OrderBy(p => p.GetPriority())
                .ToList();
        }
    }
}
