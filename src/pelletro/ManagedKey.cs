namespace pelletro
{
    using Rebex.Security.Cryptography;

    /// <summary>
    /// A key held in managed code: its algorithm, size and key material.
    /// </summary>
    internal sealed class ManagedKey : IAsymmetricKey
    {
        private readonly AsymmetricKeyAlgorithmId algorithm;
        private readonly int keySize;
        private readonly string name;
        private readonly object keyMaterial;

        public ManagedKey(AsymmetricKeyAlgorithmId algorithm, int keySize, string curve, object keyMaterial)
        {
            this.algorithm = algorithm;
            this.keySize = keySize;
            this.name = AlgorithmNames.BuildKeyAlgorithmName(algorithm, curve, keySize, true);
            this.keyMaterial = keyMaterial;
        }

        public string AlgorithmName
        {
            get { return name; }
        }

        public int KeySize
        {
            get { return keySize; }
        }

        public AsymmetricKeyAlgorithmId Algorithm
        {
            get { return algorithm; }
        }
    }
}
