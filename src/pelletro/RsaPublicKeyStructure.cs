/*
 * Holds an RSA public key as modulus and exponent integers, either decoded from a DER sequence or
 * built from RSAParameters for encoding. GetChild hands out the modulus first and the exponent
 * second, and OnElementEnd rejects a sequence without the exponent. GetParameters returns both
 * values with leading zeros trimmed, and WriteTo writes them back in the same order.
 */
using System.Security.Cryptography;

namespace pelletro
{
    class RsaPublicKeyStructure : IAsn1Value
    {
        private readonly Asn1Integer modulus = new Asn1Integer();
        private readonly Asn1Integer exponent = new Asn1Integer();
        /// <summary>
        /// Initializes new instances of <see cref="cbhav"/>.
        /// </summary>
        public RsaPublicKeyStructure()
        {
        }

        /// <summary>
        /// Initializes new instances of <see cref="cbhav"/>.
        /// </summary>
        public RsaPublicKeyStructure(RSAParameters rp)
        {
            modulus = new Asn1Integer(rp.Modulus, false);
            exponent = new Asn1Integer(rp.Exponent, false);
        }

        /// <summary>
        /// Gets <see cref="RSAParameters"/> for this instance.
        /// </summary>
        public RSAParameters GetParameters()
        {
            RSAParameters rp = new RSAParameters();
            // Trimming removes leading zero bytes, such as a DER sign byte, so the Modulus length
            // matches the key size in bytes.
            rp.Modulus = Asn1Integer.TrimLeadingZeros(modulus.Value);
            rp.Exponent = Asn1Integer.TrimLeadingZeros(exponent.Value);

            return rp;
        }



        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
        }



        /// <summary>
        /// Only two children are used; a third or later child gets null.
        /// </summary>
        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {

            switch (index)
            {

                case 0:
                    return modulus;

                case 1:
                    hasExponent = true;
                    return exponent;
            }
            return null;
        }

        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {

        }

        void IAsn1Value.OnElementEnd()
        {
            if (!hasExponent)
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2002: RSAPublicKey is not valid.");
            }
        }

        public void WriteTo(DerWriter writer)
        {
            DerWriter output = writer;
            IAsn1Value[] items = new IAsn1Value[]{
            modulus,
            exponent,
			};

            output.WriteSequence(items);
        }
        /// <summary>
        /// Set when the second child is met and checked in OnElementEnd; it starts false for both
        /// constructors.
        /// </summary>
        private bool hasExponent;
    }
}
