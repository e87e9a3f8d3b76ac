namespace pelletro
{
    /// <summary>
    /// A value under an explicit context-specific tag: a constructed element holding the value.
    /// </summary>
    internal class Asn1Explicit : hstaz
    {
        private readonly zsayt tag;
        private readonly hstaz inner;

        public Asn1Explicit(zsayt tag, hstaz inner)
        {
            this.tag = tag;
            this.inner = inner;
        }

        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
            if (tag != this.tag || !constructed)
                throw new System.Security.Cryptography.CryptographicException("Invalid ASN.1 data: unexpected tag " + tag + ".");
        }

        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
        {
            return index == 0 ? inner : null;
        }

        void hstaz.opjoi(byte[] data, int offset, int count)
        {
        }

        void hstaz.yoyxo()
        {
        }

        void hstaz.qpxke(jwxzq writer)
        {
            writer.WriteElement(tag, true, jwxzq.ihnrw(inner));
        }
    }
}
