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
        public static qywvs upoyp(string algorithmName)
        {
            AsymmetricKeyAlgorithmId algorithm;
            int keySize;
            if (!efkux.pzqxr(algorithmName, out algorithm, out keySize))
                return null;
            if (algorithm != AsymmetricKeyAlgorithmId.ECDsa && algorithm != AsymmetricKeyAlgorithmId.ECDH)
                return null;
            return new KeyFactory(algorithm, efkux.wjxnt(algorithmName.Substring(algorithmName.LastIndexOf('-') + 1)), keySize);
        }

        private sealed class KeyFactory : qywvs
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

            public iwkqy hzsnn(PrivateKeyInfo privateKey)
            {
                return new ManagedKey(algorithm, keySize, curve, privateKey.GetRawPrivateKey());
            }

            public iwkqy stzwi(PublicKeyInfo publicKey)
            {
                return new ManagedKey(algorithm, keySize, curve, publicKey.ToBytes());
            }

            public iwkqy lgnze()
            {
                throw new NotSupportedException("Generating elliptic curve keys is not supported.");
            }
        }
    }
}
