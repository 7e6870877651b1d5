using System;
using TemplateObjet;
using TemplateObjet.API;
using TemplateObjet.ParamsControl;

namespace RepCommon
{
    /// <summary>
    /// The procedures that write the program's values (lists' cells, messages) from the values read.
    /// </summary>
    public static class ProcedureFormatage
    {
        /// <summary>
        /// The name of the weekday of a date.
        /// </summary>
        public static string PJourSemaine(IParamsValues UserParams, IDonneeTransform IDonneeTransform, params object[] Reader)
        {
            return ((DateTime)Reader[0]).ToString("dddd", LoadResources.LoadPack.CurrentCulture);
        }

        /// <summary>
        /// An enum value as its description.
        /// </summary>
        public static string PEnum(IParamsValues UserParams, IDonneeTransform IDonneeTransform, params object[] Reader)
        {
            return EnumDescription.ReturnDescription((Enum)Reader[0]);
        }

        /// <summary>
        /// The code of a document (its number).
        /// </summary>
        public static string PCode(IParamsValues UserParams, IDonneeTransform IDonneeTransform, params object[] Reader)
        {
            return Convert.ToString(Reader[0], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The number of a sale's ticket.
        /// </summary>
        public static string PFormatNF525DocumentTicket(IParamsValues UserParams, IDonneeTransform IDonneeTransform, params object[] Reader)
        {
            return string.Format("{0:D8}", Convert.ToInt64(Reader[0]));
        }

        /// <summary>
        /// A store: code, name, (town, company).
        /// </summary>
        public static string PMagasin(IParamsValues UserParams, IDonneeTransform IDonneeTransform, params object[] Reader)
        {
            string lieu = FormatString.SansChaineVide(Convert.ToString(Reader[2]), Convert.ToString(Reader[3]));
            return string.Format("{0} {1}", Reader[0], Convert.ToString(Reader[1]).Trim()) + (lieu != "" ? " (" + lieu + ")" : "");
        }

        /// <summary>
        /// A member: name in upper case, first name.
        /// </summary>
        public static string PMembre(IParamsValues UserParams, IDonneeTransform IDonneeTransform, params object[] Reader)
        {
            return FormatString.SansChaineVide(Convert.ToString(Reader[0]).ToUpper(), FormatString.Style(Convert.ToString(Reader[1])));
        }

        /// <summary>
        /// A sub-family: code - label.
        /// </summary>
        public static string PSousFamille(IParamsValues UserParams, IDonneeTransform IDonneeTransform, params object[] Reader)
        {
            return string.Format("{0} - {1}", Reader[0], FormatString.Style(Convert.ToString(Reader[1])));
        }

        /// <summary>
        /// A seller: code, name in upper case, first name.
        /// </summary>
        public static string NomVendeur(IParamsValues UserParams, IDonneeTransform IDonneeTransform, params object[] Reader)
        {
            return FormatString.SansChaineVide(Convert.ToString(Reader[0]), Convert.ToString(Reader[1]).ToUpper(), FormatString.Style(Convert.ToString(Reader[2])));
        }
    }
}
