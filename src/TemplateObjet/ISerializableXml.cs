namespace TemplateObjet
{
    /// <summary>
    /// An object that writes itself as XML.
    /// </summary>
    public interface ISerializableXml
    {
        string ToXml();
    }
}
