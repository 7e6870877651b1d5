using piu_iCatalog.GestionCdes;

namespace iCatalog.welcome
{
    /// <summary>
    /// The conversion to the Welcome site (chosen as the site -1): the same copy as to a PrestaShop site, to the base
    /// named by the setting BaseWelcome (by default the program's base name + "_welcome").
    /// </summary>
    public class WelcomeToIPSWebsiteConvertor : PrestaShopConvertor
    {
        public WelcomeToIPSWebsiteConvertor()
            : base(-1, "BaseWelcome", "_welcome")
        {
        }
    }
}
