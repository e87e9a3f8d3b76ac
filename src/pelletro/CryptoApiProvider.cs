using System;
using System.Runtime.InteropServices;

namespace pelletro
{
	/// <summary>
	/// The one Windows crypto API context (PROV_RSA_AES, no key container) the native hashes use.
	/// </summary>
	internal static class CryptoApiProvider
	{
		private const int ProvRsaAes = 24;
		private const uint CryptVerifyContext = 0xF0000000;

		private static readonly object sync = new object();
		private static IntPtr context;

		/// <summary>
		/// Returns the context, acquired on first use, or IntPtr.Zero with the error code when it
		/// cannot be had (always where the platform has no crypto API).
		/// </summary>
		public static IntPtr GetContext(out int error)
		{
			error = 0;
			lock (sync)
			{
				if (context != IntPtr.Zero)
					return context;
				if (!CryptoApi.IsAvailable)
				{
					error = -1;
					return IntPtr.Zero;
				}
				IntPtr provider;
				if (CryptoApi.AcquireContext(out provider, null, null, ProvRsaAes, CryptVerifyContext) == 0)
				{
					error = Marshal.GetLastWin32Error();
					return IntPtr.Zero;
				}
				context = provider;
				return context;
			}
		}
	}
}
