namespace Rebex.Security.Certificates
{
    /// <summary>
    /// Key algorithms of certificates and keys.
    /// </summary>
    public enum KeyAlgorithm
    {
        Unsupported = 0,
        RSA = 1,
        DSA = 2,
        ECDsa = 3,
        EdDsa = 4,
        /// <summary>
        /// Older name of <see cref="EdDsa"/>.
        /// </summary>
        ED25519 = EdDsa,
        ECDH = 5,
    }
}
