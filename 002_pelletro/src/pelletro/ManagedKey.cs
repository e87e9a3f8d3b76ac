namespace pelletro
{
    using Rebex.Security.Cryptography;

    /// <summary>
    /// A key held in managed code: its algorithm, size and key material.
    /// </summary>
    internal sealed class ManagedKey : iwkqy
    {
        private readonly AsymmetricKeyAlgorithmId algorithm;
        private readonly int keySize;
        private readonly string name;
        private readonly object keyMaterial;

        public ManagedKey(AsymmetricKeyAlgorithmId algorithm, int keySize, string curve, object keyMaterial)
        {
            this.algorithm = algorithm;
            this.keySize = keySize;
            this.name = efkux.izikw(algorithm, curve, keySize, true);
            this.keyMaterial = keyMaterial;
        }

        public string nunpt
        {
            get { return name; }
        }

        public int KeySize
        {
            get { return keySize; }
        }

        public AsymmetricKeyAlgorithmId rizvj
        {
            get { return algorithm; }
        }
    }
}
