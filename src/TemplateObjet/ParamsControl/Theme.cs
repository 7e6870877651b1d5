using System.Drawing;

namespace TemplateObjet.ParamsControl
{
    /// <summary>
    /// The colours of the user's theme (read as the settings of LocalComportement are).
    /// </summary>
    public class Theme
    {
        private readonly LocalComportement _Local;

        public Theme(LocalComportement Local)
        {
            _Local = Local;
        }

        public Color ParamsCouleurImportant2 { get { return _Local.Lire(Color.Red, _Local.Owner.GetColor); } set { _Local.Fixer(value); } }
        public Color ParamsCouleurGrille { get { return _Local.Lire(Color.DimGray, _Local.Owner.GetColor); } set { _Local.Fixer(value); } }
    }
}
