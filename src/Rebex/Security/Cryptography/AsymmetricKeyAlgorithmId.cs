namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Public key algorithms.
    /// </summary>
    public enum AsymmetricKeyAlgorithmId
    {
        RSA = 0,
        DSA = 1,
        ECDsa = 2,
        ECDH = 3,
        EdDsa = 4,
    }
}
