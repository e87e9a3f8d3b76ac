namespace Rebex.Security.Certificates
{
    using System;
    using System.Security.Cryptography.X509Certificates;
    using Org.BouncyCastle.Asn1;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;

    /// <summary>
    /// An X.509 certificate; the framework's X509Certificate2 parses it.
    /// </summary>
    public partial class Certificate
    {
        private readonly X509Certificate2 certificate;

        /// <summary>
        /// Loads a DER or PEM encoded certificate.
        /// </summary>
        public Certificate(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            certificate = new X509Certificate2(data);
        }

        /// <summary>
        /// The native certificate context.
        /// </summary>
        public IntPtr Handle
        {
            get { return certificate.Handle; }
        }

        /// <summary>
        /// The algorithm of the certificate's public key.
        /// </summary>
        public KeyAlgorithm KeyAlgorithm
        {
            get { return GetPublicKeyInfo().GetKeyAlgorithm(); }
        }

        /// <summary>
        /// The DER encoded certificate.
        /// </summary>
        public byte[] GetRawCertData()
        {
            return (byte[])certificate.RawData.Clone();
        }

        public DistinguishedName GetSubject()
        {
            return new DistinguishedName(certificate.SubjectName.RawData);
        }

        public DistinguishedName GetIssuer()
        {
            return new DistinguishedName(certificate.IssuerName.RawData);
        }

        /// <summary>
        /// The serial number as its big-endian DER content octets.
        /// </summary>
        public byte[] GetSerialNumber()
        {
            byte[] serial = certificate.GetSerialNumber();
            Array.Reverse(serial);
            return serial;
        }

        public string Thumbprint
        {
            get { return certificate.Thumbprint; }
        }

        public DateTime GetEffectiveDate()
        {
            return certificate.NotBefore;
        }

        public DateTime GetExpirationDate()
        {
            return certificate.NotAfter;
        }

        public CertificateExtensionCollection Extensions
        {
            get { return new CertificateExtensionCollection(certificate.Extensions); }
        }

        /// <summary>
        /// The subject key identifier, or null when the certificate has none.
        /// </summary>
        public byte[] GetSubjectKeyIdentifier()
        {
            X509Extension extension = certificate.Extensions["2.5.29.14"];
            return extension == null ? null : pelletro.Asn1OctetStringValue.Decode(extension.RawData).Value;
        }

        /// <summary>
        /// The key identifier of the authority key identifier extension, or null.
        /// </summary>
        public byte[] GetAuthorityKeyIdentifier()
        {
            X509Extension extension = certificate.Extensions["2.5.29.35"];
            if (extension == null)
                return null;
            return Org.BouncyCastle.Asn1.X509.AuthorityKeyIdentifier.GetInstance(Asn1Object.FromByteArray(extension.RawData)).GetKeyIdentifier();
        }

        /// <summary>
        /// The key usage bits; 0 when the certificate has no key usage extension.
        /// </summary>
        public KeyUses GetIntendedUsage()
        {
            X509Extension extension = certificate.Extensions["2.5.29.15"];
            if (extension == null)
                return 0;
            return (KeyUses)new X509KeyUsageExtension(extension, extension.Critical).KeyUsages;
        }

        /// <summary>
        /// The enhanced key usage OIDs, or null when the certificate has no such extension.
        /// </summary>
        public string[] GetEnhancedUsage()
        {
            X509Extension extension = certificate.Extensions["2.5.29.37"];
            if (extension == null)
                return null;
            System.Security.Cryptography.OidCollection usages = new X509EnhancedKeyUsageExtension(extension, extension.Critical).EnhancedKeyUsages;
            string[] result = new string[usages.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = usages[i].Value;
            return result;
        }

        /// <summary>
        /// The CRL distribution points, or null when the certificate has none.
        /// </summary>
        public CrlDistributionPointCollection GetCrlDistributionPoints()
        {
            X509Extension extension = certificate.Extensions["2.5.29.31"];
            return extension == null ? null : new CrlDistributionPointCollection(extension.RawData);
        }

        /// <summary>
        /// The subject public key (the content of its bit string).
        /// </summary>
        public byte[] GetPublicKey()
        {
            return certificate.PublicKey.EncodedKeyValue.RawData;
        }

        public int GetKeySize()
        {
            return GetPublicKeyInfo().GetKeySize();
        }

        public SignatureHashAlgorithm GetSignatureHashAlgorithm()
        {
            return GetSignatureAlgorithm().GetSignatureHashAlgorithm();
        }

        private PublicKeyInfo GetPublicKeyInfo()
        {
            return new PublicKeyInfo(GetPublicKeyAlgorithm(), certificate.PublicKey.EncodedKeyValue.RawData);
        }

        /// <summary>
        /// The public key as BouncyCastle reads it, for its signature checks.
        /// </summary>
        internal Org.BouncyCastle.Crypto.AsymmetricKeyParameter GetBouncyCastleKey()
        {
            return new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate.RawData).GetPublicKey();
        }

        /// <summary>
        /// The signature algorithm.
        /// </summary>
        internal AlgorithmIdentifier GetSignatureAlgorithm()
        {
            return new AlgorithmIdentifier(new ObjectIdentifier(certificate.SignatureAlgorithm.Value));
        }

        /// <summary>
        /// The public key algorithm with its parameters.
        /// </summary>
        internal AlgorithmIdentifier GetPublicKeyAlgorithm()
        {
            PublicKey key = certificate.PublicKey;
            byte[] parameters = key.EncodedParameters.RawData;
            return new AlgorithmIdentifier(new ObjectIdentifier(key.Oid.Value), parameters != null && parameters.Length > 0 ? parameters : null);
        }

        /// <summary>
        /// The curve of an elliptic curve key, or null.
        /// </summary>
        internal string GetKeyCurveOid()
        {
            return KeyAlgorithm == KeyAlgorithm.ECDsa ? pelletro.AlgorithmNames.GetKnownCurveOid(GetPublicKeyAlgorithm()) : null;
        }

        /// <summary>
        /// The basic constraints; a certificate without them is no CA and has no path limit.
        /// </summary>
        internal pelletro.CertificateBasicConstraints GetBasicConstraints()
        {
            X509Extension extension = certificate.Extensions["2.5.29.19"];
            if (extension == null)
                return new pelletro.CertificateBasicConstraints(false, int.MaxValue);
            X509BasicConstraintsExtension constraints = new X509BasicConstraintsExtension(extension, extension.Critical);
            return new pelletro.CertificateBasicConstraints(constraints.CertificateAuthority, constraints.HasPathLengthConstraint ? constraints.PathLengthConstraint : int.MaxValue);
        }

        /// <summary>
        /// The authority information access extension, or null.
        /// </summary>
        internal pelletro.AuthorityInfoAccess GetAuthorityInfoAccess()
        {
            X509Extension extension = certificate.Extensions["1.3.6.1.5.5.7.1.1"];
            return extension == null ? null : new pelletro.AuthorityInfoAccess(extension.RawData);
        }

        /// <summary>
        /// True when issuer's key verifies this certificate's signature.
        /// </summary>
        internal bool IsSignedBy(Certificate issuer)
        {
            return new pelletro.ParsedCertificate(certificate.RawData).IsSignedBy(issuer);
        }
    }
}
