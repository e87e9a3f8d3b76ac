namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// RC2-CBC parameters (RFC 8018): an optional parameter version giving the effective key
    /// size, and the IV.
    /// </summary>
    internal class sqyfy : IAsn1Value
    {
        private Asn1Integer version;
        private readonly Asn1OctetStringValue iv = new Asn1OctetStringValue();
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

        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
        }

        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {
            if (tag == Asn1Tag.Integer && index == 0)
            {
                version = new Asn1Integer();
                return version;
            }
            if (hasIV)
                return null;
            hasIV = true;
            return iv;
        }

        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {
        }

        void IAsn1Value.OnElementEnd()
        {
            if (!hasIV)
                throw new CryptographicException("RC2 parameters are not valid.");
        }

        void IAsn1Value.WriteTo(DerWriter writer)
        {
            writer.WriteSequence(version == null ? new IAsn1Value[] { iv } : new IAsn1Value[] { version, iv });
        }
    }
}
