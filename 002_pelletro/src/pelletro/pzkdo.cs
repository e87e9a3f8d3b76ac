namespace pelletro
{
    /// <summary>
    /// Any ASN.1 element, kept as its whole DER encoding; mcuqp fills it without decoding the
    /// content.
    /// </summary>
    internal class pzkdo : hstaz
    {
        public pzkdo()
        {
        }

        public pzkdo(byte[] encoded)
        {
            rifap = encoded;
        }

        /// <summary>
        /// The DER encoding of the element.
        /// </summary>
        public byte[] rifap { get; set; }

        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
        }

        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
        {
            return null;
        }

        void hstaz.opjoi(byte[] data, int offset, int count)
        {
        }

        void hstaz.yoyxo()
        {
        }

        void hstaz.qpxke(jwxzq writer)
        {
            writer.WriteEncoded(rifap);
        }
    }
}
