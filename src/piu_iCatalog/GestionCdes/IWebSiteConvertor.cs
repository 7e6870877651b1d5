namespace piu_iCatalog.GestionCdes
{
    /// <summary>
    /// The conversion of a website to the base of another site program: the publications of the site are copied
    /// there where they do not exist yet, then a report file tells what was done.
    /// </summary>
    public interface IWebSiteConvertor
    {
        /// <summary>
        /// Whether the base of the other program answers.
        /// </summary>
        bool TestDBConnection();

        string NickCustomer { set; }
        string PasswordCustomer { set; }

        /// <summary>
        /// Checks the customer's account on the other program; throws when it is refused.
        /// </summary>
        void TestConnection();

        void Convert();

        void WriteRapportFile();
    }
}
