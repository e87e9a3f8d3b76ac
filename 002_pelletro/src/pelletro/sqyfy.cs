namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// RC2-CBC parameters (RFC 8018): an optional parameter version giving the effective key
    /// size, and the IV.
    /// </summary>
    internal class sqyfy : hstaz
    {
        private Asn1Integer version;
        private readonly xeavs iv = new xeavs();
        private bool hasIV;

        /// <summary>
        /// The effective key size in bits: 32 without a version, else the size the version stands
        /// for.
        /// </summary>
        public int oyvqq
        {
            get
            {
                if (version == null)
                    return 32;
                int value = version.ToInt32();
                switch (value)
                {
                    case 160:
                        return 40;
                    case 120:
                        return 64;
                    case 58:
                        return 128;
                }
                if (value >= 256)
                    return value;
                throw new CryptographicException("Unsupported RC2 parameter version.");
            }
        }

        /// <summary>
        /// The IV.
        /// </summary>
        public byte[] zvdsq
        {
            get { return iv.Value; }
        }

        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
            mcuqp.vcwsj(zsayt.yckxh, tag, constructed);
        }

        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
        {
            if (tag == zsayt.opnqc && index == 0)
            {
                version = new Asn1Integer();
                return version;
            }
            if (hasIV)
                return null;
            hasIV = true;
            return iv;
        }

        void hstaz.opjoi(byte[] data, int offset, int count)
        {
        }

        void hstaz.yoyxo()
        {
            if (!hasIV)
                throw new CryptographicException("RC2 parameters are not valid.");
        }

        void hstaz.qpxke(jwxzq writer)
        {
            writer.uehbr(version == null ? new hstaz[] { iv } : new hstaz[] { version, iv });
        }
    }
}
