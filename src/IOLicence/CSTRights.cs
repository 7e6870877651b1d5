/*
 * Rights that Rights and AccesUsers.IsValidate look up for the connected user.
 */
namespace IOLicence
{
    public enum CSTRights
    {
        Ecran_ChiffreAffaire,
        ModifierObjectifs,
        droit_Objectif_Modif_Vendeur,
        U_MODIFIERFACTURE,
        U_OUVRIRTIROIR,
        U_OUVRIRTIROIRSUPERVISEUR,
    }
}
