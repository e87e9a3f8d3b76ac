using AlgorithmIdentifier = Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier;

namespace pelletro
{
    /// <summary>
    /// Holds the password-based parameters shared by PBES1 and PBKDF2: the salt, the iteration
    /// count, and an optional PRF.
    /// </summary>
    class PasswordBasedParameters : hstaz
    {
        public byte[] GetSalt()
        {
            // A copy is returned, so callers can change the salt without affecting the parsed
            // value.
            return (byte[])saltOctets.Value.Clone();
        }

        public int IterationCount
        {
            get
            {
                return iterations.ToInt32();
            }
        }

        private readonly xeavs saltOctets = new xeavs();
        private readonly Asn1Integer iterations = new Asn1Integer();

        private AlgorithmIdentifier prfAlgorithm;
        private bool hasIterations;

        /// <summary>
        /// With no PRF given, SHA1 is used. An OID that matches none of the cases returns the enum
        /// default instead of throwing.
        /// </summary>
        public Rebex.Security.Cryptography.HashingAlgorithmId PrfHashAlgorithm
        {
            get
            {
                if (prfAlgorithm == null)
                    return Rebex.Security.Cryptography.HashingAlgorithmId.SHA1;

                string oidAdos = prfAlgorithm.Oid.Value;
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

        public PasswordBasedParameters(byte[] salt, int iterationCount)
        {
            saltOctets = new xeavs(salt);
            iterations = new Asn1Integer(iterationCount);
        }



        void hstaz.bxtxk(zsayt tag, bool constructed, int length)
        {
            mcuqp.vcwsj(zsayt.yckxh, tag, constructed);
        }



        hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
        {


            switch (index)
            {
                case 0:

                    // The salt must be an ibpfx element; any other form at index 0 is rejected.
                    if (tag != zsayt.ibpfx)
                        throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2001: PBES1Parameters is not valid.");

                    return saltOctets;

                case 1:
                    hasIterations = true;
                    return iterations;

                // Index 2 is the optional PRF identifier, which only PBKDF2 parameters carry.
                case 2:
                    prfAlgorithm = new AlgorithmIdentifier();
                    return prfAlgorithm;

                default:
                    return null;
            }





        }



        void hstaz.opjoi(byte[] data, int offset, int count)
        {

        }

        void hstaz.yoyxo()
        {
            // The salt is not checked here; only a missing iteration count is an error.
            if (!hasIterations)
            {
                throw new System.Security.Cryptography.CryptographicException("Rebex Error: 2001: PBES1Parameters is not valid.");
            }
        }

        void hstaz.qpxke(jwxzq writer)
        {

            // The PRF is written only if it is present, so the output matches the parsed form.
            if (prfAlgorithm == null)
            {
                jwxzq output = writer;
                hstaz[] items = new hstaz[]{
				saltOctets,
				iterations,
			};
                output.uehbr(items);
            }
            else
            {
                jwxzq output = writer;
                hstaz[] items = new hstaz[]{
				saltOctets,
				iterations,
                prfAlgorithm,
				};
                output.uehbr(items);
            }


        }
    }
}
