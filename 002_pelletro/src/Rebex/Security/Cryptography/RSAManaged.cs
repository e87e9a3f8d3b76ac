namespace Rebex.Security.Cryptography
{
    using System;
    using System.Numerics;
    using System.Security.Cryptography;

    /// <summary>
    /// RSA computed in managed code.
    /// </summary>
    public class RSAManaged : RSA
    {
        private RSAParameters parameters;
        private bool hasKey;

        public RSAManaged(bool publicOnly)
        {
        }

        public override RSAParameters ExportParameters(bool includePrivateParameters)
        {
            if (!hasKey)
                throw new CryptographicException("No key has been imported.");
            return parameters;
        }

        public override void ImportParameters(RSAParameters parameters)
        {
            this.parameters = parameters;
            hasKey = true;
        }

        /// <summary>
        /// The raw RSA public operation: value ^ exponent mod modulus, as big-endian bytes.
        /// </summary>
        public override byte[] EncryptValue(byte[] rgb)
        {
            BigInteger modulus = ToInteger(ExportParameters(false).Modulus);
            if (modulus.IsZero)
                throw new CryptographicException("The key modulus is zero.");
            BigInteger result = BigInteger.ModPow(ToInteger(rgb), ToInteger(parameters.Exponent), modulus);
            return owgea(result.ToByteArray(), parameters.Modulus.Length, false);
        }

        private static BigInteger ToInteger(byte[] bigEndian)
        {
            byte[] little = new byte[bigEndian.Length + 1];
            for (int i = 0; i < bigEndian.Length; i++)
                little[i] = bigEndian[bigEndian.Length - 1 - i];
            return new BigInteger(little);
        }

        /// <summary>
        /// Returns <paramref name="length"/> bytes of a number: big-endian input when
        /// <paramref name="bigEndian"/> is set, little-endian otherwise; the result is big-endian,
        /// keeping the low-order bytes and padding the high-order end with zeros.
        /// </summary>
        internal static byte[] owgea(byte[] value, int length, bool bigEndian)
        {
            byte[] result = new byte[length];
            for (int i = 0; i < length && i < value.Length; i++)
            {
                int from = bigEndian ? value.Length - 1 - i : i;
                result[length - 1 - i] = value[from];
            }
            return result;
        }
    }
}
