namespace pelletro
{
	/// <summary>
	/// The basic constraints of a certificate.
	/// </summary>
	internal class CertificateBasicConstraints
	{
		/// <summary>
		/// Whether the subject is a CA.
		/// </summary>
		public readonly bool IsCertificateAuthority;

		/// <summary>
		/// The most intermediates that may follow; int.MaxValue when unlimited.
		/// </summary>
		public readonly int PathLengthLimit;

		public CertificateBasicConstraints(bool ca, int pathLength)
		{
			IsCertificateAuthority = ca;
			PathLengthLimit = pathLength;
		}
	}
}
