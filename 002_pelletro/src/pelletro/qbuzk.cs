namespace pelletro
{
    using Rebex.Security.Cryptography;

    /// <summary>
    /// RSAES-OAEP parameters.
    /// </summary>
    internal class qbuzk : hstaz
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

        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
            mcuqp.vcwsj(zsayt.yckxh, tag, constructed);
        }

        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
        {
            return null;
        }

        void hstaz.opjoi(byte[] data, int offset, int count)
        {
        }

        void hstaz.yoyxo()
        {
        }

        void hstaz.qpxke(jwxzq writer)
        {
            writer.uehbr(new hstaz[0]);
        }
    }
}
