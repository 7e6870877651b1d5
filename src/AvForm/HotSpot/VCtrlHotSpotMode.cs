namespace AvForm.HotSpot
{
    /// <summary>
    /// How a marker is shown: an error, or a message to acknowledge.
    /// </summary>
    public enum VCtrlHotSpotMode
    {
        Erreur,
        Confirm,
    }
}
