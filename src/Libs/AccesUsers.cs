namespace Libs
{
    /// <summary>
    /// The rights of the user connected.
    /// </summary>
    public static class AccesUsers
    {
        public static bool IsValidate(IOLicence.CSTRights Droit)
        {
            return LienSGBDM.SGBDM.Replicateur.CurrentRights[Droit];
        }
    }
}
