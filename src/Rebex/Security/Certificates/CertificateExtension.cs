namespace Rebex.Security.Certificates
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// An X.509 certificate extension.
    /// </summary>
    public class CertificateExtension
    {
        private readonly string oid;
        private readonly bool critical;
        private readonly byte[] value;

        internal CertificateExtension(string oid, bool critical, byte[] value)
        {
            this.oid = oid;
            this.critical = critical;
            this.value = value;
        }

        /// <summary>
        /// The extension's object identifier.
        /// </summary>
        public string Oid
        {
            get { return oid; }
        }

        /// <summary>
        /// Whether the extension is marked critical.
        /// </summary>
        public bool Critical
        {
            get { return critical; }
        }

        /// <summary>
        /// The DER encoded extension value.
        /// </summary>
        public byte[] Value
        {
            get { return value; }
        }
    }

    /// <summary>
    /// The extensions of a certificate.
    /// </summary>
    public class CertificateExtensionCollection : IEnumerable<CertificateExtension>
    {
        private readonly List<CertificateExtension> extensions = new List<CertificateExtension>();

        internal CertificateExtensionCollection(System.Security.Cryptography.X509Certificates.X509ExtensionCollection source)
        {
            foreach (System.Security.Cryptography.X509Certificates.X509Extension extension in source)
                extensions.Add(new CertificateExtension(extension.Oid.Value, extension.Critical, extension.RawData));
        }

        internal CertificateExtensionCollection(IEnumerable<CertificateExtension> source)
        {
            extensions.AddRange(source);
        }

        /// <summary>
        /// The extension with the given object identifier, or null when there is none.
        /// </summary>
        public CertificateExtension this[string oid]
        {
            get { return extensions.Find(extension => extension.Oid == oid); }
        }

        public IEnumerator<CertificateExtension> GetEnumerator()
        {
            return extensions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
