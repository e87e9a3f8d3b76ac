namespace Rebex.Security.Cryptography.Pkcs
{
	using System;
	using System.IO;
	using System.Security.Cryptography;
	using Org.BouncyCastle.Asn1;
	using Org.BouncyCastle.Asn1.X509;
	using Org.BouncyCastle.X509;
	using Rebex.Security.Certificates;

	/// <summary>
	/// Results of checking a CRL against its issuer.
	/// </summary>
	[Flags]
	public enum CertificateRevocationListStatus
	{
		Valid = 0,
		TimeNotValid = 0x1,
		SignatureNotValid = 0x2,
		IssuerMismatch = 0x4,
		WrongIssuerUsage = 0x8,
		UnknownCriticalExtension = 0x10,
		Malformed = 0x20,
	}

	/// <summary>
	/// Reasons for revoking a certificate (the CRLReason codes).
	/// </summary>
	public enum RevocationReason
	{
		Unspecified = 0,
		RemoveFromCrl = 8,
	}

	/// <summary>
	/// An entry of a CRL.
	/// </summary>
	public class RevokedCertificate
	{
		private readonly X509CrlEntry entry;

		internal RevokedCertificate(X509CrlEntry entry)
		{
			this.entry = entry;
		}

		/// <summary>
		/// When the certificate was revoked (UTC).
		/// </summary>
		public DateTime RevocationDate
		{
			get { return entry.RevocationDate; }
		}

		/// <summary>
		/// The reason code of the entry; Unspecified when it has none.
		/// </summary>
		public RevocationReason GetRevocationReason()
		{
			Asn1OctetString value = entry.GetExtensionValue(X509Extensions.ReasonCode);
			if (value == null)
				return RevocationReason.Unspecified;
			return (RevocationReason)DerEnumerated.GetInstance(Asn1Object.FromByteArray(value.GetOctets())).IntValueExact;
		}
	}

	/// <summary>
	/// An X.509 certificate revocation list; BouncyCastle's X509Crl parses it.
	/// </summary>
	public class CertificateRevocationList
	{
		private readonly X509Crl crl;

		private CertificateRevocationList(X509Crl crl)
		{
			this.crl = crl;
		}

		/// <summary>
		/// Reads a DER or PEM encoded CRL.
		/// </summary>
		/// <exception cref="CryptographicException">The data is no CRL.</exception>
		public static CertificateRevocationList Load(Stream input)
		{
			MemoryStream data = new MemoryStream();
			pelletro.vrtcn.hahdg(input, data);
			X509Crl crl;
			try
			{
				crl = new X509CrlParser().ReadCrl(data.ToArray());
			}
			catch (Exception ex)
			{
				throw new CryptographicException("Invalid CRL: " + ex.Message, ex);
			}
			if (crl == null)
				throw new CryptographicException("Invalid CRL: no data.");
			return new CertificateRevocationList(crl);
		}

		public DistinguishedName Issuer
		{
			get { return new DistinguishedName(crl.IssuerDN.GetDerEncoded()); }
		}

		/// <summary>
		/// When the list was issued (UTC).
		/// </summary>
		public DateTime ThisUpdate
		{
			get { return crl.ThisUpdate; }
		}

		/// <summary>
		/// When the next list is due (UTC); DateTime.MaxValue when the list names no time.
		/// </summary>
		public DateTime NextUpdate
		{
			get { return crl.NextUpdate ?? DateTime.MaxValue; }
		}

		/// <summary>
		/// The key identifier of the authority key identifier extension, or null.
		/// </summary>
		internal byte[] GetAuthorityKeyIdentifier()
		{
			Asn1OctetString value = crl.GetExtensionValue(X509Extensions.AuthorityKeyIdentifier);
			return value == null ? null : AuthorityKeyIdentifier.GetInstance(Asn1Object.FromByteArray(value.GetOctets())).GetKeyIdentifier();
		}

		/// <summary>
		/// The issuing distribution point, or null when the list has none.
		/// </summary>
		internal pelletro.CrlIssuingDistributionPoint GetIssuingDistributionPoint()
		{
			Asn1OctetString value = crl.GetExtensionValue(X509Extensions.IssuingDistributionPoint);
			return value == null ? null : new pelletro.CrlIssuingDistributionPoint(IssuingDistributionPoint.GetInstance(Asn1Object.FromByteArray(value.GetOctets())));
		}

		/// <summary>
		/// Checks the list against its issuer at the given time (the time check is left out with
		/// ignoreTime).
		/// </summary>
		internal CertificateRevocationListStatus CheckValidity(Certificate issuer, DateTime time, bool ignoreTime, pelletro.LibraryLog log)
		{
			CertificateRevocationListStatus status = CertificateRevocationListStatus.Valid;
			if (!Issuer.Equals(issuer.GetSubject()))
				status |= CertificateRevocationListStatus.IssuerMismatch;
			KeyUses usage = issuer.GetIntendedUsage();
			if (usage != 0 && (usage & KeyUses.CrlSign) == 0)
				status |= CertificateRevocationListStatus.WrongIssuerUsage;
			time = pelletro.jagkb.ToUtc(time);
			if (!ignoreTime && (time < ThisUpdate || time > NextUpdate))
				status |= CertificateRevocationListStatus.TimeNotValid;
			foreach (string oid in crl.GetCriticalExtensionOids())
			{
				if (oid != X509Extensions.CrlNumber.Id && oid != X509Extensions.DeltaCrlIndicator.Id && oid != X509Extensions.IssuingDistributionPoint.Id && oid != X509Extensions.AuthorityKeyIdentifier.Id)
					status |= CertificateRevocationListStatus.UnknownCriticalExtension;
			}
			try
			{
				crl.Verify(issuer.GetBouncyCastleKey());
			}
			catch (Exception ex)
			{
				pelletro.LogHelper.WriteFormat(log, LogLevel.Debug, "CertificateRevocationList", "CRL signature not valid: {0}", new object[] { ex.Message });
				status |= CertificateRevocationListStatus.SignatureNotValid;
			}
			return status;
		}

		/// <summary>
		/// False when the issuing distribution point limits the list to user or to CA
		/// certificates (or to attribute certificates) and the certificate is of the other kind.
		/// </summary>
		internal bool CoversCertificateKind(Certificate certificate)
		{
			Asn1OctetString value = crl.GetExtensionValue(X509Extensions.IssuingDistributionPoint);
			if (value == null)
				return true;
			IssuingDistributionPoint point = IssuingDistributionPoint.GetInstance(Asn1Object.FromByteArray(value.GetOctets()));
			bool ca = certificate.GetBasicConstraints().IsCertificateAuthority;
			if (point.OnlyContainsAttributeCerts)
				return false;
			if (point.OnlyContainsUserCerts && ca)
				return false;
			if (point.OnlyContainsCACerts && !ca)
				return false;
			return true;
		}

		/// <summary>
		/// The entry for the certificate's serial number, or null.
		/// </summary>
		internal RevokedCertificate FindRevokedCertificate(Certificate certificate)
		{
			X509CrlEntry entry = crl.GetRevokedCertificate(new Org.BouncyCastle.Math.BigInteger(1, certificate.GetSerialNumber()));
			return entry == null ? null : new RevokedCertificate(entry);
		}
	}
}
