namespace pelletro
{
    using Rebex.Security.Cryptography;

    /// <summary>
    /// RSAES-OAEP parameters.
    /// </summary>
    internal class qbuzk : IAsn1Value
    {
        /// <summary>
        /// Returns OAEP encryption parameters.
        /// </summary>
        public EncryptionParameters aezdc()
        {
            EncryptionParameters result = new EncryptionParameters();
            result.PaddingScheme = EncryptionPaddingScheme.Oaep;
            return result;
        }

        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
        }

        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {
            return null;
        }

        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {
        }

        void IAsn1Value.OnElementEnd()
        {
        }

        void IAsn1Value.WriteTo(DerWriter writer)
        {
            writer.WriteSequence(new IAsn1Value[0]);
        }
    }
}
