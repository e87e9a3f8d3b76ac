namespace pelletro
{
    /// <summary>
    /// A value under an explicit context-specific tag: a constructed element holding the value.
    /// </summary>
    internal class Asn1Explicit : IAsn1Value
    {
        private readonly Asn1Tag tag;
        private readonly IAsn1Value inner;

        public Asn1Explicit(Asn1Tag tag, IAsn1Value inner)
        {
            this.tag = tag;
            this.inner = inner;
        }

        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            if (tag != this.tag || !constructed)
                throw new System.Security.Cryptography.CryptographicException("Invalid ASN.1 data: unexpected tag " + tag + ".");
        }

        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {
            return index == 0 ? inner : null;
        }

        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {
        }

        void IAsn1Value.OnElementEnd()
        {
        }

        void IAsn1Value.WriteTo(DerWriter writer)
        {
            writer.WriteElement(tag, true, DerWriter.Encode(inner));
        }
    }
}
