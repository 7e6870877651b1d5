using System.Drawing;

namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// The colours of the user's theme.
    /// </summary>
    public class Theme
    {
        public Color ParamsCouleurImportant2 = Color.Red;
        public Color ParamsCouleurGrille = Color.DimGray;
    }
}
