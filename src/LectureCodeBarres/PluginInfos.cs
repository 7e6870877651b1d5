using PlugIns;

namespace LectureCodeBarres
{
    /// <summary>
    /// The part's plugin: the sales window gets the barcode reader.
    /// </summary>
    public class PluginInfos : Plugin
    {
        protected override string GetName()
        {
            return "LectureCodeBarres";
        }

        protected override int GetPriority()
        {
            return 1;
        }

        protected override PluginEntry[] GetEntries()
        {
            return new PluginEntry[] { new PluginLectureCode(typeof(Ventes.FenetreVenteNF525)) };
        }
    }
}
