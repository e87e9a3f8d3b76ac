namespace Rebex.Security.Cryptography
{
    using System;
    using System.Security.Cryptography;

    /// <summary>
    /// Computes hashes by algorithm id (MD5 and the SHA-1 and SHA-2 hashes of the framework).
    /// </summary>
    public class HashingAlgorithm
    {
        internal static byte[] ComputeHash(HashingAlgorithmId algorithm, byte[] data)
        {
            return ComputeHash(algorithm, data, 0, data.Length);
        }

        internal static byte[] ComputeHash(HashingAlgorithmId algorithm, byte[] data, int offset, int count)
        {
            using (HashAlgorithm hash = Create(algorithm))
            {
                return hash.ComputeHash(data, offset, count);
            }
        }

        /// <summary>
        /// The digest size in bytes, or null for an unknown algorithm.
        /// </summary>
        internal static int? ngcdz(HashingAlgorithmId algorithm)
        {
            switch (algorithm)
            {
                case HashingAlgorithmId.MD4:
                case HashingAlgorithmId.MD5:
                    return 16;
                case HashingAlgorithmId.SHA1:
                    return 20;
                case HashingAlgorithmId.SHA224:
                    return 28;
                case HashingAlgorithmId.SHA256:
                    return 32;
                case HashingAlgorithmId.SHA384:
                    return 48;
                case HashingAlgorithmId.SHA512:
                    return 64;
                default:
                    return null;
            }
        }

        private static HashAlgorithm Create(HashingAlgorithmId algorithm)
        {
            switch (algorithm)
            {
                case HashingAlgorithmId.MD5:
                    return MD5.Create();
                case HashingAlgorithmId.SHA1:
                    return SHA1.Create();
                case HashingAlgorithmId.SHA256:
                    return SHA256.Create();
                case HashingAlgorithmId.SHA384:
                    return SHA384.Create();
                case HashingAlgorithmId.SHA512:
                    return SHA512.Create();
                default:
                    throw new NotSupportedException("Hash algorithm " + algorithm + " is not supported.");
            }
        }
    }
}
