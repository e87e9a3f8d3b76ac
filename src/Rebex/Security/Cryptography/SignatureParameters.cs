namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// How a signature is made: hash, padding and format.
    /// </summary>
    public class SignatureParameters
    {
        public HashingAlgorithmId HashAlgorithm { get; set; }

        public SignatureFormat Format { get; set; }

        public SignaturePaddingScheme PaddingScheme { get; set; }
    }

    /// <summary>
    /// Signature paddings: Default for the key type (as for DSA), PKCS #1 v1.5 or PSS.
    /// </summary>
    public enum SignaturePaddingScheme
    {
        Default = 0,
        Pkcs1 = 1,
        Pss = 2,
    }

    /// <summary>
    /// Signature encodings: PKCS (DER for DSA and ECDSA) or SSH (fixed-width r || s).
    /// </summary>
    public enum SignatureFormat
    {
        Pkcs = 0,
        Ssh = 1,
    }
}
