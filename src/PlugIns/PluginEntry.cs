using System.Windows.Forms;
using IOLicence;

namespace PlugIns
{
    /// <summary>
    /// A menu entry of a plugin: its path in the main menu (segments joined with "|") and the licence rights it needs.
    /// </summary>
    public abstract class PluginEntry
    {
        protected PluginEntry(string Menu, CSTRights[] Rights)
        {
            this.Menu = Menu;
            this.Rights = Rights ?? new CSTRights[0];
        }

        public string Menu { get; private set; }

        public CSTRights[] Rights { get; private set; }

        /// <summary>
        /// Runs the entry from the main window.
        /// </summary>
        public abstract void Execute(Form Owner);
    }
}
