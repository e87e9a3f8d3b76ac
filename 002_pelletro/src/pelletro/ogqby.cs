namespace pelletro
{
    using Rebex.Security.Cryptography;
    using AlgorithmIdentifier = Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier;

    /// <summary>
    /// RSASSA-PSS parameters; of them the hash algorithm ([0], SHA-1 when absent) is used.
    /// </summary>
    internal class ogqby : hstaz
    {
        private AlgorithmIdentifier hashAlgorithm;

        /// <summary>
        /// Returns PSS signature parameters with the hash these parameters name.
        /// </summary>
        public SignatureParameters zoopu()
        {
            SignatureParameters result = new SignatureParameters();
            result.HashAlgorithm = hashAlgorithm == null ? HashingAlgorithmId.SHA1 : hashAlgorithm.GetHashingAlgorithmId(false);
            result.Format = SignatureFormat.Pkcs;
            result.PaddingScheme = SignaturePaddingScheme.Pss;
            return result;
        }

        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
            mcuqp.vcwsj(zsayt.yckxh, tag, constructed);
        }

        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
        {
            if (tag != zsayt.ContextSpecific0)
                return null;
            hashAlgorithm = new AlgorithmIdentifier();
            return new Asn1Explicit(zsayt.ContextSpecific0, hashAlgorithm);
        }

        void hstaz.opjoi(byte[] data, int offset, int count)
        {
        }

        void hstaz.yoyxo()
        {
        }

        void hstaz.qpxke(jwxzq writer)
        {
            if (hashAlgorithm == null)
                writer.uehbr(new hstaz[0]);
            else
                writer.uehbr(new hstaz[] { new Asn1Explicit(zsayt.ContextSpecific0, hashAlgorithm) });
        }
    }
}
