/*
 * Lets a ULog be turned into its ULogInfo with an extension call.
 */
using logger;

namespace TemplateObjet.API
{
    public static class SUlogInfo
    {
        public static ULogInfo GetUlogInfo(this ULog Log)
        {
            return new ULogInfo(Log);
        }
    }
}
