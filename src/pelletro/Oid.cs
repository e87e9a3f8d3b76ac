namespace pelletro
{
    /// <summary>
    /// Key algorithm OIDs.
    /// </summary>
    internal static class Oid
    {
        /// <summary>id-ecPublicKey.</summary>
        public const string EC = "1.2.840.10045.2.1";

        /// <summary>id-Ed25519.</summary>
        public const string Ed25519 = "1.3.101.112";
    }
}
