using System.IO;
using System.Xml.Serialization;

namespace TemplateObjet
{
    /// <summary>
    /// An object written to and read from XML through its public fields and properties.
    /// </summary>
    public class SerializableXml<T> : ISerializableXml where T : SerializableXml<T>, new()
    {
        public string ToXml()
        {
            using (StringWriter w = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(w, this);
                return w.ToString();
            }
        }

        public static T LoadFromXML(string Xml)
        {
            using (StringReader r = new StringReader(Xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(r);
        }
    }
}
