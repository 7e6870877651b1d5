namespace IOLicence
{
    /// <summary>
    /// The licence of the installation. The program holds no licence key, so no option is granted.
    /// </summary>
    public class IOLicence
    {
        public int GetOptionNb(IOLicenceOptions Option)
        {
            return 0;
        }
    }
}
