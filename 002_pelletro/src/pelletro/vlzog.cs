namespace pelletro
{
    internal partial class vlzog
    {
        /// <summary>
        /// An Ed25519 key from its private seed, its public key, or both (either may be null).
        /// </summary>
        internal vlzog(byte[] seed, byte[] publicKey)
        {
            bur = seed;
            bus = publicKey;
        }
    }
}
