namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// ASN.1 NULL.
    /// </summary>
    internal class ishpm : Asn1Primitive
    {
        protected override zsayt Tag
        {
            get { return zsayt.Null; }
        }

        protected override byte[] GetContent()
        {
            return new byte[0];
        }

        protected override void SetContent(byte[] data, int offset, int count)
        {
            if (count != 0)
                throw new CryptographicException("Invalid ASN.1 data: NULL with content.");
        }
    }
}
