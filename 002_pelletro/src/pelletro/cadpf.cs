using System.Security.Cryptography;

namespace pelletro
{
    /// <summary>
    /// Holds an RSA private key in the usual element order, from version to coefficient, with
    /// optional other prime infos.
    /// </summary>
    class cadpf : hstaz
    {


        private readonly rejcn version = new rejcn();

        private readonly rejcn modulus = new rejcn();
        private readonly rejcn publicExponent = new rejcn();
        private readonly rejcn privateExponent = new rejcn();
        private readonly rejcn prime1 = new rejcn();

        private readonly rejcn prime2 = new rejcn();
        private readonly rejcn exponent1 = new rejcn();
        private readonly rejcn exponent2 = new rejcn();
        private readonly rejcn coefficient = new rejcn();

        private pzkdo otherPrimeInfos;
        private bool hasCoefficient;

        public cadpf()
        {
        }

        /// <summary>
        /// D is sized to the modulus length and the CRT values to half of it, using the bounds
        /// passed to vkqgo, because RSAParameters expects fixed widths. For example, a 128-byte
        /// modulus gives a 128-byte D and 64-byte P, Q, DP, DQ and InverseQ.
        /// </summary>
        public RSAParameters tmdru()
        {
            RSAParameters rp;
            int size;

            rp = new RSAParameters();

            rp.Modulus = rejcn.kzhxf(modulus.vbmxb);

            size = rp.Modulus.Length;
            rp.Exponent = rejcn.kzhxf(publicExponent.vbmxb);
            rp.D = rejcn.vkqgo(privateExponent.vbmxb, size, size + 1);

            // This assumes an even modulus length; with an odd length, the integer division sizes
            // the primes one byte short.
            size /= 2;
            rp.P = rejcn.vkqgo(prime1.vbmxb, size, size + 1);
            rp.Q = rejcn.vkqgo(prime2.vbmxb, size, size + 1);
            rp.DP = rejcn.vkqgo(exponent1.vbmxb, size, size + 1);
            rp.DQ = rejcn.vkqgo(exponent2.vbmxb, size, size + 1);
            rp.InverseQ = rejcn.vkqgo(coefficient.vbmxb, size, size + 1);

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
                    otherPrimeInfos = new pzkdo();
                    return otherPrimeInfos;
            }
            return null;
        }



        void hstaz.opjoi(byte[] data, int offset, int count)
        {

        }

        /// <summary>
        /// Reaching the coefficient at index 8 means all the required fields came before it.
        /// </summary>
        void hstaz.yoyxo()
        {
            if (!hasCoefficient)
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2002: PrivateRSAKey is not valid.");
            }
        }

        public void qpxke(jwxzq writer)
        {
            if (otherPrimeInfos == null)
            {
                jwxzq output = writer;
                hstaz[] items = new hstaz[]{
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
                output.uehbr(items);
            }
            else
            {
                jwxzq output = writer;
                hstaz[] items = new hstaz[]{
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
                output.uehbr(items);
            }


        }
    }
}
