namespace Rebex.Security.Certificates
{
    using System;
    using System.Security.Cryptography.X509Certificates;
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
            get
            {
                PublicKey key = certificate.PublicKey;
                byte[] parameters = key.EncodedParameters.RawData;
                AlgorithmIdentifier algorithm = new AlgorithmIdentifier(new ObjectIdentifier(key.Oid.Value), parameters != null && parameters.Length > 0 ? parameters : null);
                return new PublicKeyInfo(algorithm, key.EncodedKeyValue.RawData).GetKeyAlgorithm();
            }
        }
    }
}
