/*
 * Keeps one user's parameters as invariant text, loaded once from the parametre table and falling
 * back to the inherited defaults for keys with no value. The typed getters parse the text that
 * SetValue produced, so each Get method must read the same form that SetValue writes for that
 * type. SetValue changes only memory and marks the key. Sauvegarde then turns every marked key
 * into an update of its known row, or an insert of a new row, and sends them as one batch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using LienSGBDM;
using RepGestionBase;
using RepGestionBase.Replication;
using TemplateObjet;
using TemplateObjet.ParamsControl;

namespace Parametre
{
    /// <summary>
    /// The parameters of a user kept in the database (table parametre, one row per key, the value as invariant text);
    /// the keys never set answer as DefaultParamsValues does.
    /// </summary>
    public class ParamsValues : DefaultParamsValues, IParamsValues
    {
        private readonly string _Username;
        /// <summary>
        /// Current text of every loaded or set key; a null entry counts as unset.
        /// </summary>
        private readonly Dictionary<string, string> _Valeurs = new Dictionary<string, string>();
        /// <summary>
        /// Row of each key already in parametre, used by Sauvegarde to choose between an update and
        /// an insert.
        /// </summary>
        private readonly Dictionary<string, MagicNumber> _Lignes = new Dictionary<string, MagicNumber>();
        /// <summary>
        /// Keys set since the load or the last save.
        /// </summary>
        private readonly HashSet<string> _Modifiees = new HashSet<string>();

        /// <summary>
        /// Loads the parameters of the user from the program's database.
        /// </summary>
        public ParamsValues(string Username)
        {
            _Username = Username;
            // Only this user's rows; if two rows share a key, the one read later wins in both
            // dictionaries.
            foreach (Dictionary<string, object> d in RequeteSQL.Lire("SELECT no_parametre, cle, valeur FROM parametre WHERE utilisateur = @p0", Username))
            {
                _Valeurs[(string)d["cle"]] = (string)d["valeur"];
                _Lignes[(string)d["cle"]] = new MagicNumber((long)d["no_parametre"]);
            }
        }

        public new string Username { get { return _Username; } }

        private bool _Lire(string Params_Key, out string Valeur)
        {
            // A key stored as null, as SetValue(null) leaves it, falls back to the default just
            // like an absent key.
            return _Valeurs.TryGetValue(Params_Key, out Valeur) && Valeur != null;
        }

        public new bool GetBool(string Params_Key)
        {
            string v;
            // bool.Parse accepts the "True"/"False" text that Convert.ToString writes; text that
            // does not parse throws FormatException rather than falling back to the default.
            return _Lire(Params_Key, out v) ? bool.Parse(v) : base.GetBool(Params_Key);
        }

        public new Color GetColor(string Params_Key)
        {
            string v;
            return _Lire(Params_Key, out v) ? ColorTranslator.FromHtml(v) : base.GetColor(Params_Key);
        }

        public new DateTime GetDateTime(string Params_Key)
        {
            string v;
            // Reads the round-trip "o" text that SetValue writes for a DateTime.
            return _Lire(Params_Key, out v) ? DateTime.Parse(v, CultureInfo.InvariantCulture) : base.GetDateTime(Params_Key);
        }

        public new decimal GetDecimal(string Params_Key)
        {
            string v;
            return _Lire(Params_Key, out v) ? decimal.Parse(v, CultureInfo.InvariantCulture) : base.GetDecimal(Params_Key);
        }

        public new Font GetFont(string Params_Key)
        {
            string v;
            return _Lire(Params_Key, out v) ? (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(v) : base.GetFont(Params_Key);
        }

        public new int GetInt32(string Params_Key)
        {
            string v;
            return _Lire(Params_Key, out v) ? int.Parse(v, CultureInfo.InvariantCulture) : base.GetInt32(Params_Key);
        }

        public new long GetInt64(string Params_Key)
        {
            string v;
            return _Lire(Params_Key, out v) ? long.Parse(v, CultureInfo.InvariantCulture) : base.GetInt64(Params_Key);
        }

        public new string GetString(string Params_Key)
        {
            string v;
            return _Lire(Params_Key, out v) ? v : base.GetString(Params_Key);
        }

        public new object GetValue(string Params_Key)
        {
            string v;
            // A set key returns its stored text, not a typed value.
            return _Lire(Params_Key, out v) ? v : base.GetValue(Params_Key);
        }

        /// <summary>
        /// Sets the value of a key in memory; Sauvegarde writes it.
        /// </summary>
        public new void SetValue(string Params_Key, object Params_Value)
        {
            string v;
            // Color, Font and DateTime get text forms that the matching getters read back; any
            // other value, e.g. 2.5m, becomes "2.5" through the invariant culture, whatever the
            // current culture is.
            if (Params_Value == null)
                v = null;
            else if (Params_Value is Color)
                v = ColorTranslator.ToHtml((Color)Params_Value);
            else if (Params_Value is Font)
                v = TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(Params_Value);
            else if (Params_Value is DateTime)
                v = ((DateTime)Params_Value).ToString("o", CultureInfo.InvariantCulture);
            else
                v = Convert.ToString(Params_Value, CultureInfo.InvariantCulture);
            _Valeurs[Params_Key] = v;
            // The key is marked even when the value is unchanged, so it will still be written.
            _Modifiees.Add(Params_Key);
        }

        /// <summary>
        /// Writes the values set since the load or the last save, through the replication server.
        /// </summary>
        public new void Sauvegarde(IContexteMetier IContexteMetier)
        {
            Instructions l = new Instructions();
            // A key set several times is written once, with its last value.
            foreach (string cle in _Modifiees)
            {
                MagicNumber ligne;
                if (_Lignes.TryGetValue(cle, out ligne))
                    l.Add(new InstructionUpdate("parametre", new Field[] { new Field("valeur", _Valeurs[cle] ?? Field.Nil) }, ligne));
                else
                {
                    // Keeping the new row's MagicNumber makes a later save of the same key an
                    // update instead of a second insert.
                    _Lignes[cle] = ligne = new MagicNumber();
                    l.Add(new InstructionInsert("parametre", ligne, new Field("utilisateur", _Username), new Field("cle", cle),
                        new Field("valeur", _Valeurs[cle] ?? Field.Nil)));
                }
            }
            ((ContexteMetier)IContexteMetier).SendToReplicateur(l);
            // The marks are cleared only once the send has returned.
            _Modifiees.Clear();
        }
    }
}
