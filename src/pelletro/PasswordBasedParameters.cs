/*
 * Holds password-based key derivation parameters: a salt octet string, an iteration count integer
 * and an optional PRF algorithm identifier. The DER decoder fills it through GetChild, which
 * routes the three children by position, or the second constructor builds it from a salt and a
 * count for encoding. EncryptedPrivateKeyInfo.Decrypt reads it through GetSalt, IterationCount and
 * PrfHashAlgorithm for PBES1, PKCS#12 and PBES2 alike.
 */
using AlgorithmIdentifier = Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier;

namespace pelletro
{
    class PasswordBasedParameters : IAsn1Value
    {
        /// <summary>
        /// Returns a clone, so the caller can change the array without touching the stored salt.
        /// </summary>
        public byte[] GetSalt()
        {
            return (byte[])saltOctets.Value.Clone();
        }

        public int IterationCount
        {
            get
            {
                // Converted through ToInt32 on every read; nothing is cached.
                return iterations.ToInt32();
            }
        }

        private readonly Asn1OctetStringValue saltOctets = new Asn1OctetStringValue();
        private readonly Asn1Integer iterations = new Asn1Integer();

        private AlgorithmIdentifier prfAlgorithm;
        /// <summary>
        /// Set when the second child is seen. OnElementEnd requires it, which makes the iteration
        /// count mandatory while the PRF stays optional.
        /// </summary>
        private bool hasIterations;

        public Rebex.Security.Cryptography.HashingAlgorithmId PrfHashAlgorithm
        {
            get
            {
                // With no third child, the hash defaults to SHA1.
                if (prfAlgorithm == null)
                    return Rebex.Security.Cryptography.HashingAlgorithmId.SHA1;

                string oidAdos = prfAlgorithm.Oid.Value;
                // Maps five listed OIDs to SHA1 through SHA512. Any other OID returns the enum's
                // default value instead of throwing.
                switch (oidAdos)
                {

                    case "1.2.840.113549.1.12.1.2.a7":
                        return Rebex.Security.Cryptography.HashingAlgorithmId.SHA1;

                    case "1.2.840.113549.1.12.1.2.a11":
                        return Rebex.Security.Cryptography.HashingAlgorithmId.SHA224;

                    case "1.2.840.113549.1.12.1.2.a15":
                        return Rebex.Security.Cryptography.HashingAlgorithmId.SHA256;

                    case "1.2.840.113549.1.12.1.2.a19":
                        return Rebex.Security.Cryptography.HashingAlgorithmId.SHA384;

                    case "1.2.840.113549.1.12.1.2.a23":
                        return Rebex.Security.Cryptography.HashingAlgorithmId.SHA512;


                }

                return default(Rebex.Security.Cryptography.HashingAlgorithmId);
            }
        }

        public PasswordBasedParameters()
        {
        }

        /// <summary>
        /// Builds parameters for encoding. No PRF is set, so WriteTo emits two elements.
        /// </summary>
        public PasswordBasedParameters(byte[] salt, int iterationCount)
        {
            saltOctets = new Asn1OctetStringValue(salt);
            iterations = new Asn1Integer(iterationCount);
        }



        /// <summary>
        /// The parameters must form a constructed sequence.
        /// </summary>
        void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
        {
            DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
        }



        IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
        {


            switch (index)
            {
                case 0:

                    // The salt must be an OctetString element; any other form at index 0 is rejected.
                    if (tag != Asn1Tag.OctetString)
                        throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2001: PBES1Parameters is not valid.");

                    return saltOctets;

                case 1:
                    hasIterations = true;
                    return iterations;

                case 2:
                    prfAlgorithm = new AlgorithmIdentifier();
                    return prfAlgorithm;

                default:
                    return null;
            }





        }



        void IAsn1Value.OnContent(byte[] data, int offset, int count)
        {

        }

        void IAsn1Value.OnElementEnd()
        {
            if (!hasIterations)
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2001: PBES1Parameters is not valid.");
            }
        }

        /// <summary>
        /// The PRF identifier is written only when one is present, so input that had none keeps its
        /// two-element form.
        /// </summary>
        void IAsn1Value.WriteTo(DerWriter writer)
        {

            if (prfAlgorithm == null)
            {
                DerWriter output = writer;
                IAsn1Value[] items = new IAsn1Value[]{
				saltOctets,
				iterations,
			};
                output.WriteSequence(items);
            }
            else
            {
                DerWriter output = writer;
                IAsn1Value[] items = new IAsn1Value[]{
				saltOctets,
				iterations,
                prfAlgorithm,
				};
                output.WriteSequence(items);
            }


        }
    }
}
