namespace Rebex.Security.Cryptography
{
    using System;
    using System.Security.Cryptography;

    /// <summary>
    /// DSA keys held in managed code.
    /// </summary>
    public class DSAManaged
    {
        /// <summary>
        /// Pads G and Y to the length of P, as DSA parameters require.
        /// </summary>
        internal static DSAParameters PadToPrimeLength(DSAParameters parameters)
        {
            int length = parameters.P.Length;
            if (parameters.G != null)
                parameters.G = pelletro.Asn1Integer.ToFixedLength(parameters.G, length, parameters.G.Length);
            if (parameters.Y != null)
                parameters.Y = pelletro.Asn1Integer.ToFixedLength(parameters.Y, length, parameters.Y.Length);
            return parameters;
        }

        /// <summary>
        /// Returns the key factory for a DSA algorithm name ("dsa" or "dsa-bits"), else null.
        /// </summary>
        internal static pelletro.IKeyFactory FindKeyFactory(string algorithmName)
        {
            AsymmetricKeyAlgorithmId algorithm;
            int keySize;
            if (!pelletro.AlgorithmNames.TryParseKeyAlgorithmName(algorithmName, out algorithm, out keySize) || algorithm != AsymmetricKeyAlgorithmId.DSA)
                return null;
            return new KeyFactory(keySize == 0 ? 1024 : keySize);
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
                DSAParameters parameters = pelletro.bfzzk.njtzz(privateKey.KeyAlgorithm.Parameters);
                pelletro.Asn1Integer x = new pelletro.Asn1Integer();
                pelletro.DerDecoder.Decode(x, privateKey.GetPrivateKey());
                parameters.X = pelletro.Asn1Integer.TrimLeadingZeros(x.Value);
                return CreateKey(parameters);
            }

            public pelletro.IAsymmetricKey FromPublicKey(Pkcs.PublicKeyInfo publicKey)
            {
                return CreateKey(publicKey.GetDSAParameters());
            }

            public pelletro.IAsymmetricKey Generate()
            {
                using (DSACryptoServiceProvider dsa = new DSACryptoServiceProvider(keySize))
                {
                    return CreateKey(dsa.ExportParameters(true));
                }
            }

            private static pelletro.IAsymmetricKey CreateKey(DSAParameters parameters)
            {
                int bits = pelletro.BigInteger.FromUnsignedBytes(parameters.P).GetBitLength();
                return new pelletro.ManagedKey(AsymmetricKeyAlgorithmId.DSA, bits, null, parameters);
            }
        }
    }
}
