/*
 * Keeps one user's settings in memory, keyed by section and key. They are loaded from an XML file
 * under the local application data folder when the object is built, and the whole file is written
 * again on each SetParam.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// The comfort settings of one user (columns shown, options ticked, ...), kept in a file of the user's profile.
    /// </summary>
    public class UtilisateurParam
    {
        private readonly string _Fichier;
        private readonly Dictionary<string, object> _Valeurs = new Dictionary<string, object>();

        public UtilisateurParam(string Utilisateur)
        {
            _Fichier = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Enterprise", Utilisateur + ".xml");
            // Each value is stored with its type's full name and read back through
            // Convert.ChangeType with the invariant culture.
            if (File.Exists(_Fichier))
                foreach (XElement e in XDocument.Load(_Fichier).Root.Elements("param"))
                    _Valeurs[(string)e.Attribute("cle")] = Convert.ChangeType(e.Value, Type.GetType((string)e.Attribute("type")), CultureInfo.InvariantCulture);
        }

        public object GetParam(string Section, string Cle, object Defaut)
        {
            object v;
            // A key that was never set returns Defaut.
            return _Valeurs.TryGetValue(Section + "|" + Cle, out v) ? v : Defaut;
        }

        public void SetParam(string Section, string Cle, object Valeur)
        {
            _Valeurs[Section + "|" + Cle] = Valeur;
            // The file is rebuilt from every value, not only the changed one.
            XElement racine = new XElement("params");
            foreach (KeyValuePair<string, object> kv in _Valeurs)
                racine.Add(new XElement("param", new XAttribute("cle", kv.Key), new XAttribute("type", kv.Value.GetType().FullName),
                    Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            // Creates the folder if it does not exist yet, as on the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(_Fichier));
            racine.Save(_Fichier);
        }
    }
}
