using TemplateObjet.API;

namespace Libs
{
    /// <summary>
    /// Settings of the program as a whole: the days on which its stores open.
    /// </summary>
    public static class Globales
    {
        public static FormatDate.JourBase CurrentTypeMagasin = FormatDate.JourBase.Ouvrable | FormatDate.JourBase.Dimanche;
    }
}
