namespace pelletro
{
    using System.Security.Cryptography;
    using Rebex.Security.Cryptography;

    internal partial class CustomProviderKey
    {
        /// <summary>
        /// Wraps a custom provider object as a key of the named algorithm (see AlgorithmNames).
        /// </summary>
        internal CustomProviderKey(string key, object custom)
        {
            if (!AlgorithmNames.TryParseKeyAlgorithmName(key, out algorithmId, out keySize))
                throw new CryptographicException("Unsupported key algorithm '" + AlgorithmNames.FormatAlgorithmName(key) + "'.");
            algorithmName = key;
            instance = custom;
            provider = new pkwdg(custom.GetType());
            switch (algorithmId)
            {
                case AsymmetricKeyAlgorithmId.ECDsa:
                case AsymmetricKeyAlgorithmId.ECDH:
                    hashAlgorithm = AlgorithmNames.ToHashingAlgorithmId(AlgorithmNames.GetCurveHashAlgorithm(key.Substring(key.LastIndexOf('-') + 1)));
                    break;
                case AsymmetricKeyAlgorithmId.EdDsa:
                    hashAlgorithm = HashingAlgorithmId.SHA512;
                    break;
                case AsymmetricKeyAlgorithmId.DSA:
                    hashAlgorithm = HashingAlgorithmId.SHA1;
                    break;
                default:
                    hashAlgorithm = HashingAlgorithmId.SHA256;
                    break;
            }
        }
    }
}
