namespace pelletro
{
	using System;
	using System.Runtime.InteropServices;

	internal static partial class fbiue
	{
		/// <summary>
		/// Frees a certificate context (crypt32.dll).
		/// </summary>
		[DllImport("crypt32.dll", SetLastError = true)]
		internal static extern bool CertFreeCertificateContext(IntPtr pCertContext);
	}
}
