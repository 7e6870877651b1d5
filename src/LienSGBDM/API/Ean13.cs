namespace LienSGBDM.API
{
    /// <summary>
    /// The check key of EAN-13 barcodes.
    /// </summary>
    public static class Ean13
    {
        /// <summary>
        /// The key of the first 12 digits: weights 1 and 3 from the left, the key tops the sum up to a multiple of 10.
        /// </summary>
        public static int CalCulKey(string Code)
        {
            int somme = 0;
            for (int i = 0; i < Code.Length; i++)
                somme += (Code[i] - '0') * (i % 2 == 0 ? 1 : 3);
            return (10 - somme % 10) % 10;
        }

        /// <summary>
        /// A 13-digit code whose last digit is the key of the 12 before.
        /// </summary>
        public static bool VerificationKey(string Code)
        {
            return Code.Length == 13 && CalCulKey(Code.Substring(0, 12)) == Code[12] - '0';
        }
    }
}
