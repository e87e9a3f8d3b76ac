namespace pelletro
{
    /// <summary>
    /// ASN.1 OCTET STRING.
    /// </summary>
    internal class Asn1OctetStringValue : Asn1Primitive
    {
        private byte[] value;

        public Asn1OctetStringValue()
        {
        }

        public Asn1OctetStringValue(byte[] value)
        {
            this.value = value;
        }

        /// <summary>
        /// The octets.
        /// </summary>
        public byte[] Value
        {
            get { return value; }
        }

        /// <summary>
        /// Decodes a DER OCTET STRING.
        /// </summary>
        public static Asn1OctetStringValue Decode(byte[] data)
        {
            Asn1OctetStringValue result = new Asn1OctetStringValue();
            DerDecoder.Decode(result, data);
            return result;
        }

        protected override Asn1Tag Tag
        {
            get { return Asn1Tag.OctetString; }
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
