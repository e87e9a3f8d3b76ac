using AlgorithmIdentifier = Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier;

namespace pelletro
{
    /// <summary>
    /// Holds the PBES2 parameters: the key derivation algorithm followed by the encryption scheme.
    /// </summary>
    class Pbes2Parameters : hstaz
    {
        private AlgorithmIdentifier keyDerivation;
        private AlgorithmIdentifier encryption;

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

        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
            mcuqp.vcwsj(zsayt.yckxh, tag, constructed);
        }



        /// <summary>
        /// Children are assigned by position: index 0 is the key derivation algorithm and index 1
        /// the encryption algorithm.
        /// </summary>
        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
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



        void hstaz.opjoi(byte[] data, int offset, int count)
        {
        }

        /// <summary>
        /// Both identifiers are required, and a missing one throws the same error.
        /// </summary>
        void hstaz.yoyxo()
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

        void hstaz.qpxke(jwxzq writer)
        {
            jwxzq output = writer;
            hstaz[] items = new hstaz[]{
            keyDerivation,
			encryption
		};
            output.uehbr(items);
        }
    }
}
