-- Stand-in for the database of the Welcome site (the website -1, not rebuilt here): its conversion
-- (iCatalog.welcome.WelcomeToIPSWebsiteConvertor) reads and writes the same tables as that to a PrestaShop site.
\ir ../PrestaShop/prestashop.sql
