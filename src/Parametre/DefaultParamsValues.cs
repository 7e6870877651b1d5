/*
 * Supplies a fixed fallback implementation of IParamsValues: every typed getter ignores its key
 * and returns a neutral value, and setters and saving discard their input. Only LocalComportement,
 * SystemCache, ProfilCulture and FormatDecimal carry real behaviour, and FormatDecimal reads its
 * decimal size back through the LocalComportement built with this instance.
 */
using System;
using TemplateObjet;
using TemplateObjet.ParamsControl;
using System.Drawing;
using IOLicence;
using LoadResources;
using System.Globalization;
using TemplateObjet.ParamsControl.TypeParametre;

namespace Parametre
{
    public class DefaultParamsValues : IParamsValues
    {
        private LocalComportement _LocalComportement = null;
        private DateTime _LimitDate = DateTime.MaxValue;

        public DefaultParamsValues()
        {
            // LocalComportement receives this instance, which FormatDecimal later reaches again
            // through the LocalComportement property.
            _LocalComportement = new LocalComportement(this);
            SystemCache = new TemplateObjet.SystemCaches.CacheBase();
        }

        /// <summary>
        /// Delegates to LoadPack.CurrentCulture on every read rather than storing a culture.
        /// </summary>
        public CultureInfo ProfilCulture { get { return LoadPack.CurrentCulture; } }
        /// <summary>
        /// Always false; assignments are ignored.
        /// </summary>
        public bool Drafting { get { return false; } set { } }

        public bool GetBool(string Params_Key)
        {
            return false;
        }

        public Color GetColor(string Params_Key)
        {
            return Color.Empty;
        }

        public DateTime GetDateTime(string Params_Key)
        {
            return DateTime.MinValue;
        }

        public decimal GetDecimal(string Params_Key)
        {
            return decimal.Zero;
        }

        public Font GetFont(string Params_Key)
        {
            return null;
        }

        public int GetInt32(string Params_Key)
        {
            return 0;
        }

        public long GetInt64(string Params_Key)
        {
            return 0;
        }

        public string GetString(string Params_Key)
        {
            return "";
        }

        public object GetValue(string Params_Key)
        {
            return null;
        }

        public IOLicence.IOLicence Licence { get { return null; } }

        public string No_Magasin { get { return ""; } set { } }

        public string No_Profil { get { return "16384"; } set { } }

        public string XmlFilter { get { return ""; } }

        public string Username { get { return ""; } }

        public DateTime ValidityDate { get { return DateTime.MaxValue; } }

        /// <summary>
        /// Discards the value, so a later GetValue or typed getter for the same key still returns
        /// its default.
        /// </summary>
        public void SetValue(string Params_Key, object Params_Value)
        {

        }

        public void Sauvegarde(IContexteMetier IContexteMetier)
        {

        }

        public string FormatDecimal(decimal valeur)
        {
            // Builds the format string on each call, e.g. TailleDecimal 2 gives "{0:n2}", so
            // 1234.5 becomes "1,234.50" under an English culture; string.Format uses the current
            // culture, not ProfilCulture.
            return string.Format("{0:n" + LocalComportement.TailleDecimal.ToString() + "}", valeur);
        }


        #region IParamsValues Membres


        public LocalComportement LocalComportement
        {
            get { return _LocalComportement; }
        }

        /// <summary>
        /// Always DateTime.MaxValue, since the field is never reassigned after initialisation.
        /// </summary>
        public DateTime LimitDate
        {
            get { return _LimitDate; }
        }

        #endregion

        #region IParamsValues Membres


        public TokenKind? ProfilToken
        {
            get { return null; }
        }

        #endregion

        #region IParamsValues Membres


        /// <summary>
        /// Get-only auto-property, so it can only be assigned in the constructor.
        /// </summary>
        public TemplateObjet.SystemCaches.CacheBase SystemCache
        {
            get;
        }

        #endregion
    }
}
