#region Using Directives

using System;
using System.Windows.Forms;
using PlugIns.Addons;

#endregion

namespace LectureCodeBarres
{
    public class PluginLectureCode : PluginComportement
    {
        public PluginLectureCode(Type Type)
            : base(string.Empty, Type)
        {
        }

        /// <summary>
        /// The screen gets the barcode reader: what is typed (or scanned) while the focus is not in a text field goes
        /// to the screen's code field, whose Return starts the search.
        /// </summary>
        public override void Appliquer(Form Ecran)
        {
            ControlCode champ = Champ(Ecran);
            if (champ == null)
                return;
            Ecran.KeyPreview = true;
            Ecran.KeyPress += (s, e) =>
            {
                if (Ecran.ActiveControl is TextBoxBase || char.IsControl(e.KeyChar))
                    return;
                champ.Focus();
                champ.AppendText(e.KeyChar.ToString());
                e.Handled = true;
            };
        }

        private static ControlCode Champ(Control Parent)
        {
            foreach (Control c in Parent.Controls)
            {
                ControlCode t = c as ControlCode ?? Champ(c);
                if (t != null)
                    return t;
            }
            return null;
        }
    }
}
