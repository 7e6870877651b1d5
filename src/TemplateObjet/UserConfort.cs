using TemplateObjet.ParamsControl;

namespace TemplateObjet
{
    /// <summary>
    /// The look chosen by the user (his parameters' theme), handed to the windows when it changes.
    /// </summary>
    public class UserConfort
    {
        public UserConfort(IParamsValues Params)
        {
            this.Params = Params;
        }

        public IParamsValues Params { get; private set; }
    }
}
