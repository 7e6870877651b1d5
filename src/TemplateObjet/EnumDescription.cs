using System;
using System.ComponentModel;

namespace TemplateObjet
{
    /// <summary>
    /// The descriptions of enum values.
    /// </summary>
    public static class EnumDescription
    {
        /// <summary>
        /// The Description attribute of the value, else its name.
        /// </summary>
        public static string ReturnDescription(Enum Valeur)
        {
            object[] d = Valeur.GetType().GetField(Valeur.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return d.Length > 0 ? ((DescriptionAttribute)d[0]).Description : Valeur.ToString();
        }
    }
}
