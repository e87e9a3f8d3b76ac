/*
 * Holds the two algorithm identifiers of a PBES2 parameter sequence: the key derivation function
 * first and the encryption scheme second. The DER decoder fills them by child position through
 * GetChild, and OnElementEnd throws if either is missing, so EncryptedPrivateKeyInfo.Decrypt can
 * read both after a successful decode. The second constructor sets both directly for encoding, and
 * WriteTo writes them in that same order.
 */
using AlgorithmIdentifier = Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier;

namespace pelletro
{
    class Pbes2Parameters : IAsn1Value
    {
        private AlgorithmIdentifier keyDerivation;
        private AlgorithmIdentifier encryption;

        /// <summary>
        /// Both are null until they are decoded or passed to the constructor.
        /// </summary>
        public AlgorithmIdentifier KeyDerivationAlgorithm { get { return keyDerivation; } }
        public AlgorithmIdentifier EncryptionScheme { get { return encryption; } }

        public Pbes2Parameters()
        {
        }

        public Pbes2Parameters(AlgorithmIdentifier keyDerivationAlgorithm, AlgorithmIdentifier encryptionAlgorithm)
        {
            keyDerivation = keyDerivationAlgorithm;
            encryption = encryptionAlgorithm;
        }

        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
        }



        /// <summary>
        /// A third or later child gets null and is not stored.
        /// </summary>
        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {


            switch (index)
            {
                case 0:
                    keyDerivation = new AlgorithmIdentifier();
                    return keyDerivation;

                case 1:
                    encryption = new AlgorithmIdentifier();
                    return encryption;

                default:
                    return null;
            }
        }



        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {
        }

        /// <summary>
        /// Both checks throw the same error 2001 message, so the message does not say which
        /// identifier was missing.
        /// </summary>
        void IAsn1Value.OnElementEnd()
        {

            if ((this.keyDerivation == null))
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2001: PEncryptedInfo is not valid.");
            }

            if ((this.encryption == null))
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2001: PEncryptedInfo is not valid.");
            }
        }

        void IAsn1Value.WriteTo(DerWriter writer)
        {
            DerWriter output = writer;
            IAsn1Value[] items = new IAsn1Value[]{
            keyDerivation,
			encryption
		};
            output.WriteSequence(items);
        }
    }
}
