namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// ASN.1 NULL.
    /// </summary>
    internal class Asn1NullValue : Asn1Primitive
    {
        protected override Asn1Tag Tag
        {
            get { return Asn1Tag.Null; }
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
