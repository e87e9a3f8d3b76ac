namespace pelletro
{
    /// <summary>
    /// An ASN.1 value that DerDecoder decodes into and DerWriter encodes from.
    /// </summary>
    internal interface IAsn1Value
    {
        /// <summary>
        /// Called with the tag, form and content length of the element before its content.
        /// </summary>
        void OnElementStart(Asn1Tag tag, bool constructed, int length);

        /// <summary>
        /// Returns the value that takes the child element at <paramref name="index"/>, or null to
        /// skip it.
        /// </summary>
        IAsn1Value GetChild(Asn1Tag tag, bool constructed, int index);

        /// <summary>
        /// Takes the content octets of a primitive element.
        /// </summary>
        void OnContent(byte[] data, int offset, int count);

        /// <summary>
        /// Called when the element has been read.
        /// </summary>
        void OnElementEnd();

        /// <summary>
        /// Writes the element.
        /// </summary>
        void WriteTo(DerWriter writer);
    }
}
