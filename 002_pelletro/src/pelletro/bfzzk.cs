namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// DSA domain parameters: p, q and g.
    /// </summary>
    internal class bfzzk : hstaz
    {
        private readonly rejcn p;
        private readonly rejcn q;
        private readonly rejcn g;
        private bool hasG;

        public bfzzk()
            : this(new rejcn(), new rejcn(), new rejcn())
        {
        }

        public bfzzk(rejcn p, rejcn q, rejcn g)
        {
            this.p = p;
            this.q = q;
            this.g = g;
        }

        /// <summary>
        /// Decodes DER parameters into DSAParameters with P, Q and G set.
        /// </summary>
        public static DSAParameters njtzz(byte[] data)
        {
            bfzzk parameters = new bfzzk();
            mcuqp.wrglr(parameters, data);
            DSAParameters result = new DSAParameters();
            result.P = rejcn.kzhxf(parameters.p.vbmxb);
            result.Q = rejcn.kzhxf(parameters.q.vbmxb);
            result.G = rejcn.kzhxf(parameters.g.vbmxb);
            return result;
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
                    return p;
                case 1:
                    return q;
                case 2:
                    hasG = true;
                    return g;
                default:
                    return null;
            }
        }

        void hstaz.opjoi(byte[] data, int offset, int count)
        {
        }

        void hstaz.yoyxo()
        {
            if (!hasG)
                throw new CryptographicException("DSA parameters are not valid.");
        }

        void hstaz.qpxke(jwxzq writer)
        {
            writer.uehbr(new hstaz[] { p, q, g });
        }
    }
}
