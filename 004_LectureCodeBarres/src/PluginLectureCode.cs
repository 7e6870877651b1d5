#region Using Directives

using System;
using PlugIns.Addons;

#endregion

namespace LectureCodeBarres
{
    public class PluginLectureCode : PluginComportement
    {
        public PluginLectureCode(Type Type)
            : base(string.Empty, Type)
        {
        }
    }
}
