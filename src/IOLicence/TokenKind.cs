/*
 * Profile token kinds, read through Replicateur.Utilisateur.ProfilToken, which may be null.
 */
namespace IOLicence
{
    public enum TokenKind
    {
        Priretro,
    }
}
