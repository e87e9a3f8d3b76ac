namespace Rebex.Security.Certificates
{
    using System.Collections;
    using System.Collections.Generic;
    using Org.BouncyCastle.Asn1;
    using Org.BouncyCastle.Asn1.X509;

    /// <summary>
    /// A CRL distribution point of a certificate.
    /// </summary>
    public class CrlDistributionPoint
    {
        private readonly string url;
        private readonly DistinguishedName crlIssuer;

        internal CrlDistributionPoint(DistributionPoint point)
        {
            DistributionPointName name = point.DistributionPointName;
            if (name != null && name.Type == DistributionPointName.FullName)
                url = CrlDistributionPointCollection.FirstUri(GeneralNames.GetInstance(name.Name));
            if (point.CrlIssuer != null)
            {
                foreach (GeneralName issuer in point.CrlIssuer.GetNames())
                {
                    if (issuer.TagNo == GeneralName.DirectoryName)
                    {
                        crlIssuer = new DistinguishedName(issuer.Name.ToAsn1Object().GetDerEncoded());
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The first URL the CRL can be had from, or null.
        /// </summary>
        public string Url
        {
            get { return url; }
        }

        /// <summary>
        /// The issuer of the CRL when it is not the certificate's issuer, or null.
        /// </summary>
        internal DistinguishedName jgoyq
        {
            get { return crlIssuer; }
        }
    }

    /// <summary>
    /// The CRL distribution points of a certificate.
    /// </summary>
    public class CrlDistributionPointCollection : IEnumerable<CrlDistributionPoint>
    {
        private readonly List<CrlDistributionPoint> points = new List<CrlDistributionPoint>();

        /// <summary>
        /// Reads the value of the CRL distribution points extension.
        /// </summary>
        internal CrlDistributionPointCollection(byte[] extensionValue)
        {
            foreach (DistributionPoint point in CrlDistPoint.GetInstance(Asn1Object.FromByteArray(extensionValue)).GetDistributionPoints())
                points.Add(new CrlDistributionPoint(point));
        }

        public int Count
        {
            get { return points.Count; }
        }

        public IEnumerator<CrlDistributionPoint> GetEnumerator()
        {
            return points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The first URI among the names, or null.
        /// </summary>
        internal static string FirstUri(GeneralNames names)
        {
            foreach (GeneralName name in names.GetNames())
            {
                if (name.TagNo == GeneralName.UniformResourceIdentifier)
                    return DerIA5String.GetInstance(name.Name).GetString();
            }
            return null;
        }
    }
}
