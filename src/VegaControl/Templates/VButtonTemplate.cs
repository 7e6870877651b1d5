using LoadResources;

namespace VegaControl.Templates
{
    /// <summary>
    /// A standard button: its template gives its text and size.
    /// </summary>
    public class VButtonTemplate : VButton
    {
        private VButtonTemplateType _ButtonTemplate;

        public VButtonTemplateType ButtonTemplate
        {
            get { return _ButtonTemplate; }
            set
            {
                _ButtonTemplate = value;
                Text = LoadPack.Translate(value == VButtonTemplateType.Selectionner ? "Sélectionner" : value.ToString());
                Size = new System.Drawing.Size(90, 23);
            }
        }
    }
}
