namespace pelletro
{
    /// <summary>
    /// ASN.1 OCTET STRING.
    /// </summary>
    internal class xeavs : Asn1Primitive
    {
        private byte[] value;

        public xeavs()
        {
        }

        public xeavs(byte[] value)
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
        public static xeavs gzbwh(byte[] data)
        {
            xeavs result = new xeavs();
            mcuqp.wrglr(result, data);
            return result;
        }

        protected override zsayt Tag
        {
            get { return zsayt.ibpfx; }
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
