namespace pelletro
{
    using System.Security.Cryptography;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;

    /// <summary>
    /// An asymmetric key: its algorithm name, algorithm and size in bits.
    /// </summary>
    internal interface IAsymmetricKey
    {
        string AlgorithmName { get; }

        int KeySize { get; }

        AsymmetricKeyAlgorithmId Algorithm { get; }
    }

    /// <summary>
    /// Makes keys of one algorithm: from a private key, from a public key, or new.
    /// </summary>
    internal interface IKeyFactory
    {
        IAsymmetricKey FromPrivateKey(PrivateKeyInfo privateKey);

        IAsymmetricKey FromPublicKey(PublicKeyInfo publicKey);

        IAsymmetricKey Generate();
    }

    /// <summary>
    /// A key that gives its public and private key structures.
    /// </summary>
    internal interface prcau
    {
        CspParameters xsqba();

        PublicKeyInfo vhrka();

        PrivateKeyInfo kdsmw(bool exportable);
    }

    /// <summary>
    /// A key that signs and verifies messages with a given hash.
    /// </summary>
    internal interface ktvqo
    {
        byte[] myzpf(byte[] data, HashingAlgorithmId hashAlgorithm);

        bool ilcar(byte[] data, HashingAlgorithmId hashAlgorithm, byte[] signature);
    }

    /// <summary>
    /// A key that gives its raw public and private key bytes.
    /// </summary>
    internal interface jjlva
    {
        byte[] iqint();

        byte[] fvoso();
    }

    /// <summary>
    /// A key that signs and verifies hashes.
    /// </summary>
    internal interface eaizg
    {
        bool wkmzs(sdpbi algorithm);

        byte[] caaso(byte[] hash, sdpbi algorithm);

        bool ehbrn(byte[] hash, byte[] signature, sdpbi algorithm);
    }

    /// <summary>
    /// A key that decrypts.
    /// </summary>
    internal interface acorm
    {
        byte[] hpkdn(byte[] data);
    }
}
