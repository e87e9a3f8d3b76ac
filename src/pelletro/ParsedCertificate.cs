namespace pelletro
{
	using System;
	using System.Security.Cryptography.X509Certificates;
	using Org.BouncyCastle.Security;
	using Org.BouncyCastle.X509;
	using Rebex.Security.Certificates;

	/// <summary>
	/// A parsed X.509 certificate; the framework's X509Certificate2 reads it.
	/// </summary>
	internal class ParsedCertificate
	{
		private readonly X509Certificate2 certificate;
		private readonly CertificateExtensionCollection extensions;

		/// <summary>
		/// Parses the DER encoded certificate.
		/// </summary>
		public ParsedCertificate(byte[] rawData)
		{
			certificate = new X509Certificate2(rawData);
			extensions = new CertificateExtensionCollection(certificate.Extensions);
		}

		/// <summary>
		/// The extensions, found by object identifier.
		/// </summary>
		public CertificateExtensionCollection Extensions
		{
			get { return extensions; }
		}

		/// <summary>
		/// The encoded version field: 0 for v1, 2 for v3 (the only one with extensions).
		/// </summary>
		public int GetVersion()
		{
			return certificate.Version - 1;
		}

		/// <summary>
		/// True when the issuer's public key verifies the certificate's signature (BouncyCastle
		/// checks it).
		/// </summary>
		public bool IsSignedBy(Certificate issuer)
		{
			try
			{
				new X509CertificateParser().ReadCertificate(certificate.RawData).Verify(issuer.GetBouncyCastleKey());
				return true;
			}
			catch (GeneralSecurityException)
			{
				return false;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
		}
	}
}
