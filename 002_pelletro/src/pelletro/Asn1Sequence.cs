namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// A SEQUENCE of the given values in order, of which the first required ones must be present;
    /// elements past the values are skipped.
    /// </summary>
    internal class Asn1Sequence : hstaz
    {
        private readonly hstaz[] items;
        private readonly int required;
        private int count;

        public Asn1Sequence(int required, params hstaz[] items)
        {
            this.required = required;
            this.items = items;
        }

        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
            mcuqp.vcwsj(zsayt.yckxh, tag, constructed);
        }

        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
        {
            count = index + 1;
            return index < items.Length ? items[index] : null;
        }

        void hstaz.opjoi(byte[] data, int offset, int count)
        {
        }

        void hstaz.yoyxo()
        {
            if (count < required)
                throw new CryptographicException("Invalid ASN.1 data: the sequence lacks elements.");
        }

        void hstaz.qpxke(jwxzq writer)
        {
            writer.uehbr(items);
        }
    }
}
