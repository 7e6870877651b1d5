namespace piu_iCatalog.Parametrage.PaymentsConfig
{
    /// <summary>
    /// The settings of the PAYBOX payment service: the HMAC key that signs the site's payment requests.
    /// </summary>
    public class PayboxConfig
    {
        public string HMAC;
    }
}
