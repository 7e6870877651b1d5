using System;
using System.Windows.Forms;
using Listes;
using TemplateObjet;

namespace AvTextBox
{
    /// <summary>
    /// A list of the values of an enum (named by Enumeration, "Namespace.Type, Assembly"), one a line with its
    /// description; the first is selected. A double click presses DoubleClic.
    /// </summary>
    public class AvListEnum : BListView
    {
        private Type _Type;
        private object _SelectedItem;

        public bool ColumnMove { get; set; }
        public IButtonControl DoubleClic { get; set; }
        public bool GrillVertical { get; set; }
        public bool HeaderCliquable { get; set; }
        public bool HeaderVisible { get; set; }
        public bool MenuSauve { get; set; }
        public bool SauveColList { get; set; }

        public AvListEnum()
        {
            SelectedIndexChanged += delegate { _SelectedItem = SelectValide() ? ChampDeReference : null; };
        }

        /// <summary>
        /// The enum listed, by its full name (the assembly part is not needed: the type is looked for in every loaded assembly)
        /// </summary>
        public string Enumeration
        {
            get { return _Type == null ? "" : _Type.FullName; }
            set
            {
                _Type = null;
                string nom = (value ?? "").Split(',')[0].Trim();
                if (nom != "")
                    foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                        if ((_Type = a.GetType(nom)) != null)
                            break;
                Columns.Clear();
                Items.Clear();
                if (_Type == null)
                    return;
                Columns.Add(new BColumnHeader { Text = _Type.Name, Width = Math.Max(100, Width - 20) });
                if (!HeaderVisible)
                    TailleHeader = 0;
                foreach (Enum v in Enum.GetValues(_Type))
                {
                    BListViewItem l = new BListViewItem(2);
                    l.data[0].donnee = EnumDescription.ReturnDescription(v);
                    l.data[1].donnee = v;
                    Items.Add(l);
                }
                Rafraichir();
                SelectedIndex = 0;
                _SelectedItem = ChampDeReference;
            }
        }

        /// <summary>
        /// The value of the selected line (choosing a value selects its line)
        /// </summary>
        public object SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                for (int i = 0; i < Items.Count; i++)
                    if (Equals(Items[i].data[Columns.Count].donnee, value))
                    {
                        SelectedIndex = i;
                        return;
                    }
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (DoubleClic != null && SelectValide())
                DoubleClic.PerformClick();
        }
    }
}
