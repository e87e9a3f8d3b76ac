namespace pelletro
{
    /// <summary>
    /// An ASN.1 value that mcuqp decodes into and jwxzq encodes from.
    /// </summary>
    internal interface hstaz
    {
        /// <summary>
        /// Called with the tag, form and content length of the element before its content.
        /// </summary>
        void bxtxk(zsayt tag, bool constructed, int length);

        /// <summary>
        /// Returns the value that takes the child element at <paramref name="index"/>, or null to
        /// skip it.
        /// </summary>
        hstaz eymtp(zsayt tag, bool constructed, int index);

        /// <summary>
        /// Takes the content octets of a primitive element.
        /// </summary>
        void opjoi(byte[] data, int offset, int count);

        /// <summary>
        /// Called when the element has been read.
        /// </summary>
        void yoyxo();

        /// <summary>
        /// Writes the element.
        /// </summary>
        void qpxke(jwxzq writer);
    }
}
