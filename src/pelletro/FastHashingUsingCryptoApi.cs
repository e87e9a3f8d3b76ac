/*
 * Computes SHA-256, SHA-384 or SHA-512 digests through a native hash object behind the
 * HashAlgorithm contract. The constructor maps the requested algorithm to a native algorithm id
 * and output length, then calls Initialize, which destroys any earlier hash handle and creates a
 * new one from the shared provider context. HashCore feeds each chunk to that handle and HashFinal
 * reads the digest into a buffer of the mapped length. Dispose destroys the handle once, and the
 * finalizer reaches it through Clear.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pelletro
{
	/// <summary>
	/// Implements hashing based on Windows Cryptography API
	/// </summary>
	class FastHashingUsingCryptoApi : HashAlgorithm
	{
		private IntPtr m_hProv;				// hash handle
		/// <summary>
		/// Set once by Dispose; Initialize, HashCore and HashFinal then throw
		/// ObjectDisposedException.
		/// </summary>
		private bool m_disposed;
		private int m_algorithmId;			// algorithm identifier
		private int m_algorithmSize;		// hashing size in bytes
		/// <summary>
		/// Null until IsSupported is first read, then holds the cached probe result for every
		/// instance.
		/// </summary>
		private static bool? s_IsSupported = null;

		// Checks once whether the system provider can create SHA-256 hashes
		public static bool IsSupported
		{
			get
			{
				if (!s_IsSupported.HasValue)
				{
					bool supported = false;
					int error;
					// The probe uses the same algorithm id as the constructor's SHA256 case; a
					// missing context or a failed creation leaves the result false, and a
					// successful test hash is destroyed at once.
					IntPtr ctx = CryptoApiProvider.GetContext(out error);
					if (ctx != IntPtr.Zero)
					{
						IntPtr hHash;
						if (CryptoApi.CreateHash(ctx, 0x800c, IntPtr.Zero, 0, out hHash) != 0)
						{
							supported = true;
							CryptoApi.DestroyHash(hHash);
						}
					}
					s_IsSupported = supported;
				}
				return s_IsSupported.Value;
			}
		}
		
		public FastHashingUsingCryptoApi(HashingAlgorithmId algorithm) : base()
		{
			// std::map(hash_id => [crypto_id, hash_size])
			switch (algorithm)
			{
				case HashingAlgorithmId.SHA256:
					m_algorithmId = 0x800c;	// CALG_SHA256
					m_algorithmSize = 32;	// 256 bits / 8 == 32 bytes
					break;
				
				case HashingAlgorithmId.SHA384:
					m_algorithmId = 0x800d;	// CALG_SHA384
					m_algorithmSize = 48;	// 384 bits / 8 == 48 bytes
					break;
				
				case HashingAlgorithmId.SHA512:
					m_algorithmId = 0x800e;	// CALG_SHA512
					m_algorithmSize = 64;	// 512 bits / 8 == 64 bytes
					break;

				default:
					// algorithm not supported
					throw new CryptographicException(Strings.CryptoObjectInitFail);
			}
			
			// Initialize runs here so a native hash handle exists before the first HashCore.
			m_disposed = false;
			Initialize();
		}
		
		public override void Initialize ()
		{
			if (m_disposed)
				throw new ObjectDisposedException(null, Strings.NoProvider);
			
			// release the previous hash (it can be allocated)
			if (m_hProv != IntPtr.Zero)
				CryptoApi.DestroyHash(m_hProv);

			// get the context...
			int error;
			IntPtr ctx = CryptoApiProvider.GetContext(out error);
			if (ctx == IntPtr.Zero)
				throw new CryptographicException(String.Format(Strings.CryptoApiAcquireContextFailed, error));
			
			// ...and create the hash
			if (CryptoApi.CreateHash(ctx, m_algorithmId, IntPtr.Zero, 0, out m_hProv) == 0)
				throw new CryptographicException(String.Format(Strings.CryptoApiCreateHashFailed, Marshal.GetLastWin32Error()));
				
			// store the hash size
			this.HashSizeValue = m_algorithmSize * 8;
		}
		
		protected override void HashCore (byte[] array, int ibStart, int cbSize)
		{
			if (m_disposed)
				throw new ObjectDisposedException(null, Strings.NoProvider);

			// Empty input makes no native call.
			if (cbSize == 0)
				return;
			
			// The native call takes no offset, so a slice not starting at zero is first copied
			// out; with ibStart 10 and cbSize 5, bytes 10 to 14 become bytes 0 to 4 of a new
			// array.
			if (ibStart > 0)
			{
				var tmp = array;
				array = new byte[cbSize];
				Array.Copy(tmp, ibStart, array, 0, cbSize);
			}

			if (CryptoApi.HashData(m_hProv, array, cbSize, 0) == 0)
					throw new CryptographicException(String.Format(Strings.CryptoApiHashDataFailed, Marshal.GetLastWin32Error()));
		}
		
		protected override byte[] HashFinal ()
		{
			byte[] array = null;
			int size = 0;

			if (m_disposed)
				throw new ObjectDisposedException(null, Strings.NoProvider);
			
			// The buffer has the length chosen in the constructor, and size passes that capacity
			// by reference.
			array = new byte[m_algorithmSize];
			size = array.Length;
			
			if (CryptoApi.GetHashParam(m_hProv, 2, array, ref size, 0) == 0)
				throw new CryptographicException(String.Format(Strings.CryptoApiGetHashParamFailed, Marshal.GetLastWin32Error()));
			return array;
		}

		protected override void Dispose(bool disposing)
		{
			if (m_disposed)
				return;
			
			// disposed
			m_disposed = true;
			
			// uninitialize if possible
			if (m_hProv != IntPtr.Zero)
			{
				// A failure while destroying is ignored, and the finally block zeroes the handle
				// so it is never destroyed twice.
				try {
					CryptoApi.DestroyHash(m_hProv);
				} catch {}
				finally {
					// release 
					m_hProv = IntPtr.Zero;
				}
			}
		}
		
		~FastHashingUsingCryptoApi()
		{
			Clear();
		}
	}
}
