namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// DSA domain parameters: p, q and g.
    /// </summary>
    internal class bfzzk : Asn1Sequence
    {
        private readonly rejcn p;
        private readonly rejcn q;
        private readonly rejcn g;

        public bfzzk()
            : this(new rejcn(), new rejcn(), new rejcn())
        {
        }

        public bfzzk(rejcn p, rejcn q, rejcn g)
            : base(3, p, q, g)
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
    }
}
