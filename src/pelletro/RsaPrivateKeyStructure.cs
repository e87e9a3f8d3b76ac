/*
 * Holds the integers of an RSA private key sequence and converts them to RSAParameters. The DER
 * decoder maps children by position: version, modulus, public exponent, private exponent, two
 * primes, two CRT exponents and the coefficient. An optional tenth element is kept as raw bytes.
 * OnElementEnd requires the coefficient, so a valid decode has read at least nine children.
 * GetParameters sizes the values from the modulus length, and WriteTo re-encodes the same children
 * in the same order.
 */
using System.Security.Cryptography;

namespace pelletro
{
    class RsaPrivateKeyStructure : IAsn1Value
    {


        /// <summary>
        /// Read and written back, but not used by GetParameters.
        /// </summary>
        private readonly Asn1Integer version = new Asn1Integer();

        private readonly Asn1Integer modulus = new Asn1Integer();
        private readonly Asn1Integer publicExponent = new Asn1Integer();
        private readonly Asn1Integer privateExponent = new Asn1Integer();
        private readonly Asn1Integer prime1 = new Asn1Integer();

        private readonly Asn1Integer prime2 = new Asn1Integer();
        private readonly Asn1Integer exponent1 = new Asn1Integer();
        private readonly Asn1Integer exponent2 = new Asn1Integer();
        private readonly Asn1Integer coefficient = new Asn1Integer();

        /// <summary>
        /// Kept as raw bytes so it can be written back unchanged; null when the sequence had only
        /// nine children.
        /// </summary>
        private Asn1RawElement otherPrimeInfos;
        private bool hasCoefficient;

        public RsaPrivateKeyStructure()
        {
        }

        /// <summary>
        /// D is sized to the modulus length and the CRT values to half of it, using the bounds
        /// passed to ToFixedLength, because RSAParameters expects fixed widths. For example, a 128-byte
        /// modulus gives a 128-byte D and 64-byte P, Q, DP, DQ and InverseQ.
        /// </summary>
        public RSAParameters GetParameters()
        {
            RSAParameters rp;
            int size;

            rp = new RSAParameters();

            // Leading zero bytes, such as the sign byte DER adds before a high first byte, are
            // trimmed so that the modulus length equals the key size in bytes.
            rp.Modulus = Asn1Integer.TrimLeadingZeros(modulus.Value);

            size = rp.Modulus.Length;
            rp.Exponent = Asn1Integer.TrimLeadingZeros(publicExponent.Value);
            rp.D = Asn1Integer.ToFixedLength(privateExponent.Value, size, size + 1);

            // Integer division: a 256-byte modulus gives 128-byte CRT values, and an odd length
            // such as 129 gives 64.
            size /= 2;
            rp.P = Asn1Integer.ToFixedLength(prime1.Value, size, size + 1);
            rp.Q = Asn1Integer.ToFixedLength(prime2.Value, size, size + 1);
            rp.DP = Asn1Integer.ToFixedLength(exponent1.Value, size, size + 1);
            rp.DQ = Asn1Integer.ToFixedLength(exponent2.Value, size, size + 1);
            rp.InverseQ = Asn1Integer.ToFixedLength(coefficient.Value, size, size + 1);

            return rp;
        }

        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
        }



        /// <summary>
        /// Children after the tenth get null and are not stored.
        /// </summary>
        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {



            switch (index)
            {
                case 0:
                    return version;
                case 1:
                    return modulus;
                case 2:
                    return publicExponent;
                case 3:
                    return privateExponent;
                case 4:
                    return prime1;
                case 5:
                    return prime2;
                case 6:
                    return exponent1;
                case 7:
                    return exponent2;
                case 8:
                    hasCoefficient = true;
                    return coefficient;
                case 9:
                    otherPrimeInfos = new Asn1RawElement();
                    return otherPrimeInfos;
            }
            return null;
        }



        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {

        }

        /// <summary>
        /// A sequence that ends before the coefficient throws error 2002.
        /// </summary>
        void IAsn1Value.OnElementEnd()
        {
            if (!hasCoefficient)
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2002: PrivateRSAKey is not valid.");
            }
        }

        /// <summary>
        /// Emits nine elements, or ten when other prime info was parsed.
        /// </summary>
        public void WriteTo(DerWriter writer)
        {
            if (otherPrimeInfos == null)
            {
                DerWriter output = writer;
                IAsn1Value[] items = new IAsn1Value[]{
                version,
                modulus,
                publicExponent,
                privateExponent,
                prime1,
                prime2,
                exponent1,
                exponent2,
                coefficient,
            };
                output.WriteSequence(items);
            }
            else
            {
                DerWriter output = writer;
                IAsn1Value[] items = new IAsn1Value[]{
                version,
                modulus,
                publicExponent,
                privateExponent,
                prime1,
                prime2,
                exponent1,
                exponent2,
                coefficient,
                otherPrimeInfos,
                };
                output.WriteSequence(items);
            }


        }
    }
}
