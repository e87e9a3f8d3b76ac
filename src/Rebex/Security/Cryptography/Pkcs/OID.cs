namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Object identifiers of public key algorithms.
    /// </summary>
    internal static class OID
    {
        public const string rsaEncryption = "1.2.840.113549.1.1.1";
        public const string dsaWithSHA1 = "1.2.840.10040.4.3";
        public const string ECPublicKey = "1.2.840.10045.2.1";
        public const string dHSinglePassStdDHsha256kdfScheme = "1.3.132.1.11.1";
    }
}
