/*
 * Options whose count IOLicence.GetOptionNb returns, which is zero for each.
 */
namespace IOLicence
{
    public enum IOLicenceOptions
    {
        staticWeb,
    }
}
