using TemplateObjet;

namespace ralrifen_Systeme.Utilitaire
{
    /// <summary>
    /// A scheduled task with its arguments, read from XML.
    /// </summary>
    public abstract class CronTacheWithArgs<T> : CronTache where T : SerializableXml<T>, new()
    {
        protected T _Configuration = new T();

        public override void ChargerArguments(string Xml)
        {
            _Configuration = SerializableXml<T>.LoadFromXML(Xml);
        }
    }
}
