namespace pelletro
{
    /// <summary>
    /// An ASN.1 string of the given string type, kept as its encoded octets.
    /// </summary>
    internal class Asn1String : Asn1Primitive
    {
        private readonly Asn1Tag stringType;
        private byte[] value;

        public Asn1String(Asn1Tag stringType, byte[] value)
        {
            this.stringType = stringType;
            this.value = value;
        }

        protected override Asn1Tag Tag
        {
            get { return stringType; }
        }

        protected override byte[] GetContent()
        {
            return value;
        }

        protected override void SetContent(byte[] data, int offset, int count)
        {
            value = Copy(data, offset, count);
        }
    }
}
