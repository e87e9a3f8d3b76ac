namespace pelletro
{
    using Rebex.Security.Cryptography;
    using AlgorithmIdentifier = Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier;

    /// <summary>
    /// RSASSA-PSS parameters; of them the hash algorithm ([0], SHA-1 when absent) is used.
    /// </summary>
    internal class ogqby : IAsn1Value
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

        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
        }

        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {
            if (tag != Asn1Tag.ContextSpecific0)
                return null;
            hashAlgorithm = new AlgorithmIdentifier();
            return new Asn1Explicit(Asn1Tag.ContextSpecific0, hashAlgorithm);
        }

        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {
        }

        void IAsn1Value.OnElementEnd()
        {
        }

        void IAsn1Value.WriteTo(DerWriter writer)
        {
            if (hashAlgorithm == null)
                writer.WriteSequence(new IAsn1Value[0]);
            else
                writer.WriteSequence(new IAsn1Value[] { new Asn1Explicit(Asn1Tag.ContextSpecific0, hashAlgorithm) });
        }
    }
}
