using System.Security.Cryptography;

namespace pelletro
{
    /// <summary>
    /// Holds an RSA public key: the modulus followed by the public exponent.
    /// </summary>
    class RsaPublicKeyStructure : hstaz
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
            // Only the modulus and exponent are filled, so the result cannot be used for
            // private-key operations.
            RSAParameters rp = new RSAParameters();
            rp.Modulus = Asn1Integer.TrimLeadingZeros(modulus.Value);
            rp.Exponent = Asn1Integer.TrimLeadingZeros(exponent.Value);

            return rp;
        }



        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
            mcuqp.vcwsj(zsayt.yckxh, tag, constructed);
        }



        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
        {

            switch (index)
            {

                case 0:
                    return modulus;

                case 1:
                    // Seeing index 1 proves that both fields were present.
                    hasExponent = true;
                    return exponent;
            }
            return null;
        }

        void hstaz.opjoi(byte[] data, int offset, int count)
        {

        }

        void hstaz.yoyxo()
        {
            if (!hasExponent)
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2002: RSAPublicKey is not valid.");
            }
        }

        public void qpxke(jwxzq writer)
        {
            jwxzq output = writer;
            hstaz[] items = new hstaz[]{
            modulus,
            exponent,
			};

            output.uehbr(items);
        }
        private bool hasExponent;
    }
}
