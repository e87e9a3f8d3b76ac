namespace pelletro
{
    /// <summary>
    /// Base of the primitive ASN.1 values: one tag, content octets, no children.
    /// </summary>
    internal abstract class Asn1Primitive : hstaz
    {
        /// <summary>
        /// The tag the value is read and written with.
        /// </summary>
        protected abstract zsayt Tag { get; }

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
        public byte[] thsbg()
        {
            return jwxzq.ihnrw(this);
        }

        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
            mcuqp.vcwsj(Tag, tag, constructed);
        }

        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
        {
            return null;
        }

        void hstaz.opjoi(byte[] data, int offset, int count)
        {
            SetContent(data, offset, count);
        }

        void hstaz.yoyxo()
        {
        }

        void hstaz.qpxke(jwxzq writer)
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
