namespace LienSGBDM
{
    /// <summary>
    /// The link to the replication server: the current user's rights.
    /// </summary>
    public class Replicateur
    {
        public readonly IOLicence.Rights CurrentRights = new IOLicence.Rights();
    }
}
