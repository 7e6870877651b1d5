/*
 * Describes the parameter store of the current user and store. Typed getters read a value by key,
 * SetValue changes one and Sauvegarde writes them through a business context. It also exposes the
 * culture, licence, token, dates, local settings and system cache.
 */
using System;
using System.Drawing;
using System.Globalization;
using TemplateObjet.SystemCaches;

namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// The parameters of the current user and store, read by key.
    /// </summary>
    public interface IParamsValues
    {
        CultureInfo ProfilCulture { get; }
        bool Drafting { get; set; }
        bool GetBool(string Params_Key);
        Color GetColor(string Params_Key);
        DateTime GetDateTime(string Params_Key);
        decimal GetDecimal(string Params_Key);
        Font GetFont(string Params_Key);
        int GetInt32(string Params_Key);
        long GetInt64(string Params_Key);
        string GetString(string Params_Key);
        /// <summary>
        /// LocalComportement takes a null from here as a parameter not set, and then uses its
        /// default instead of the typed getter.
        /// </summary>
        object GetValue(string Params_Key);
        IOLicence.IOLicence Licence { get; }
        string No_Magasin { get; set; }
        string No_Profil { get; set; }
        string XmlFilter { get; }
        string Username { get; }
        DateTime ValidityDate { get; }
        void SetValue(string Params_Key, object Params_Value);
        void Sauvegarde(IContexteMetier IContexteMetier);
        string FormatDecimal(decimal valeur);
        LocalComportement LocalComportement { get; }
        DateTime LimitDate { get; }
        IOLicence.TokenKind? ProfilToken { get; }
        CacheBase SystemCache { get; }
    }
}
