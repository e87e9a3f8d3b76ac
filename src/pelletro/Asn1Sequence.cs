namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// A SEQUENCE of the given values in order, of which the first required ones must be present;
    /// elements past the values are skipped.
    /// </summary>
    internal class Asn1Sequence : IAsn1Value
    {
        private readonly IAsn1Value[] items;
        private readonly int required;
        private int count;

        public Asn1Sequence(int required, params IAsn1Value[] items)
        {
            this.required = required;
            this.items = items;
        }

        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
        }

        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {
            count = index + 1;
            return index < items.Length ? items[index] : null;
        }

        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {
        }

        void IAsn1Value.OnElementEnd()
        {
            if (count < required)
                throw new CryptographicException("Invalid ASN.1 data: the sequence lacks elements.");
        }

        void IAsn1Value.WriteTo(DerWriter writer)
        {
            writer.WriteSequence(items);
        }
    }
}
