namespace piu_iCatalog.Parametres
{
    /// <summary>
    /// The extended settings of a website (si_site.extended_config): the PrestaShop site it converts to.
    /// </summary>
    public class SiteExtendedConfig : TemplateObjet.SerializableXml<SiteExtendedConfig>
    {
        public string ConvertToPrestaShopId;
    }
}
