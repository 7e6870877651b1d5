namespace VegaControl
{
    /// <summary>
    /// A control that edits a value and tells when it changes.
    /// </summary>
    public interface IModifiableCtrl
    {
        /// <summary>
        /// Raises the control's DataChanged event.
        /// </summary>
        void OnDataChanged();
    }
}
