namespace pelletro
{
    /// <summary>
    /// An ASN.1 string of the given string type, kept as its encoded octets.
    /// </summary>
    internal class wwguo : Asn1Primitive
    {
        private readonly zsayt stringType;
        private byte[] value;

        public wwguo(zsayt stringType, byte[] value)
        {
            this.stringType = stringType;
            this.value = value;
        }

        protected override zsayt Tag
        {
            get { return stringType; }
        }

        protected override byte[] GetContent()
        {
            return value;
        }

        protected override void SetContent(byte[] data, int offset, int count)
        {
            value = Copy(data, offset, count);
        }
    }
}
