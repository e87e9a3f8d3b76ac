namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Hash algorithms of signatures.
    /// </summary>
    public enum SignatureHashAlgorithm
    {
        Unsupported = 0,
        MD4 = 1,
        MD5 = 2,
        SHA1 = 3,
        SHA224 = 4,
        SHA256 = 5,
        SHA384 = 6,
        SHA512 = 7,
    }
}
