namespace TemplateObjet.ParamsControl.TypeParametre
{
    /// <summary>
    /// Options of the gift vouchers; their rounding rule defaults to the one that the current parameters give.
    /// </summary>
    public class OptionsBonCadeaux
    {
        public delegate void GetDefaultArrondiEventHandler(ref Arrondi DefaultArrondi);

        public static event GetDefaultArrondiEventHandler GetDefaultArrondiEvent;
    }
}
