/*
 * Holds a parsed encrypted private key container, made of an algorithm identifier followed by an
 * octet string of ciphertext, and decrypts it with a password. The DER decoder fills the two
 * fields through GetChild, and OnElementEnd rejects input that lacks either one, so Decrypt can
 * rely on both after a successful decode. Decrypt picks a cipher, key size and derivation scheme
 * from the algorithm OID. It reads salt and iteration count through PasswordBasedParameters, first
 * unwrapping Pbes2Parameters where needed, then derives key material, decrypts with cipher padding
 * off and strips PKCS#7 padding itself. WriteTo re-encodes the same two elements as a sequence.
 */
using AlgorithmIdentifier = Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier;

namespace pelletro
{
    class EncryptedPrivateKeyInfo : IAsn1Value
    {
        /// <summary>
        /// Selects how Decrypt turns the password into key material: one 16-byte output split into
        /// key and IV, two PKCS#12 generators for key and IV, or a PBKDF2 derivation that sets only
        /// the key.
        /// </summary>
        private enum PasswordBasedScheme
        {
            Pbes1,
            Pbes2,
            Pkcs12
        }

        /// <summary>
        /// Set by GetChild when the first child element is seen; it stays null until then, and
        /// OnElementEnd checks it.
        /// </summary>
        private AlgorithmIdentifier algorithm;
        /// <summary>
        /// Holds the result of algorithm.Duplicate(), made on the first read of jemig and returned
        /// again on later reads.
        /// </summary>
        private AlgorithmIdentifier algorithmCopy;
        private readonly Asn1OctetStringValue encryptedContent = new Asn1OctetStringValue();
        /// <summary>
        /// Records that a second child was present. The octet string object exists from
        /// construction, so this flag, not its contents, shows that the element was read.
        /// </summary>
        private bool hasEncryptedContent;

        /// <summary>
        /// Returns null before any algorithm has been parsed; otherwise it returns the same cached
        /// duplicate on every call.
        /// </summary>
        public AlgorithmIdentifier jemig
        {
            get
            {
                if ((algorithm != null))
                {
                    if (algorithmCopy == null)
                        algorithmCopy = algorithm.Duplicate();


                    return algorithmCopy;
                }

                return null;
            }
        }

        /// <summary>
        /// Derives the key from pwd using the scheme chosen by the algorithm OID, decrypts the
        /// content, and returns the decrypted bytes passed through RemovePkcs7Padding with the block size in
        /// bytes.
        /// </summary>
        public byte[] Decrypt(string pwd)
        {
            // Defaults that apply unless a case overrides them: SHA1 hash, PKCS#12 derivation, and
            // a 64-bit key and block size. The RC2 and TripleDES PKCS#12 cases keep the 64-bit
            // block; the RC4 cases change it.
            Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm = Rebex.Security.Cryptography.HashingAlgorithmId.SHA1;
            Rebex.Security.Cryptography.SymmetricKeyAlgorithm symmetricKey = null;
            PasswordBasedScheme pbe = PasswordBasedScheme.Pkcs12;

            string symmetricAlgorithmName = null;
            int keySize = 64;
            int blockSize = 64;
            // Starts as the outer algorithm parameters; only the PBES2 case replaces it.
            var parameters = algorithm.Parameters;

            // Each case fixes the cipher name and the scheme. Cases that name no scheme keep
            // Pkcs12, and an unrecognised OID throws error 2000.
            switch (algorithm.Oid.Value) {


                case "1.2.840.113549.1.5.10":
                    symmetricAlgorithmName = "DES";
                    pbe = PasswordBasedScheme.Pbes1;
                    break;

                // In the PBES2 case the cipher object, with its mode and key size, comes from the
                // nested encryption scheme rather than being built below. Only one key derivation
                // OID is accepted; any other throws error 2002.
                case "1.2.840.113549.1.5.13":
                    symmetricAlgorithmName = null;
                    Pbes2Parameters pbes2Parameters = new Pbes2Parameters();
                    DerDecoder.Decode(pbes2Parameters, parameters);
                    if (pbes2Parameters.KeyDerivationAlgorithm.Oid.Value != "1.2.840.113549.1.5.12")
                        throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2002: Key derivation algorithm is not supported.");
                    // From this point, parameters holds the key derivation parameters rather than
                    // the PBES2 wrapper, so the PasswordBasedParameters parse below reads the salt and iteration
                    // count.
                    parameters = pbes2Parameters.KeyDerivationAlgorithm.Parameters;
                    symmetricKey = pbes2Parameters.EncryptionScheme.GetSymmetricKeyAlgorithm();
                    // Padding is turned off so that RemovePkcs7Padding handles padding, using the block size
                    // passed in.
                    symmetricKey.Padding = System.Security.Cryptography.PaddingMode.None;
                    pbe = PasswordBasedScheme.Pbes2;
                    keySize = symmetricKey.KeySize;
                    break;

                // Same DES setup as the first case, but with MD5 as the hash.
                case "1.2.840.113549.1.5.3":
                    hashAlgorithm = Rebex.Security.Cryptography.HashingAlgorithmId.MD5;
                    symmetricAlgorithmName = "DES";
                    pbe = PasswordBasedScheme.Pbes1;
                    break;

                case "1.2.840.113549.1.5.6":
                    hashAlgorithm = Rebex.Security.Cryptography.HashingAlgorithmId.MD5;
                    symmetricAlgorithmName = "RC2";
                    pbe = PasswordBasedScheme.Pbes1;
                    break;

                case "1.2.840.113549.1.5.11":
                    symmetricAlgorithmName = "RC2";
                    pbe = PasswordBasedScheme.Pbes1;
                    break;

                // The two RC4 cases differ only in key size, 128 bits here and 40 bits in the next
                // case.
                case "1.2.840.113549.1.12.1.1":
                    symmetricAlgorithmName = "RC4";
                    keySize = 128;
                    // RC4 is a stream cipher, so its block size is set to 8 bits, which gives
                    // RemovePkcs7Padding a block size of 1 byte.
                    blockSize = 8;
                    break;

                case "1.2.840.113549.1.12.1.2":
                    symmetricAlgorithmName = "RC4";
                    keySize = 40;
                    blockSize = 8;
                    break;

                case "1.2.840.113549.1.12.1.5":
                    symmetricAlgorithmName = "RC2";

                    keySize = 128;
                    break;

                case "1.2.840.113549.1.12.1.6":
                    symmetricAlgorithmName = "RC2";

                    keySize = 40;
                    break;

                case "1.2.840.113549.1.12.1.3":
                    symmetricAlgorithmName = "TripleDES";

                    keySize = 192;
                    break;

                case "1.2.840.113549.1.12.1.4":
                    symmetricAlgorithmName = "TripleDES";

                    keySize = 128;
                    break;

                default:
                    throw new System.Security.Cryptography.CryptographicException(TextHelper.Format("Rebex Error: 2000: '{0}' is not supported.", algorithm.Oid.Value));
            }

            // At this point only the PBES2 case has created a cipher. Every other case builds one
            // here in CBC mode with padding off, for example TripleDES with a 192-bit key and a
            // 64-bit block.
            if (symmetricKey == null)
            {
                symmetricKey = new Rebex.Security.Cryptography.SymmetricKeyAlgorithm(symmetricAlgorithmName);
                symmetricKey.Mode = System.Security.Cryptography.CipherMode.CBC;
                symmetricKey.Padding = System.Security.Cryptography.PaddingMode.None;
                symmetricKey.KeySize = keySize;
                symmetricKey.BlockSize = blockSize;
            }

            if (symmetricKey == null)
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2001: Symmetric key is null.");
            }

            // Both the PBES1/PKCS#12 parameters and the PBES2 key derivation parameters are read
            // as salt, iteration count and an optional PRF. A sequence with no iteration count
            // throws in PasswordBasedParameters.OnElementEnd.
            PasswordBasedParameters pbes1Parameters = new PasswordBasedParameters();
            DerDecoder.Decode(pbes1Parameters, parameters);
            var salt_ada = pbes1Parameters.GetSalt();
            int iterationCount_ada = pbes1Parameters.IterationCount;
            switch (pbe)
            {
                case PasswordBasedScheme.Pbes1:
                    // The generator yields 16 bytes. The first 8 become the key and the next 8 the
                    // IV, which matches the 64-bit key size these cases keep.
                    var pkbdf1Gen = new cakpi(hashAlgorithm, pwd, salt_ada, iterationCount_ada);
                    byte[] derivedBytes = pkbdf1Gen.GetBytes(16);

                    byte[] keyBytes = new byte[8];
                    byte[] ivBytes = new byte[8];

                    System.Array.Copy(derivedBytes, 0, keyBytes, 0, keyBytes.Length);

                    System.Array.Copy(derivedBytes, keyBytes.Length, ivBytes, 0, ivBytes.Length);

                    symmetricKey.SetKey(keyBytes);
                    symmetricKey.SetIV(ivBytes);

                    break;

                case PasswordBasedScheme.Pkcs12:
                    // Both generators take the same inputs and differ only in the last argument:
                    // the one with 1 derives the key and the one with 2 derives the IV.
                    var pwdDerivation_k1 = new Rebex.Security.Cryptography.Pkcs12KeyGenerator(hashAlgorithm, pwd, salt_ada, iterationCount_ada, 1);
                    var pwdDerivation_k2 = new Rebex.Security.Cryptography.Pkcs12KeyGenerator(hashAlgorithm, pwd, salt_ada, iterationCount_ada, 2);

                    symmetricKey.DeriveKey(pwdDerivation_k1);
                    symmetricKey.DeriveIV(pwdDerivation_k2);
                    break;

                case PasswordBasedScheme.Pbes2:
                    // Uses the PRF hash from the key derivation parameters, which is SHA1 when
                    // none was given. Unlike the other two schemes, only DeriveKey is called here.
                    var pwdDerivation_k1_2 = new Rebex.Security.Cryptography.Rfc2898DeriveBytes(pbes1Parameters.PrfHashAlgorithm, pwd, salt_ada, iterationCount_ada);
                    symmetricKey.DeriveKey(pwdDerivation_k1_2);
                    break;
            }

            var encryptedData = encryptedContent.Value;

            var icryptoTransform = symmetricKey.CreateDecryptor();
            encryptedData = icryptoTransform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);

            // The block size is in bits, so it is divided by 8. A 64-bit block gives 8 bytes for
            // DES, RC2 and TripleDES, and RC4's 8-bit block gives 1.
            return Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.RemovePkcs7Padding(encryptedData, encryptedData.Length, symmetricKey.BlockSize / 8);
        }


        /// <summary>
        /// Rejects anything other than a constructed sequence as the outer element.
        /// </summary>
        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
        }



        /// <summary>
        /// Child 0 becomes a new algorithm identifier and child 1 fills the content octet string.
        /// Any later child gets null and is not stored.
        /// </summary>
        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {

            switch (index)
            {

                case 0:
                    algorithm = new AlgorithmIdentifier();
                    return algorithm;

                case 1:
                    hasEncryptedContent = true;
                    return encryptedContent;

                default:
                    return null;
            }


        }



        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {

        }

        /// <summary>
        /// Runs after all children have been read. An algorithm and a content element are both
        /// required; a missing one throws error 2003 or 2004.
        /// </summary>
        void IAsn1Value.OnElementEnd()
        {
            if (this.algorithm == null)
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2003: PEncryptedInfo is not valid.");
            }

            if (hasEncryptedContent == false)
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2004: Encrypted data in EncryptedPrivateKeyInfo are not valid.");
            }
        }

        /// <summary>
        /// Writes the algorithm, then the content, as a sequence, in the same order GetChild reads
        /// them.
        /// </summary>
        void IAsn1Value.WriteTo(DerWriter writer)
        {
            DerWriter output = writer;
            IAsn1Value[] items = new IAsn1Value[]{
            algorithm,
            encryptedContent,
            };

            output.WriteSequence(items);
        }
    }
}
