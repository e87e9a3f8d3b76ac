namespace pelletro
{
    using Rebex.Security.Cryptography;

    /// <summary>
    /// A signature algorithm: padding and hash.
    /// </summary>
    internal class sdpbi
    {
        public kuaix yzbhn;

        public SignatureHashAlgorithm tbklz;
    }

    /// <summary>
    /// Signature paddings.
    /// </summary>
    internal enum kuaix
    {
        /// <summary>PKCS #1 v1.5.</summary>
        xxxwd = 0,
    }

    /// <summary>
    /// An encryption padding.
    /// </summary>
    internal class ltnpf
    {
    }
}
