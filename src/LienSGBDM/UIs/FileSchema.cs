using System.ComponentModel;

namespace LienSGBDM.UIs
{
    /// <summary>
    /// The table of the database that the fields of a window stand for.
    /// </summary>
    public class FileSchema : Component
    {
        public FileSchema()
        {
        }

        public FileSchema(IContainer Container)
        {
            Container.Add(this);
        }

        public string Table { get; set; }
    }
}
