namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// How data is encrypted with a public key.
    /// </summary>
    public class EncryptionParameters
    {
        public EncryptionPaddingScheme PaddingScheme { get; set; }
    }

    /// <summary>
    /// Encryption paddings: PKCS #1 v1.5 or OAEP.
    /// </summary>
    public enum EncryptionPaddingScheme
    {
        Pkcs1 = 0,
        Oaep = 1,
    }
}
