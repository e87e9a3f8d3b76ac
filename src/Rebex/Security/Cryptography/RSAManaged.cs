namespace Rebex.Security.Cryptography
{
    using System;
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
            pelletro.BigInteger modulus = pelletro.BigInteger.FromUnsignedBytes(ExportParameters(false).Modulus);
            if (modulus == 0)
                throw new CryptographicException("The key modulus is zero.");
            pelletro.BigInteger result = pelletro.BigInteger.FromUnsignedBytes(rgb).ModPow(pelletro.BigInteger.FromUnsignedBytes(parameters.Exponent), modulus);
            return pelletro.Asn1Integer.ToFixedLength(result.ToByteArray(false), parameters.Modulus.Length, parameters.Modulus.Length + 1);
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

        /// <summary>
        /// Returns the key factory for an RSA algorithm name ("rsa" or "rsa-bits"), else null.
        /// </summary>
        internal static pelletro.IKeyFactory FindKeyFactory(string algorithmName)
        {
            AsymmetricKeyAlgorithmId algorithm;
            int keySize;
            if (!pelletro.AlgorithmNames.TryParseKeyAlgorithmName(algorithmName, out algorithm, out keySize) || algorithm != AsymmetricKeyAlgorithmId.RSA)
                return null;
            return new KeyFactory(keySize == 0 ? 2048 : keySize);
        }

        private sealed class KeyFactory : pelletro.IKeyFactory
        {
            private readonly int keySize;

            public KeyFactory(int keySize)
            {
                this.keySize = keySize;
            }

            public pelletro.IAsymmetricKey FromPrivateKey(Pkcs.PrivateKeyInfo privateKey)
            {
                pelletro.RsaPrivateKeyStructure key = new pelletro.RsaPrivateKeyStructure();
                pelletro.DerDecoder.Decode(key, privateKey.GetPrivateKey());
                return CreateKey(key.GetParameters());
            }

            public pelletro.IAsymmetricKey FromPublicKey(Pkcs.PublicKeyInfo publicKey)
            {
                return CreateKey(publicKey.GetRSAParameters());
            }

            public pelletro.IAsymmetricKey Generate()
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(keySize))
                {
                    return CreateKey(rsa.ExportParameters(true));
                }
            }

            private static pelletro.IAsymmetricKey CreateKey(RSAParameters parameters)
            {
                int bits = pelletro.BigInteger.FromUnsignedBytes(parameters.Modulus).GetBitLength();
                return new pelletro.ManagedKey(AsymmetricKeyAlgorithmId.RSA, bits, null, parameters);
            }
        }
    }
}
