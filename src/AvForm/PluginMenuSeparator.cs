using System.Windows.Forms;
using IOLicence;

namespace AvForm
{
    /// <summary>
    /// A separator put at the end of a menu path, shown when its rights are granted.
    /// </summary>
    public class PluginMenuSeparator : PlugIns.PluginEntry
    {
        public PluginMenuSeparator(string Menu, CSTRights[] Rights)
            : base(Menu, Rights)
        {
        }

        public override void Execute(Form Owner)
        {
        }
    }
}
