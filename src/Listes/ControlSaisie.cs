using System;

namespace Listes
{
    /// <summary>
    /// The editor of a list's cell: a text box whose Donnee is the value typed.
    /// </summary>
    public class ControlSaisie : VegaControl.VTextBox
    {
        public virtual object Donnee
        {
            get { return Text; }
            set { Text = Convert.ToString(value); }
        }
    }
}
