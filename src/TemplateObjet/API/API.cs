using System.Globalization;

namespace TemplateObjet.API
{
    /// <summary>
    /// Helpers of the programming interface.
    /// </summary>
    public static class API
    {
        /// <summary>
        /// The text formatted with the arguments, numbers and dates written as SQL and files read them.
        /// </summary>
        public static string StringFormat(string Format, params object[] Args)
        {
            return string.Format(CultureInfo.InvariantCulture, Format, Args);
        }
    }
}
