// Stand-in for G3's Rfc2898DeriveBytes.cs (the members tzoxb.cs calls); the G3 class replaces it.
namespace Rebex.Security.Cryptography
{
    using System;
    using System.Security.Cryptography;

    /// <summary>
    /// PBKDF2 (RFC 8018) with an HMAC of the given hash, by the framework's implementation.
    /// </summary>
    public class Rfc2898DeriveBytes : DeriveBytes
    {
        private readonly System.Security.Cryptography.Rfc2898DeriveBytes inner;

        internal Rfc2898DeriveBytes(HashingAlgorithmId hashAlgorithm, string password, byte[] salt, int iterations)
        {
            inner = new System.Security.Cryptography.Rfc2898DeriveBytes(password, salt, iterations, ToName(hashAlgorithm));
        }

        public override byte[] GetBytes(int cb)
        {
            return inner.GetBytes(cb);
        }

        public override void Reset()
        {
            inner.Reset();
        }

        private static HashAlgorithmName ToName(HashingAlgorithmId hashAlgorithm)
        {
            switch (hashAlgorithm)
            {
                case HashingAlgorithmId.SHA1:
                    return HashAlgorithmName.SHA1;
                case HashingAlgorithmId.SHA256:
                    return HashAlgorithmName.SHA256;
                case HashingAlgorithmId.SHA384:
                    return HashAlgorithmName.SHA384;
                case HashingAlgorithmId.SHA512:
                    return HashAlgorithmName.SHA512;
                default:
                    throw new NotSupportedException("PBKDF2 with " + hashAlgorithm + " is not supported.");
            }
        }
    }
}
