namespace Rebex.Security.Certificates
{
    using System;
    using pelletro;

    /// <summary>
    /// A certificate chain: the end entity first, then its issuers, the root (if present) last.
    /// </summary>
    public class CertificateChain
    {
        private readonly Certificate[] certificates;

        public CertificateChain(params Certificate[] certificates)
        {
            if (certificates == null)
                throw new ArgumentNullException("certificates");
            this.certificates = (Certificate[])certificates.Clone();
        }

        public int Count
        {
            get { return certificates.Length; }
        }

        public Certificate this[int index]
        {
            get { return certificates[index]; }
        }

        /// <summary>
        /// Validates the chain now, with the given options, against the system's root store.
        /// </summary>
        public ValidationResult Validate(ValidationOptions options)
        {
            CertificateValidationParameters parameters = new CertificateValidationParameters();
            parameters.Options = options;
            return CertificateChainValidator.ValidateChain(new CertificateEngine(), OcspCertificateFileRepository.Instance, CrlCertificateFileRepository.Instance, this, parameters, null);
        }
    }

    /// <summary>
    /// The engine that validates certificate chains; this one applies the library's own rules.
    /// </summary>
    public class CertificateEngine
    {
    }

    /// <summary>
    /// What certificate chain validation is asked to do.
    /// </summary>
    public class CertificateValidationParameters
    {
        public CertificateValidationParameters()
        {
            ValidationTime = DateTime.UtcNow;
            RevocationCheckModes = RevocationCheckModes.Ocsp | RevocationCheckModes.Crl;
        }

        public ValidationOptions Options { get; set; }

        /// <summary>
        /// The time the chain must be valid at; now by default.
        /// </summary>
        public DateTime ValidationTime { get; set; }

        /// <summary>
        /// Where revocation is looked up; OCSP and CRLs by default.
        /// </summary>
        public RevocationCheckModes RevocationCheckModes { get; set; }

        /// <summary>
        /// Which certificates get a revocation lookup; the chain without its root by default.
        /// </summary>
        internal RevocationCheckScope RevocationScope = RevocationCheckScope.ChainWithoutRoot;
    }
}
