namespace pelletro
{
    using System.Security.Cryptography;
    using Rebex.Security.Cryptography;

    internal partial class CustomProviderKey
    {
        /// <summary>
        /// Wraps a custom provider object as a key of the named algorithm (see efkux).
        /// </summary>
        internal CustomProviderKey(string key, object custom)
        {
            if (!efkux.pzqxr(key, out algorithmId, out keySize))
                throw new CryptographicException("Unsupported key algorithm '" + efkux.jueya(key) + "'.");
            algorithmName = key;
            instance = custom;
            provider = new pkwdg(custom.GetType());
            switch (algorithmId)
            {
                case AsymmetricKeyAlgorithmId.ECDsa:
                case AsymmetricKeyAlgorithmId.ECDH:
                    hashAlgorithm = efkux.paamd(efkux.stmla(key.Substring(key.LastIndexOf('-') + 1)));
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
