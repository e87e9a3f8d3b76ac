namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Hash algorithms.
    /// </summary>
    public enum HashingAlgorithmId
    {
        MD5 = 0,
        SHA1 = 1,
        SHA256 = 2,
        SHA384 = 3,
        SHA512 = 4,
        MD4 = 5,
        SHA224 = 6,
    }
}
