namespace Rebex.Security.Certificates
{
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// A system certificate store (the current user's and the machine's), read through the
    /// framework's X509Store.
    /// </summary>
    public class CertificateStore
    {
        private readonly StoreName name;

        public CertificateStore(CertificateStoreName name)
        {
            this.name = name == CertificateStoreName.Root ? StoreName.Root : StoreName.Disallowed;
        }

        /// <summary>
        /// The certificates issued by the given name.
        /// </summary>
        public Certificate[] FindCertificates(DistinguishedName issuer, CertificateFindOptions options)
        {
            List<Certificate> found = new List<Certificate>();
            foreach (StoreLocation location in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
            {
                X509Store store = new X509Store(name, location);
                try
                {
                    store.Open(OpenFlags.ReadOnly);
                    foreach (X509Certificate2 certificate in store.Certificates)
                    {
                        if (issuer.Equals(new DistinguishedName(certificate.IssuerName.RawData)))
                            found.Add(new Certificate(certificate.RawData));
                    }
                }
                catch (CryptographicException)
                {
                    // A store that cannot be opened holds nothing to find.
                }
                finally
                {
                    store.Close();
                }
            }
            return found.ToArray();
        }
    }
}
