namespace pelletro
{
    /// <summary>
    /// Any ASN.1 element, kept as its whole DER encoding; DerDecoder fills it without decoding the
    /// content.
    /// </summary>
    internal class Asn1RawElement : IAsn1Value
    {
        public Asn1RawElement()
        {
        }

        public Asn1RawElement(byte[] encoded)
        {
            Encoded = encoded;
        }

        /// <summary>
        /// The DER encoding of the element.
        /// </summary>
        public byte[] Encoded { get; set; }

        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
        }

        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {
            return null;
        }

        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {
        }

        void IAsn1Value.OnElementEnd()
        {
        }

        void IAsn1Value.WriteTo(DerWriter writer)
        {
            writer.WriteEncoded(Encoded);
        }
    }
}
