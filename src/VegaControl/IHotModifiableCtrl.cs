namespace VegaControl
{
    /// <summary>
    /// A modifiable control that an error marker can point at so that the user corrects it.
    /// </summary>
    public interface IHotModifiableCtrl : IModifiableCtrl
    {
        void SelectToCorrect();
    }
}
