namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// ASN.1 BIT STRING: the data octets and the number of unused bits in the last one.
    /// </summary>
    internal class Asn1BitString : Asn1Primitive
    {
        private byte[] data;
        private int unusedBits;

        public Asn1BitString()
        {
        }

        public Asn1BitString(byte[] data, int unusedBits)
        {
            this.data = data;
            this.unusedBits = unusedBits;
        }

        /// <summary>
        /// The data octets.
        /// </summary>
        public byte[] wttkf
        {
            get { return data; }
        }

        protected override Asn1Tag Tag
        {
            get { return Asn1Tag.BitString; }
        }

        protected override byte[] GetContent()
        {
            byte[] content = new byte[data.Length + 1];
            content[0] = (byte)unusedBits;
            System.Buffer.BlockCopy(data, 0, content, 1, data.Length);
            return content;
        }

        protected override void SetContent(byte[] content, int offset, int count)
        {
            // The first octet counts the unused bits (0 to 7), and there are none without data.
            if (count == 0 || content[offset] > 7 || (count == 1 && content[offset] != 0))
                throw new CryptographicException("Invalid ASN.1 data: bad BIT STRING.");
            unusedBits = content[offset];
            data = Copy(content, offset + 1, count - 1);
        }
    }
}
