namespace piu_iCatalog.Parametrage.PaymentsConfig
{
    /// <summary>
    /// The payment settings of a website (si_site.payments_config): its payment services.
    /// </summary>
    public class PaymentsConfiguration : TemplateObjet.SerializableXml<PaymentsConfiguration>
    {
        public PayboxConfig PAYBOX = new PayboxConfig();
    }
}
