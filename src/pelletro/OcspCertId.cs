namespace pelletro
{
	using Org.BouncyCastle.Asn1;
	using Org.BouncyCastle.Asn1.Ocsp;
	using Org.BouncyCastle.Security;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// The identifier of a certificate in OCSP (CertID): its serial number and hashes of its
	/// issuer's name and key.
	/// </summary>
	internal class OcspCertId
	{
		private readonly DerObjectIdentifier hashAlgorithm;

		/// <summary>
		/// The serial number (the content octets of the INTEGER).
		/// </summary>
		public readonly byte[] SerialNumber;

		/// <summary>
		/// The hash of the issuer's name.
		/// </summary>
		public readonly byte[] IssuerNameHash;

		private readonly byte[] issuerKeyHash;

		public OcspCertId(byte[] serialNumber, byte[] issuerNameHash, byte[] issuerKeyHash, HashingAlgorithmId hashAlgorithm)
		{
			this.SerialNumber = serialNumber;
			this.IssuerNameHash = issuerNameHash;
			this.issuerKeyHash = issuerKeyHash;
			this.hashAlgorithm = DigestUtilities.GetObjectIdentifier(hashAlgorithm.ToString());
		}

		internal OcspCertId(CertID id)
		{
			SerialNumber = id.SerialNumber.Value.ToByteArray();
			IssuerNameHash = id.IssuerNameHash.GetOctets();
			issuerKeyHash = id.IssuerKeyHash.GetOctets();
			hashAlgorithm = id.HashAlgorithm.Algorithm;
		}

		internal CertID ToAsn1()
		{
			return new CertID(new Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier(hashAlgorithm, DerNull.Instance), new DerOctetString(IssuerNameHash), new DerOctetString(issuerKeyHash), new DerInteger(new Org.BouncyCastle.Math.BigInteger(1, SerialNumber)));
		}
	}
}
