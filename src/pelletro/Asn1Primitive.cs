namespace pelletro
{
    /// <summary>
    /// Base of the primitive ASN.1 values: one tag, content octets, no children.
    /// </summary>
    internal abstract class Asn1Primitive : IAsn1Value
    {
        /// <summary>
        /// The tag the value is read and written with.
        /// </summary>
        protected abstract Asn1Tag Tag { get; }

        /// <summary>
        /// The content octets to write.
        /// </summary>
        protected abstract byte[] GetContent();

        /// <summary>
        /// Takes the content octets read.
        /// </summary>
        protected abstract void SetContent(byte[] data, int offset, int count);

        /// <summary>
        /// Returns the DER encoding of the value.
        /// </summary>
        public byte[] Encode()
        {
            return DerWriter.Encode(this);
        }

        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Tag, tag, constructed);
        }

        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {
            return null;
        }

        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {
            SetContent(data, offset, count);
        }

        void IAsn1Value.OnElementEnd()
        {
        }

        void IAsn1Value.WriteTo(DerWriter writer)
        {
            writer.WriteElement(Tag, false, GetContent());
        }

        protected static byte[] Copy(byte[] data, int offset, int count)
        {
            byte[] result = new byte[count];
            System.Buffer.BlockCopy(data, offset, result, 0, count);
            return result;
        }
    }
}
