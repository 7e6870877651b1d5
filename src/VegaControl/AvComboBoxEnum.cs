/*
 * Lists the values of an enum found by its name and shows each one through its description.
 * Setting Enumeration refills Items; OnFormat turns each enum item into its text, which OnDrawItem
 * also reads through GetItemText. Each selection change is passed on as DataChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TemplateObjet;

namespace VegaControl
{
    /// <summary>
    /// A drop-down list of the values of an enum (named by Enumeration), shown by their Description.
    /// </summary>
    public class AvComboBoxEnum : ComboBox
    {
        private string _Enumeration;

        public event EventHandler DataChanged;

        public Color BackColor_ligne1 { get; set; }
        public Color BackColor_ligne2 { get; set; }
        public Color ForeColor_ligne1 { get; set; }
        public Color ForeColor_ligne2 { get; set; }

        /// <summary>
        /// The full name of the enum listed.
        /// </summary>
        public string Enumeration
        {
            get { return _Enumeration; }
            set
            {
                _Enumeration = value;
                Items.Clear();
                // A name that Type.GetType does not find is looked up in this control's assembly;
                // if it is still unknown, the list stays empty, and a type that is not an enum
                // makes Enum.GetValues throw.
                Type t = Type.GetType(value) ?? typeof(AvComboBoxEnum).Assembly.GetType(value);
                if (t != null)
                    foreach (object v in Enum.GetValues(t))
                        Items.Add(v);
            }
        }

        protected override void OnFormat(ListControlConvertEventArgs e)
        {
            base.OnFormat(e);
            if (e.ListItem is Enum)
                e.Value = EnumDescription.ReturnDescription((Enum)e.ListItem);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index is -1 when there is no item to draw; only the background and the focus
            // rectangle are painted then.
            if (e.Index >= 0)
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter);
            e.DrawFocusRectangle();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (DataChanged != null)
                DataChanged(this, e);
        }
    }
}
