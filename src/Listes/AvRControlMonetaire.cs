using System;
using System.Globalization;

namespace Listes
{
    /// <summary>
    /// The editor of an amount: Donnee is { amount, currency symbol }, the symbol kept from the value edited.
    /// </summary>
    public class AvRControlMonetaire : ControlSaisie
    {
        private object _Symbole = "";

        public override object Donnee
        {
            get
            {
                decimal v;
                if (!decimal.TryParse(Text.Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out v))
                    decimal.TryParse(Text.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out v);
                return new object[] { v, _Symbole };
            }
            set
            {
                object[] valeurs = value as object[] ?? new object[] { value };
                _Symbole = valeurs.Length > 1 ? valeurs[1] : "";
                Text = Convert.ToDecimal(valeurs.Length > 0 ? valeurs[0] : 0).ToString("0.##");
            }
        }
    }
}
