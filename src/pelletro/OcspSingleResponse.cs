namespace pelletro
{
	using System;
	using Org.BouncyCastle.Asn1.Ocsp;

	/// <summary>
	/// The status of a certificate in an OCSP reply.
	/// </summary>
	internal enum OcspCertStatusCode
	{
		/// <summary>Good.</summary>
		Good = 0,
		/// <summary>Revoked.</summary>
		Revoked = 1,
		/// <summary>Unknown.</summary>
		Unknown = 2,
	}

	/// <summary>
	/// The answer an OCSP reply gives for one certificate (SingleResponse).
	/// </summary>
	internal class OcspSingleResponse
	{
		/// <summary>
		/// The certificate the answer is for.
		/// </summary>
		public readonly OcspCertId CertificateId;

		/// <summary>
		/// Its status.
		/// </summary>
		public readonly OcspCertStatus Status;

		/// <summary>
		/// When the status was known to be correct (UTC).
		/// </summary>
		public readonly DateTime ThisUpdate;

		/// <summary>
		/// When newer information will be had (UTC), if the reply says.
		/// </summary>
		public readonly DateTime? NextUpdate;

		internal OcspSingleResponse(SingleResponse response)
		{
			CertificateId = new OcspCertId(response.CertId);
			Status = new OcspCertStatus(response.CertStatus);
			ThisUpdate = response.ThisUpdate.ToDateTime();
			if (response.NextUpdate != null)
				NextUpdate = response.NextUpdate.ToDateTime();
		}
	}

	/// <summary>
	/// A certificate status; revocation details come with a revoked status.
	/// </summary>
	internal class OcspCertStatus
	{
		public readonly OcspCertStatusCode Code;
		public readonly OcspRevokedInfo Revocation;

		internal OcspCertStatus(CertStatus status)
		{
			Code = (OcspCertStatusCode)status.TagNo;
			if (Code == OcspCertStatusCode.Revoked)
				Revocation = new OcspRevokedInfo(RevokedInfo.GetInstance(status.Status));
		}
	}

	/// <summary>
	/// When a certificate was revoked.
	/// </summary>
	internal class OcspRevokedInfo
	{
		public readonly DateTime RevocationTime;

		internal OcspRevokedInfo(RevokedInfo info)
		{
			RevocationTime = info.RevocationTime.ToDateTime();
		}
	}
}
