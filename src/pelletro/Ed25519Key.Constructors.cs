namespace pelletro
{
    internal partial class Ed25519Key
    {
        /// <summary>
        /// An Ed25519 key from its private seed, its public key, or both (either may be null).
        /// </summary>
        internal Ed25519Key(byte[] seed, byte[] publicKey)
        {
            privateSeed = seed;
            encodedPublicKey = publicKey;
        }
    }
}
