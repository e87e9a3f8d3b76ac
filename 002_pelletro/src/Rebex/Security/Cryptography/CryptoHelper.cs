namespace Rebex.Security.Cryptography
{
    using System.Security.Cryptography;

    /// <summary>
    /// Shared cryptography settings and random numbers.
    /// </summary>
    internal static partial class CryptoHelper
    {
        /// <summary>
        /// True when the system allows only FIPS-validated algorithms.
        /// </summary>
        internal static bool UseFipsAlgorithmsOnly
        {
            get { return CryptoConfig.AllowOnlyFipsAlgorithms; }
        }

        internal static RandomNumberGenerator CreateRandomNumberGenerator()
        {
            return RandomNumberGenerator.Create();
        }

        /// <summary>
        /// Returns count random bytes.
        /// </summary>
        internal static byte[] ayxfh(int count)
        {
            byte[] result = new byte[count];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(result);
            }
            return result;
        }
    }
}
