namespace pelletro
{
    using System;
    using System.Globalization;
    using System.Security.Cryptography;
    using AlgorithmIdentifier = Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier;
    using OID = Rebex.Security.Cryptography.Pkcs.OID;
    using Rebex.IO;
    using Rebex.Security.Cryptography;

    /// <summary>
    /// Names of key algorithms, curves and hashes. A key algorithm name is "rsa-2048",
    /// "dsa-1024", "ecdsa-sha2-nistp256", "ecdh-sha2-nistp256" or "ssh-ed25519".
    /// </summary>
    internal static partial class AlgorithmNames
    {
        private const string Ecdsa = "ecdsa";
        private const string EcdhOid = "1.3.132.1.12";

        // Known curves: OID, name, size in bits, hash used with it.
        private static readonly string[] CurveOids = { "1.2.840.10045.3.1.7", "1.3.132.0.34", "1.3.132.0.35", "1.3.36.3.3.2.8.1.1.7", "1.3.36.3.3.2.8.1.1.11", "1.3.36.3.3.2.8.1.1.13", "1.3.132.0.10", Oid.Ed25519, "1.3.101.110" };
        private static readonly string[] Names = { global::pelletro.CurveNames.NistP256, global::pelletro.CurveNames.NistP384, global::pelletro.CurveNames.NistP521, global::pelletro.CurveNames.BrainpoolP256R1, global::pelletro.CurveNames.BrainpoolP384R1, global::pelletro.CurveNames.BrainpoolP512R1, global::pelletro.CurveNames.Secp256K1, global::pelletro.CurveNames.Ed25519, global::pelletro.CurveNames.Curve25519 };
        private static readonly int[] CurveSizes = { 256, 384, 521, 256, 384, 512, 256, 256, 256 };
        private static readonly SignatureHashAlgorithm[] CurveHashes = { SignatureHashAlgorithm.SHA256, SignatureHashAlgorithm.SHA384, SignatureHashAlgorithm.SHA512, SignatureHashAlgorithm.SHA256, SignatureHashAlgorithm.SHA384, SignatureHashAlgorithm.SHA512, SignatureHashAlgorithm.SHA256, SignatureHashAlgorithm.SHA512, SignatureHashAlgorithm.SHA256 };

        private static int FindCurve(string curve)
        {
            if (curve == null)
                return -1;
            for (int i = 0; i < CurveOids.Length; i++)
            {
                if (curve == CurveOids[i] || string.Equals(curve, Names[i], StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            // The SEC names of the NIST curves and X25519 name the same curves.
            if (string.Equals(curve, global::pelletro.CurveNames.Secp256R1, StringComparison.OrdinalIgnoreCase))
                return 0;
            if (string.Equals(curve, global::pelletro.CurveNames.Secp384R1, StringComparison.OrdinalIgnoreCase))
                return 1;
            if (string.Equals(curve, global::pelletro.CurveNames.Secp521R1, StringComparison.OrdinalIgnoreCase))
                return 2;
            if (string.Equals(curve, global::pelletro.CurveNames.X25519, StringComparison.OrdinalIgnoreCase))
                return 8;
            return -1;
        }

        /// <summary>
        /// Returns the OID of a known curve given by OID or name, or null.
        /// </summary>
        public static string GetCurveOid(string curve)
        {
            int index = FindCurve(curve);
            return index < 0 ? null : CurveOids[index];
        }

        /// <summary>
        /// Returns the curve OID the algorithm's parameters hold, known or not, or null when they
        /// hold none.
        /// </summary>
        public static string GetCurveOidFromParameters(AlgorithmIdentifier algorithm)
        {
            byte[] parameters = algorithm.Parameters;
            if (parameters.Length == 0 || parameters[0] != (byte)Asn1Tag.ObjectIdentifier)
                return null;
            return Asn1ObjectIdentifier.Decode(parameters).Oid.Value;
        }

        /// <summary>
        /// Returns the OID of the key's curve when it is a known one, else null. Ed25519 and
        /// X25519 keys carry no parameters; their curve is the algorithm OID.
        /// </summary>
        public static string GetKnownCurveOid(AlgorithmIdentifier algorithm)
        {
            string curve = GetCurveOidFromParameters(algorithm);
            if (curve == null)
                curve = algorithm.Oid.Value;
            return GetCurveOid(curve);
        }

        /// <summary>
        /// Returns the size of a known curve in bits.
        /// </summary>
        public static int GetCurveSize(string curve)
        {
            int index = FindCurve(curve);
            if (index < 0)
                throw new CryptographicException("Unknown Elliptic Curve");
            return CurveSizes[index];
        }

        /// <summary>
        /// Returns the hash that signatures on the curve use.
        /// </summary>
        public static SignatureHashAlgorithm GetCurveHashAlgorithm(string curve)
        {
            int index = FindCurve(curve);
            return index < 0 ? SignatureHashAlgorithm.Unsupported : CurveHashes[index];
        }

        public static SignatureHashAlgorithm ToSignatureHashAlgorithm(HashingAlgorithmId hashAlgorithm)
        {
            switch (hashAlgorithm)
            {
                case HashingAlgorithmId.MD4: return SignatureHashAlgorithm.MD4;
                case HashingAlgorithmId.MD5: return SignatureHashAlgorithm.MD5;
                case HashingAlgorithmId.SHA1: return SignatureHashAlgorithm.SHA1;
                case HashingAlgorithmId.SHA224: return SignatureHashAlgorithm.SHA224;
                case HashingAlgorithmId.SHA256: return SignatureHashAlgorithm.SHA256;
                case HashingAlgorithmId.SHA384: return SignatureHashAlgorithm.SHA384;
                case HashingAlgorithmId.SHA512: return SignatureHashAlgorithm.SHA512;
                default: return SignatureHashAlgorithm.Unsupported;
            }
        }

        public static HashingAlgorithmId ToHashingAlgorithmId(SignatureHashAlgorithm hashAlgorithm)
        {
            switch (hashAlgorithm)
            {
                case SignatureHashAlgorithm.MD4: return HashingAlgorithmId.MD4;
                case SignatureHashAlgorithm.MD5: return HashingAlgorithmId.MD5;
                case SignatureHashAlgorithm.SHA1: return HashingAlgorithmId.SHA1;
                case SignatureHashAlgorithm.SHA224: return HashingAlgorithmId.SHA224;
                case SignatureHashAlgorithm.SHA256: return HashingAlgorithmId.SHA256;
                case SignatureHashAlgorithm.SHA384: return HashingAlgorithmId.SHA384;
                case SignatureHashAlgorithm.SHA512: return HashingAlgorithmId.SHA512;
                default: throw new CryptographicException("Unsupported hash algorithm.");
            }
        }

        /// <summary>
        /// The display name of a hash algorithm.
        /// </summary>
        public static string GetHashAlgorithmDisplayName(HashingAlgorithmId hashAlgorithm)
        {
            return hashAlgorithm.ToString();
        }

        /// <summary>
        /// The display name of a key algorithm.
        /// </summary>
        public static string GetKeyAlgorithmDisplayName(AsymmetricKeyAlgorithmId algorithm)
        {
            return algorithm.ToString();
        }

        /// <summary>
        /// The display form of a key algorithm name, "null" for none.
        /// </summary>
        public static string FormatAlgorithmName(string algorithm)
        {
            return algorithm ?? "null";
        }

        /// <summary>
        /// Builds a key algorithm name; for RSA and DSA the key size is appended when
        /// includeKeySize is set.
        /// </summary>
        public static string BuildKeyAlgorithmName(AsymmetricKeyAlgorithmId algorithm, string curve, int keySize, bool includeKeySize)
        {
            string size = includeKeySize ? SshAlgorithmNames.Separator + keySize.ToString(CultureInfo.InvariantCulture) : "";
            int index = FindCurve(curve);
            string curveName = index < 0 ? curve : Names[index];
            switch (algorithm)
            {
                case AsymmetricKeyAlgorithmId.RSA:
                    return SshAlgorithmNames.Rsa + size;
                case AsymmetricKeyAlgorithmId.DSA:
                    return SshAlgorithmNames.Dsa + size;
                case AsymmetricKeyAlgorithmId.ECDsa:
                    return Ecdsa + SshAlgorithmNames.Separator + SshAlgorithmNames.Sha2 + SshAlgorithmNames.Separator + curveName;
                case AsymmetricKeyAlgorithmId.ECDH:
                    return SshAlgorithmNames.EcdhPrefix + SshAlgorithmNames.Sha2 + SshAlgorithmNames.Separator + curveName;
                case AsymmetricKeyAlgorithmId.EdDsa:
                    return SshAlgorithmNames.SshEd25519;
                default:
                    throw new CryptographicException("Unsupported key algorithm.");
            }
        }

        /// <summary>
        /// Parses a key algorithm name made by BuildKeyAlgorithmName; false when it is not one.
        /// </summary>
        public static bool TryParseKeyAlgorithmName(string name, out AsymmetricKeyAlgorithmId algorithm, out int keySize)
        {
            algorithm = (AsymmetricKeyAlgorithmId)(-1);
            keySize = 0;
            if (name == null)
                return false;
            name = name.ToLowerInvariant();
            if (name == SshAlgorithmNames.SshEd25519)
            {
                algorithm = AsymmetricKeyAlgorithmId.EdDsa;
                keySize = 256;
                return true;
            }
            string ecdsaPrefix = Ecdsa + SshAlgorithmNames.Separator + SshAlgorithmNames.Sha2 + SshAlgorithmNames.Separator;
            string ecdhPrefix = SshAlgorithmNames.EcdhPrefix + SshAlgorithmNames.Sha2 + SshAlgorithmNames.Separator;
            if (name.StartsWith(ecdsaPrefix, StringComparison.Ordinal) || name.StartsWith(ecdhPrefix, StringComparison.Ordinal))
            {
                bool ecdsa = name.StartsWith(ecdsaPrefix, StringComparison.Ordinal);
                int index = FindCurve(name.Substring(ecdsa ? ecdsaPrefix.Length : ecdhPrefix.Length));
                if (index < 0)
                    return false;
                algorithm = ecdsa ? AsymmetricKeyAlgorithmId.ECDsa : AsymmetricKeyAlgorithmId.ECDH;
                keySize = CurveSizes[index];
                return true;
            }
            string[] parts = name.Split(new string[] { SshAlgorithmNames.Separator }, StringSplitOptions.None);
            if (parts.Length > 2 || (parts.Length == 2 && !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out keySize)))
                return false;
            if (parts[0] == SshAlgorithmNames.Rsa)
                algorithm = AsymmetricKeyAlgorithmId.RSA;
            else if (parts[0] == SshAlgorithmNames.Dsa)
                algorithm = AsymmetricKeyAlgorithmId.DSA;
            else
                return false;
            return true;
        }

        /// <summary>
        /// Returns the public key algorithm identifier for a key algorithm name.
        /// </summary>
        public static AlgorithmIdentifier GetAlgorithmIdentifier(string name)
        {
            AsymmetricKeyAlgorithmId algorithm;
            int keySize;
            if (!TryParseKeyAlgorithmName(name, out algorithm, out keySize))
                throw new CryptographicException("Unsupported key algorithm '" + FormatAlgorithmName(name) + "'.");
            switch (algorithm)
            {
                case AsymmetricKeyAlgorithmId.RSA:
                    return new AlgorithmIdentifier(new ObjectIdentifier(OID.rsaEncryption), new Asn1NullValue().Encode());
                case AsymmetricKeyAlgorithmId.DSA:
                    return new AlgorithmIdentifier(new ObjectIdentifier(OID.dsaWithSHA1));
                case AsymmetricKeyAlgorithmId.EdDsa:
                    return new AlgorithmIdentifier(new ObjectIdentifier(Oid.Ed25519));
                default:
                    string curve = GetCurveOid(name.Substring(name.LastIndexOf(SshAlgorithmNames.Separator, StringComparison.Ordinal) + 1));
                    string oid = algorithm == AsymmetricKeyAlgorithmId.ECDH ? EcdhOid : OID.ECPublicKey;
                    return new AlgorithmIdentifier(new ObjectIdentifier(oid), new ObjectIdentifier(curve).ToArray(true));
            }
        }

        /// <summary>
        /// Throws when the value is not one of the declared checksum algorithms.
        /// </summary>
        internal static void CheckChecksumAlgorithm(ChecksumAlgorithm algorithm, string argName)
        {
            if (!algorithm.IsDefined())
                throw ArgumentErrors.OutOfRange(argName, algorithm, "Unsupported checksum algorithm.");
        }
    }
}
