namespace Rebex.Security.Authentication
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The SSPI (secur32.dll) functions that release credentials and security contexts.
	/// </summary>
	internal static class SspiAuthentication
	{
		/// <summary>
		/// Releases the credentials handle (CredHandle) at the given address.
		/// </summary>
		[DllImport("secur32.dll")]
		internal static extern int FreeCredentialsHandle(IntPtr phCredential);

		/// <summary>
		/// Deletes the security context (CtxtHandle) at the given address.
		/// </summary>
		[DllImport("secur32.dll")]
		internal static extern int DeleteSecurityContext(IntPtr phContext);
	}
}
