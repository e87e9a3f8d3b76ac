namespace pelletro
{
    using System;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;

    /// <summary>
    /// Elliptic curve (ECDSA and ECDH) keys held in managed code.
    /// </summary>
    internal static class gskdg
    {
        /// <summary>
        /// Returns the key factory for an ECDSA or ECDH algorithm name on a known curve, else null.
        /// </summary>
        public static IKeyFactory upoyp(string algorithmName)
        {
            AsymmetricKeyAlgorithmId algorithm;
            int keySize;
            if (!AlgorithmNames.TryParseKeyAlgorithmName(algorithmName, out algorithm, out keySize))
                return null;
            if (algorithm != AsymmetricKeyAlgorithmId.ECDsa && algorithm != AsymmetricKeyAlgorithmId.ECDH)
                return null;
            return new KeyFactory(algorithm, AlgorithmNames.GetCurveOid(algorithmName.Substring(algorithmName.LastIndexOf('-') + 1)), keySize);
        }

        private sealed class KeyFactory : IKeyFactory
        {
            private readonly AsymmetricKeyAlgorithmId algorithm;
            private readonly string curve;
            private readonly int keySize;

            public KeyFactory(AsymmetricKeyAlgorithmId algorithm, string curve, int keySize)
            {
                this.algorithm = algorithm;
                this.curve = curve;
                this.keySize = keySize;
            }

            public IAsymmetricKey FromPrivateKey(PrivateKeyInfo privateKey)
            {
                return new ManagedKey(algorithm, keySize, curve, privateKey.GetRawPrivateKey());
            }

            public IAsymmetricKey FromPublicKey(PublicKeyInfo publicKey)
            {
                return new ManagedKey(algorithm, keySize, curve, publicKey.ToBytes());
            }

            public IAsymmetricKey Generate()
            {
                throw new NotSupportedException("Generating elliptic curve keys is not supported.");
            }
        }
    }
}
