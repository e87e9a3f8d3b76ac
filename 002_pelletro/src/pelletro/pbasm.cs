namespace pelletro
{
	using System;
	using Org.BouncyCastle.Asn1.Ocsp;

	/// <summary>
	/// The status of a certificate in an OCSP reply.
	/// </summary>
	internal enum ewcrs
	{
		/// <summary>Good.</summary>
		mxnhg = 0,
		/// <summary>Revoked.</summary>
		qedes = 1,
		/// <summary>Unknown.</summary>
		tjzkm = 2,
	}

	/// <summary>
	/// The answer an OCSP reply gives for one certificate (SingleResponse).
	/// </summary>
	internal class pbasm
	{
		/// <summary>
		/// The certificate the answer is for.
		/// </summary>
		public readonly igfon sieyf;

		/// <summary>
		/// Its status.
		/// </summary>
		public readonly OcspCertStatus leuxi;

		/// <summary>
		/// When the status was known to be correct (UTC).
		/// </summary>
		public readonly DateTime iudql;

		/// <summary>
		/// When newer information will be had (UTC), if the reply says.
		/// </summary>
		public readonly DateTime? iznxl;

		internal pbasm(SingleResponse response)
		{
			sieyf = new igfon(response.CertId);
			leuxi = new OcspCertStatus(response.CertStatus);
			iudql = response.ThisUpdate.ToDateTime();
			if (response.NextUpdate != null)
				iznxl = response.NextUpdate.ToDateTime();
		}
	}

	/// <summary>
	/// A certificate status; revocation details come with a revoked status.
	/// </summary>
	internal class OcspCertStatus
	{
		public readonly ewcrs wgxlf;
		public readonly OcspRevokedInfo sbqlt;

		internal OcspCertStatus(CertStatus status)
		{
			wgxlf = (ewcrs)status.TagNo;
			if (wgxlf == ewcrs.qedes)
				sbqlt = new OcspRevokedInfo(RevokedInfo.GetInstance(status.Status));
		}
	}

	/// <summary>
	/// When a certificate was revoked.
	/// </summary>
	internal class OcspRevokedInfo
	{
		public readonly DateTime abtrc;

		internal OcspRevokedInfo(RevokedInfo info)
		{
			abtrc = info.RevocationTime.ToDateTime();
		}
	}
}
