namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// DSA domain parameters: p, q and g.
    /// </summary>
    internal class bfzzk : Asn1Sequence
    {
        private readonly Asn1Integer p;
        private readonly Asn1Integer q;
        private readonly Asn1Integer g;

        public bfzzk()
            : this(new Asn1Integer(), new Asn1Integer(), new Asn1Integer())
        {
        }

        public bfzzk(Asn1Integer p, Asn1Integer q, Asn1Integer g)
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
            DerDecoder.Decode(parameters, data);
            DSAParameters result = new DSAParameters();
            result.P = Asn1Integer.TrimLeadingZeros(parameters.p.Value);
            result.Q = Asn1Integer.TrimLeadingZeros(parameters.q.Value);
            result.G = Asn1Integer.TrimLeadingZeros(parameters.g.Value);
            return result;
        }
    }
}
