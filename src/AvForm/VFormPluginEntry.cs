using System;
using System.Windows.Forms;
using IOLicence;

namespace AvForm
{
    /// <summary>
    /// A plugin menu entry that opens a form of the given type.
    /// </summary>
    public class VFormPluginEntry : PlugIns.PluginEntry
    {
        public VFormPluginEntry(string TopicAide, string Menu, string Image, Type FormType, CSTRights[] Rights)
            : base(Menu, Rights)
        {
            this.FormType = FormType;
        }

        public Type FormType { get; private set; }

        public override void Execute(Form Owner)
        {
            ((Form)Activator.CreateInstance(FormType)).Show(Owner);
        }
    }
}
