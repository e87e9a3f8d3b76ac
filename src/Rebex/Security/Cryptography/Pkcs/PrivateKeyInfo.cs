namespace Rebex.Security.Cryptography.Pkcs
{
    using System;
    using System.Security.Cryptography;
    using pelletro;
    using KeyAlgorithmKind = Rebex.Security.Certificates.KeyAlgorithm;

    /// <summary>
    /// A private key with its algorithm identifier (PKCS #8) and, where known, its public key.
    /// </summary>
    public class PrivateKeyInfo : PkcsBase
    {
        /// <summary>
        /// Forms of DER key data.
        /// </summary>
        internal enum KeyDataFormat
        {
            /// <summary>SubjectPublicKeyInfo.</summary>
            SubjectPublicKeyInfo,
            /// <summary>PKCS #1 RSAPublicKey.</summary>
            Pkcs1RsaPublicKey,
            /// <summary>PKCS #8 EncryptedPrivateKeyInfo.</summary>
            Pkcs8EncryptedPrivateKeyInfo,
            /// <summary>PKCS #8 PrivateKeyInfo.</summary>
            Pkcs8PrivateKeyInfo,
            /// <summary>A bare RSA or DSA private key (PKCS #1 or OpenSSL form).</summary>
            BarePrivateKey,
        }

        private readonly AlgorithmIdentifier algorithm;
        private readonly byte[] privateKey;
        private readonly byte[] publicKey;
        private readonly AsymmetricKeyAlgorithmId algorithmId;

        internal PrivateKeyInfo(AlgorithmIdentifier algorithm, byte[] privateKey, byte[] publicKey, AsymmetricKeyAlgorithmId algorithmId)
        {
            this.algorithm = algorithm;
            this.privateKey = privateKey;
            this.publicKey = publicKey;
            this.algorithmId = algorithmId;
        }

        /// <summary>
        /// The key algorithm.
        /// </summary>
        public AlgorithmIdentifier KeyAlgorithm
        {
            get { return algorithm; }
        }

        /// <summary>
        /// The private key octets as PKCS #8 holds them.
        /// </summary>
        internal byte[] GetPrivateKey()
        {
            return privateKey;
        }

        /// <summary>
        /// The raw private key: the octets inside an Ed25519 CurvePrivateKey or an EC
        /// ECPrivateKey, else the private key octets.
        /// </summary>
        internal byte[] GetRawPrivateKey()
        {
            switch (algorithmId)
            {
                case AsymmetricKeyAlgorithmId.EdDsa:
                    if (privateKey.Length > 2 && privateKey[0] == (byte)Asn1Tag.OctetString && privateKey[1] == privateKey.Length - 2)
                        return Asn1OctetStringValue.Decode(privateKey).Value;
                    return privateKey;
                case AsymmetricKeyAlgorithmId.ECDsa:
                case AsymmetricKeyAlgorithmId.ECDH:
                    // ECPrivateKey (RFC 5915): version, the private key octets and optional fields.
                    Asn1OctetStringValue key = new Asn1OctetStringValue();
                    DerDecoder.Decode(new Asn1Sequence(2, new Asn1Integer(), key), privateKey);
                    return key.Value;
                default:
                    return privateKey;
            }
        }

        /// <summary>
        /// The public key, or null when not known.
        /// </summary>
        internal byte[] GetPublicKey()
        {
            return publicKey;
        }

        /// <summary>
        /// Decodes PEM key data and tells its form (by the PEM label, or by the structure when the
        /// label does not tell).
        /// </summary>
        internal static byte[] DecodePemKey(byte[] data, int count, out KeyDataFormat format, out KeyAlgorithmKind keyType, out string curveName)
        {
            string label;
            byte[] der = PemEncoding.DecodePem(data, count, out label);
            curveName = null;
            keyType = KeyAlgorithmKind.Unsupported;
            switch (label)
            {
                case "PUBLIC KEY":
                    format = KeyDataFormat.SubjectPublicKeyInfo;
                    break;
                case "RSA PUBLIC KEY":
                    format = KeyDataFormat.Pkcs1RsaPublicKey;
                    keyType = KeyAlgorithmKind.RSA;
                    break;
                case "PRIVATE KEY":
                    format = KeyDataFormat.Pkcs8PrivateKeyInfo;
                    break;
                case "ENCRYPTED PRIVATE KEY":
                    format = KeyDataFormat.Pkcs8EncryptedPrivateKeyInfo;
                    break;
                case "RSA PRIVATE KEY":
                    format = KeyDataFormat.BarePrivateKey;
                    keyType = KeyAlgorithmKind.RSA;
                    break;
                case "DSA PRIVATE KEY":
                    format = KeyDataFormat.BarePrivateKey;
                    keyType = KeyAlgorithmKind.DSA;
                    break;
                default:
                    if (!KeyDataFormatDetector.TryDetectFormat(der, der.Length, out format, out keyType, out curveName))
                        throw new CryptographicException("Unknown key format.");
                    break;
            }
            return der;
        }

        /// <summary>
        /// Removes PKCS #7 padding from the first length bytes; a block size of one byte (a
        /// stream cipher) has no padding.
        /// </summary>
        internal static byte[] RemovePkcs7Padding(byte[] data, int length, int blockSize)
        {
            int padding = 0;
            if (blockSize > 1)
            {
                padding = length == 0 ? 0 : data[length - 1];
                if (padding < 1 || padding > blockSize || padding > length)
                    throw new CryptographicException("Invalid padding.");
                for (int i = length - padding; i < length; i++)
                {
                    if (data[i] != padding)
                        throw new CryptographicException("Invalid padding.");
                }
            }
            byte[] result = new byte[length - padding];
            Buffer.BlockCopy(data, 0, result, 0, result.Length);
            return result;
        }
    }
}
