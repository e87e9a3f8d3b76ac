/*
 * Wraps the Windows CryptoAPI and certificate functions for managed callers. Each core crypto
 * function is bound twice, to coredll.dll for Windows CE and to advapi32.dll otherwise, and a
 * public wrapper picks one on every call by reading Environment.OSVersion.Platform. Certificate,
 * chain and PFX functions bind only to crypt32.dll and are called directly. The dispatch wrappers
 * return the native int unchanged, so callers pass it to CheckResult, which turns a zero result
 * into a CryptographicException carrying the last Win32 error; CheckError covers calls that return
 * an error code instead. IsAvailable probes once, by acquiring and releasing a context, and caches
 * the answer in a static field guarded by SyncRoot.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace pelletro
{
	internal sealed class CryptoApi
	{
		/// <summary>
		/// Used by ZeroMemory on every platform except Windows CE, which takes the memset import
		/// from coredll.dll instead.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "RtlZeroMemory")]
		private static extern bool RtlZeroMemory(IntPtr destination, int length);

		/// <summary>
		/// Imports suffixed CE are reached only when Environment.OSVersion.Platform is WinCE. Each
		/// has an advapi32.dll twin suffixed NT with the same signature, and the wrappers further
		/// down choose between them. SetLastError = true makes the runtime save the native error so
		/// CheckResult can read it through Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "CryptGetProvParam", SetLastError = true)]
		private static extern int CryptGetProvParamCE(IntPtr hProv, int dwParam, byte[] pbData, ref int pdwDataLen, int dwFlags);

		/// <summary>
		/// ZeroMemory calls this with value 0 and the byte count cast to uint.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "memset")]
		private static extern void MemSetCE(IntPtr destination, uint value, uint length);

		/// <summary>
		/// CharSet.Unicode matches the W entry point, so container and provider names marshal as
		/// UTF-16, and a null string reaches native code as a null pointer.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "CryptAcquireContextW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int CryptAcquireContextCE(out IntPtr phProv, string pszContainer, string pszProvider, int dwProvType, uint dwFlags);

		[DllImport("coredll.dll", EntryPoint = "CryptReleaseContext", SetLastError = true)]
		private static extern int CryptReleaseContextCE(IntPtr hProv, int dwFlags);

		[DllImport("coredll.dll", EntryPoint = "CryptGetUserKey", SetLastError = true)]
		private static extern int CryptGetUserKeyCE(IntPtr hProv, uint dwKeySpec, out IntPtr phUserKey);

		[DllImport("coredll.dll", EntryPoint = "CryptDestroyKey", SetLastError = true)]
		private static extern int CryptDestroyKeyCE(IntPtr hKey);

		[DllImport("coredll.dll", EntryPoint = "CryptCreateHash", SetLastError = true)]
		private static extern int CryptCreateHashCE(IntPtr hProv, int algid, IntPtr hKey, int dwFlags, out IntPtr phHash);

		[DllImport("coredll.dll", EntryPoint = "CryptDestroyHash", SetLastError = true)]
		private static extern int CryptDestroyHashCE(IntPtr hHash);

		[DllImport("coredll.dll", EntryPoint = "CryptHashData", SetLastError = true)]
		private static extern int CryptHashDataCE(IntPtr hHash, byte[] pbData, int dwDataLen, int dwFlags);

		[DllImport("coredll.dll", EntryPoint = "CryptSetHashParam", SetLastError = true)]
		private static extern int CryptSetHashParamCE(IntPtr hHash, int dwParam, byte[] pbData, int dwFlags);

		[DllImport("coredll.dll", EntryPoint = "CryptGetHashParam", SetLastError = true)]
		private static extern int CryptGetHashParamCE(IntPtr hHash, int dwParam, byte[] pbData, ref int pdwDataLen, int dwFlags);

		/// <summary>
		/// With pbSignature null the native call writes the needed size into pdwSigLen. A buffer of
		/// that size is then passed on a second call.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "CryptSignHash", SetLastError = true)]
		private static extern int CryptSignHashCE(IntPtr hHash, int dwKeySpec, IntPtr sDescription, int dwFlags, byte[] pbSignature, ref int pdwSigLen);

		/// <summary>
		/// Internal rather than private, so code in this assembly can call the CE decrypt directly
		/// and skip Decrypt's platform check.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "CryptDecrypt", SetLastError = true)]
		internal static extern int CryptDecryptCE(IntPtr hKey, IntPtr hHash, int final, int dwFlags, byte[] pbData, ref int pdwDataLen);

		/// <summary>
		/// pbData is an unmanaged pointer, so the caller owns the key blob memory and must keep it
		/// valid for the whole call.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "CryptImportKey", SetLastError = true)]
		private static extern int CryptImportKeyCE(IntPtr hProv, IntPtr pbData, int dwDataLen, IntPtr hPubKey, int dwFlags, out IntPtr phKey);

		/// <summary>
		/// Passing IntPtr.Zero as pbData returns the required blob size in pdwDataLen. This is the
		/// sizing call made before allocating the export buffer.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "CryptExportKey", SetLastError = true)]
		private static extern int CryptExportKeyCE(IntPtr hKey, IntPtr hExpKey, int dwBlobType, int dwFlags, IntPtr pbData, ref int pdwDataLen);

		/// <summary>
		/// This overload and the next share one entry point. This form takes unmanaged memory the
		/// caller already holds, while the byte[] form lets the marshaler pass a managed array for
		/// the duration of the call.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "CryptSetKeyParam", SetLastError = true)]
		private static extern int CryptSetKeyParamCE(IntPtr hKey, int dwParam, IntPtr pbData, int dwFlags);

		[DllImport("coredll.dll", EntryPoint = "CryptSetKeyParam", SetLastError = true)]
		private static extern int CryptSetKeyParamCE(IntPtr hKey, int dwParam, byte[] pbData, int dwFlags);

		[DllImport("coredll.dll", EntryPoint = "CryptGenRandom", SetLastError = true)]
		private static extern int CryptGenRandomCE(IntPtr hProv, int dwLen, byte[] pbBuffer);

		[DllImport("coredll.dll", EntryPoint = "CryptGenKey", SetLastError = true)]
		private static extern int CryptGenKeyCE(IntPtr hProv, int algid, uint dwFlags, out IntPtr phKey);

		/// <summary>
		/// Public, so callers may use it directly. pdwDataLen goes in as the plaintext length and
		/// comes back as the ciphertext length, which block padding can make larger. dwBufLen must
		/// therefore give the buffer's full capacity.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "CryptEncrypt", SetLastError = true)]
		public static extern int CryptEncryptCE(IntPtr hKey, IntPtr hHash, int final, int dwFlags, IntPtr pbData, ref int pdwDataLen, int dwBufLen);

		[DllImport("coredll.dll", EntryPoint = "CryptVerifySignature", SetLastError = true)]
		public static extern int CryptVerifySignatureCE(IntPtr hHash, byte[] pbSignature, int dwSigLen, IntPtr hPubKey, IntPtr sDescription, int dwFlags);

		/// <summary>
		/// The NT set mirrors the CE imports above one for one, bound against advapi32.dll.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "CryptGetProvParam", SetLastError = true)]
		private static extern int CryptGetProvParamNT(IntPtr hProv, int dwParam, byte[] pbData, ref int pdwDataLen, int dwFlags);

		[DllImport("advapi32.dll", EntryPoint = "CryptAcquireContextW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int CryptAcquireContextNT(out IntPtr phProv, string pszContainer, string pszProvider, int dwProvType, uint dwFlags);

		[DllImport("advapi32.dll", EntryPoint = "CryptReleaseContext", SetLastError = true)]
		private static extern int CryptReleaseContextNT(IntPtr hProv, int dwFlags);

		[DllImport("advapi32.dll", EntryPoint = "CryptGetUserKey", SetLastError = true)]
		private static extern int CryptGetUserKeyNT(IntPtr hProv, uint dwKeySpec, out IntPtr phUserKey);

		[DllImport("advapi32.dll", EntryPoint = "CryptDestroyKey", SetLastError = true)]
		private static extern int CryptDestroyKeyNT(IntPtr hKey);

		[DllImport("advapi32.dll", EntryPoint = "CryptCreateHash", SetLastError = true)]
		private static extern int CryptCreateHashNT(IntPtr hProv, int algid, IntPtr hKey, int dwFlags, out IntPtr phHash);

		[DllImport("advapi32.dll", EntryPoint = "CryptDestroyHash", SetLastError = true)]
		private static extern int CryptDestroyHashNT(IntPtr hHash);

		[DllImport("advapi32.dll", EntryPoint = "CryptHashData", SetLastError = true)]
		private static extern int CryptHashDataNT(IntPtr hHash, byte[] pbData, int dwDataLen, int dwFlags);

		[DllImport("advapi32.dll", EntryPoint = "CryptSetHashParam", SetLastError = true)]
		private static extern int CryptSetHashParamNT(IntPtr hHash, int dwParam, byte[] pbData, int dwFlags);

		[DllImport("advapi32.dll", EntryPoint = "CryptGetHashParam", SetLastError = true)]
		private static extern int CryptGetHashParamNT(IntPtr hHash, int dwParam, byte[] pbData, ref int pdwDataLen, int dwFlags);

		[DllImport("advapi32.dll", EntryPoint = "CryptSignHash", SetLastError = true)]
		private static extern int CryptSignHashNT(IntPtr hHash, int dwKeySpec, IntPtr sDescription, int dwFlags, byte[] pbSignature, ref int pdwSigLen);

		[DllImport("advapi32.dll", EntryPoint = "CryptDecrypt", SetLastError = true)]
		private static extern int CryptDecryptNT(IntPtr hKey, IntPtr hHash, int final, int dwFlags, byte[] pbData, ref int pdwDataLen);

		[DllImport("advapi32.dll", EntryPoint = "CryptImportKey", SetLastError = true)]
		private static extern int CryptImportKeyNT(IntPtr hProv, IntPtr pbData, int dwDataLen, IntPtr hPubKey, int dwFlags, out IntPtr phKey);

		[DllImport("advapi32.dll", EntryPoint = "CryptExportKey", SetLastError = true)]
		private static extern int CryptExportKeyNT(IntPtr hKey, IntPtr hExpKey, int dwBlobType, int dwFlags, IntPtr pbData, ref int pdwDataLen);

		[DllImport("advapi32.dll", EntryPoint = "CryptSetKeyParam", SetLastError = true)]
		private static extern int CryptSetKeyParamNT(IntPtr hKey, int dwParam, IntPtr pbData, int dwFlags);

		[DllImport("advapi32.dll", EntryPoint = "CryptSetKeyParam", SetLastError = true)]
		private static extern int CryptSetKeyParamNT(IntPtr hKey, int dwParam, byte[] pbData, int dwFlags);

		[DllImport("advapi32.dll", EntryPoint = "CryptGenRandom", SetLastError = true)]
		private static extern int CryptGenRandomNT(IntPtr hProv, int dwLen, byte[] pbBuffer);

		[DllImport("advapi32.dll", EntryPoint = "CryptGenKey", SetLastError = true)]
		private static extern int CryptGenKeyNT(IntPtr hProv, int algid, uint dwFlags, out IntPtr phKey);

		/// <summary>
		/// Public, like its CE twin, so it can be called without going through Encrypt.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "CryptEncrypt", SetLastError = true)]
		public static extern int CryptEncryptNT(IntPtr hKey, IntPtr hHash, int final, int dwFlags, IntPtr pbData, ref int pdwDataLen, int dwBufLen);

		[DllImport("advapi32.dll", EntryPoint = "CryptVerifySignature", SetLastError = true)]
		public static extern int CryptVerifySignatureNT(IntPtr hHash, byte[] pbSignature, int dwSigLen, IntPtr hPubKey, IntPtr sDescription, int dwFlags);

		/// <summary>
		/// The crypt32.dll imports have no CE twin and no platform dispatch. With psz set to
		/// IntPtr.Zero, CertNameToStrW returns the number of characters needed, including the
		/// terminator. csz counts characters, not bytes.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CertNameToStrW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int CertNameToStr(uint dwCertEncodingType, IntPtr pName, uint dwStrType, IntPtr psz, int csz);

		/// <summary>
		/// With pbEncoded null, the encoded size is written into pcbEncoded. A second call with a
		/// buffer of that size receives the encoded name.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CertStrToNameW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int CertStrToName(uint dwCertEncodingType, string pszX500, uint dwStrType, IntPtr pvReserved, byte[] pbEncoded, ref int pcbEncoded, IntPtr ppszError);

		/// <summary>
		/// The returned handle is released with CertCloseStore. IntPtr.Zero means the open failed,
		/// and the last error is set.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CertOpenStore", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr CertOpenStore(IntPtr lpszStoreProvider, int dwMsgAndCertEncodingType, IntPtr hCryptProv, int dwFlags, string pvPara);

		[DllImport("crypt32.dll", EntryPoint = "CertCloseStore", SetLastError = true)]
		public static extern int CertCloseStore(IntPtr hCertStore, int dwFlags);

		/// <summary>
		/// dwAddDisposition takes one of the StoreAdd values declared below. ppStoreContext may be
		/// IntPtr.Zero when the added copy is not needed.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CertAddCertificateContextToStore", SetLastError = true)]
		public static extern int CertAddCertificateContextToStore(IntPtr hCertStore, IntPtr pCertContext, int dwAddDisposition, IntPtr ppStoreContext);

		[DllImport("crypt32.dll", EntryPoint = "CertDeleteCertificateFromStore", SetLastError = true)]
		public static extern int CertDeleteCertificateFromStore(IntPtr pCertContext);

		/// <summary>
		/// Each call frees the context passed as pPrevCertContext and returns the next one, or
		/// IntPtr.Zero after the last. A loop that stops early must free the last context it
		/// received with CertFreeCertificateContext.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CertEnumCertificatesInStore", SetLastError = true)]
		public static extern IntPtr CertEnumCertificatesInStore(IntPtr hCertStore, IntPtr pPrevCertContext);

		/// <summary>
		/// When pfCallerFreeProv comes back nonzero, the caller owns phCryptProv and must release
		/// it through ReleaseContext. pdwKeySpec reports which key of the container applies, for
		/// example AtKeyExchange.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CryptAcquireCertificatePrivateKey", SetLastError = true)]
		public static extern int CryptAcquireCertificatePrivateKey(IntPtr pCert, uint dwFlags, IntPtr pvReserved, out IntPtr phCryptProv, out int pdwKeySpec, out int pfCallerFreeProv);

		[DllImport("crypt32.dll", EntryPoint = "CryptFindCertificateKeyProvInfo", SetLastError = true)]
		public static extern int CryptFindCertificateKeyProvInfo(IntPtr pCert, uint dwFlags, IntPtr pvReserved);

		[DllImport("crypt32.dll", EntryPoint = "CertFreeCertificateContext", SetLastError = true)]
		public static extern int CertFreeCertificateContext(IntPtr pCertContext);

		/// <summary>
		/// Each duplicate adds a reference, and each reference needs its own
		/// CertFreeCertificateContext.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CertDuplicateCertificateContext", SetLastError = true)]
		public static extern IntPtr CertDuplicateCertificateContext(IntPtr pCertContext);

		[DllImport("crypt32.dll", EntryPoint = "CertGetCertificateContextProperty", SetLastError = true)]
		public static extern int CertGetCertificateContextProperty(IntPtr pCertContext, int dwPropId, IntPtr pvData, out int pcbData);

		/// <summary>
		/// Like the enumeration, this consumes the previous context. A search loop passes each
		/// result back in to find the next match.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CertFindCertificateInStore", SetLastError = true)]
		public static extern IntPtr CertFindCertificateInStore(IntPtr hCertStore, int dwCertEncodingType, int dwFindFlags, int dwFindType, IntPtr pvFindPara, IntPtr pPrevCertContext);

		[DllImport("crypt32.dll", EntryPoint = "CertCreateCertificateContext", SetLastError = true)]
		public static extern IntPtr CertCreateCertificateContext(int dwCertEncodingType, byte[] pbCertEncoded, int cbCertEncoded);

		/// <summary>
		/// The chain returned in ppChainContext is released with CertFreeCertificateChain.
		/// pChainPara is passed by reference, so ChainParameters must be filled in before the call.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CertGetCertificateChain", SetLastError = true)]
		public static extern int CertGetCertificateChain(IntPtr hChainEngine, IntPtr pCertContext, IntPtr pTime, IntPtr hAdditionalStore, ref CryptoApi.ChainParameters pChainPara, uint dwFlags, IntPtr pvReserverd, out IntPtr ppChainContext);

		[DllImport("crypt32.dll", EntryPoint = "CertFreeCertificateChain", SetLastError = true)]
		public static extern void CertFreeCertificateChain(IntPtr pChainContext);

		/// <summary>
		/// Fills pbKeyUsage with bits that are tested against the KeyUsage constants below.
		/// pCertInfo is the certificate's info pointer, not the context pointer.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CertGetIntendedKeyUsage", SetLastError = true)]
		public static extern int CertGetIntendedKeyUsage(int dwCertEncodingType, IntPtr pCertInfo, out int pbKeyUsage, int cbKeyUsage);

		[DllImport("crypt32.dll", EntryPoint = "CertGetEnhancedKeyUsage", SetLastError = true)]
		public static extern int CertGetEnhancedKeyUsage(IntPtr pCertContext, uint dwFlags, IntPtr pUsage, ref int pcbUsage);

		/// <summary>
		/// Because the data is declared as a KeyProviderInfo passed by reference, this import only
		/// fits property ids whose data is that structure. The strings it points to must stay
		/// allocated through the call.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "CertSetCertificateContextProperty", SetLastError = true)]
		public static extern int CertSetCertificateContextProperty(IntPtr pCertContext, int dwPropId, int dwFlags, ref CryptoApi.KeyProviderInfo pvData);

		/// <summary>
		/// pPfx points to a native data blob that holds the PFX bytes. The returned store is closed
		/// with CertCloseStore.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "PFXImportCertStore", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr PFXImportCertStore(IntPtr pPfx, string szPassword, uint dwFlags);

		/// <summary>
		/// Uses the same two-call sizing: the first call, with the blob's data pointer null,
		/// reports the size, and the second fills a buffer of that size.
		/// </summary>
		[DllImport("crypt32.dll", EntryPoint = "PFXExportCertStoreEx", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int PFXExportCertStoreEx(IntPtr hStore, IntPtr pPfx, string szPassword, IntPtr pvReserved, uint dwFlags);

		[DllImport("crypt32.dll", EntryPoint = "PFXVerifyPassword", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int PFXVerifyPassword(IntPtr pPfx, string szPassword, int dwFlags);

		[DllImport("crypt32.dll", EntryPoint = "PFXIsPFXBlob", SetLastError = true)]
		public static extern int PFXIsPFXBlob(IntPtr pPfx);

		[DllImport("crypt32.dll", EntryPoint = "CertGetNameStringW", SetLastError = true)]
		public static extern int CertGetNameStringW(IntPtr pCertContext, uint dwType, uint dwFlags, IntPtr pvTypePara, IntPtr pszNameString, int cchNameString);

		/// <summary>
		/// Lazy, double-checked caching. The field is copied to a local so the fast path reads it
		/// only once, and the lock stops two first callers from both probing. Platforms other than
		/// WinCE and Win32NT answer false without calling native code, so the missing DLLs are
		/// never loaded there.
		/// </summary>
		public static bool IsAvailable
		{
			get
			{
				bool? flag = CryptoApi.availability;
				if (flag.HasValue)
				{
					return flag.Value;
				}
				bool result;
				lock (CryptoApi.SyncRoot)
				{
					// Checked again inside the lock, because another thread may have stored a
					// result between the unlocked read and taking the lock.
					if (CryptoApi.availability == null)
					{
						PlatformID platform = Environment.OSVersion.Platform;
						// Only these two platforms run the native probe. Unix and every other
						// platform are cached as false.
						if (platform == PlatformID.WinCE || platform == PlatformID.Win32NT)
						{
							CryptoApi.availability = new bool?(CryptoApi.CheckAvailability());
						}
						else
						{
							CryptoApi.availability = new bool?(false);
						}
					}
					result = CryptoApi.availability.Value;
				}
				return result;
			}
		}

		/// <summary>
		/// Reports unavailable without touching native code when jagkb.CryptoApiDisabled is set. Otherwise the
		/// probe decides.
		/// </summary>
		private static bool CheckAvailability()
		{
			bool result;
			if (jagkb.CryptoApiDisabled)
			{
				result = false;
			}
			else
			{
				// The bare catch turns any exception from the probe into false, including a
				// missing DLL or entry point. A probe that returns without throwing counts as
				// available even if the acquire itself reported failure, because
				// TestAcquireContext does not look at that result as an error.
				try
				{
					CryptoApi.TestAcquireContext();
					result = true;
				}
				catch
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Acquires a context with null container, null provider name, provider type 0 and flags 0.
		/// The handle is released only when the acquire returned nonzero, since a failed acquire
		/// leaves no handle to free. A zero result is otherwise ignored, so only a thrown exception
		/// marks CryptoAPI as missing.
		/// </summary>
		private static void TestAcquireContext()
		{
			IntPtr provider;
			if (CryptoApi.AcquireContext(out provider, null, null, 0, 0u) != 0)
			{
				CryptoApi.ReleaseContext(provider, 0);
			}
		}

		/// <summary>
		/// Same as the two-argument form, with an empty context string.
		/// </summary>
		public static void CheckResult(int result)
		{
			CryptoApi.CheckResult(result, string.Empty);
		}

		/// <summary>
		/// For native calls that return nonzero on success. Marshal.GetLastWin32Error is read
		/// straight away, while it still holds the value saved by the failing SetLastError import;
		/// any other interop call in between could replace it. The format string fetched through
		/// eS7tS8GM4 is filled with the error code first and the context second.
		/// </summary>
		public static void CheckResult(int result, string context)
		{
			if (result == 0)
			{
				int lastWin32Error = Marshal.GetLastWin32Error();
				throw new CryptographicException(TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83750), new object[] { lastWin32Error, context }));
			}
		}

		/// <summary>
		/// Uses the opposite convention to CheckResult: the argument is itself an error code, zero
		/// means success, and any other value throws with that code in the message.
		/// </summary>
		public static void CheckError(int error)
		{
			if (error != 0)
			{
				throw new CryptographicException(TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83816), new object[] { error }));
			}
		}

		/// <summary>
		/// Zeroes length bytes starting at destination. On WinCE the length is cast to uint, so
		/// callers must pass a non-negative count; for example, 32 clears 32 bytes on both paths.
		/// </summary>
		public static void ZeroMemory(IntPtr destination, int length)
		{
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				CryptoApi.MemSetCE(destination, 0u, (uint)length);
				return;
			}
			CryptoApi.RtlZeroMemory(destination, length);
		}

		/// <summary>
		/// The dispatch wrappers from here down read Environment.OSVersion.Platform on every call.
		/// They forward their arguments unchanged, to the CE import on WinCE and to the NT import
		/// otherwise, and return the native result unchecked, so pass it to CheckResult. On
		/// success, provider holds a handle that must later go to ReleaseContext.
		/// </summary>
		public static int AcquireContext(out IntPtr provider, string container, string providerName, int providerType, uint flags)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptAcquireContextCE(out provider, container, providerName, providerType, flags);
			}
			else
			{
				result = CryptoApi.CryptAcquireContextNT(out provider, container, providerName, providerType, flags);
			}
			return result;
		}

		/// <summary>
		/// Frees a handle obtained from AcquireContext. The handle must not be used after this
		/// call.
		/// </summary>
		public static int ReleaseContext(IntPtr provider, int flags)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptReleaseContextCE(provider, flags);
			}
			else
			{
				result = CryptoApi.CryptReleaseContextNT(provider, flags);
			}
			return result;
		}

		/// <summary>
		/// Returns a handle to the container's existing key pair for keySpec, for example
		/// AtKeyExchange (1) or AtSignature (2). Release the handle with DestroyKey.
		/// </summary>
		public static int GetUserKey(IntPtr provider, uint keySpec, out IntPtr key)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptGetUserKeyCE(provider, keySpec, out key);
			}
			else
			{
				result = CryptoApi.CryptGetUserKeyNT(provider, keySpec, out key);
			}
			return result;
		}

		public static int DestroyKey(IntPtr key)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptDestroyKeyCE(key);
			}
			else
			{
				result = CryptoApi.CryptDestroyKeyNT(key);
			}
			return result;
		}

		/// <summary>
		/// Creates a hash object for an algorithm id such as CalgSha1 (32772). key is IntPtr.Zero
		/// for an unkeyed hash. Free the hash with DestroyHash.
		/// </summary>
		public static int CreateHash(IntPtr provider, int algorithm, IntPtr key, int flags, out IntPtr hash)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptCreateHashCE(provider, algorithm, key, flags, out hash);
			}
			else
			{
				result = CryptoApi.CryptCreateHashNT(provider, algorithm, key, flags, out hash);
			}
			return result;
		}

		public static int DestroyHash(IntPtr hash)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptDestroyHashCE(hash);
			}
			else
			{
				result = CryptoApi.CryptDestroyHashNT(hash);
			}
			return result;
		}

		/// <summary>
		/// Hashes length bytes from the start of data, so length must not exceed data.Length.
		/// Repeated calls keep adding to the same hash.
		/// </summary>
		public static int HashData(IntPtr hash, byte[] data, int length, int flags)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptHashDataCE(hash, data, length, flags);
			}
			else
			{
				result = CryptoApi.CryptHashDataNT(hash, data, length, flags);
			}
			return result;
		}

		/// <summary>
		/// data is marshaled as a managed array for the duration of the call. The length it needs
		/// depends on parameter.
		/// </summary>
		public static int SetHashParam(IntPtr hash, int parameter, byte[] data, int flags)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptSetHashParamCE(hash, parameter, data, flags);
			}
			else
			{
				result = CryptoApi.CryptSetHashParamNT(hash, parameter, data, flags);
			}
			return result;
		}

		/// <summary>
		/// Sizing pattern: pass data as null to get the required size in length, allocate a buffer
		/// of that size, then call again. On return, length holds the number of bytes written.
		/// </summary>
		public static int GetHashParam(IntPtr hash, int parameter, byte[] data, ref int length, int flags)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptGetHashParamCE(hash, parameter, data, ref length, flags);
			}
			else
			{
				result = CryptoApi.CryptGetHashParamNT(hash, parameter, data, ref length, flags);
			}
			return result;
		}

		/// <summary>
		/// keySpec chooses which key of the container signs. signature may be null to query the
		/// size into length, as with the import above.
		/// </summary>
		public static int SignHash(IntPtr hash, int keySpec, IntPtr description, int flags, byte[] signature, ref int length)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptSignHashCE(hash, keySpec, description, flags, signature, ref length);
			}
			else
			{
				result = CryptoApi.CryptSignHashNT(hash, keySpec, description, flags, signature, ref length);
			}
			return result;
		}

		/// <summary>
		/// Decrypts data in place. length goes in as the ciphertext byte count and comes out as the
		/// plaintext count, which can be smaller once padding is removed. A nonzero final marks the
		/// last block.
		/// </summary>
		public static int Decrypt(IntPtr key, IntPtr hash, int final, int flags, byte[] data, ref int length)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptDecryptCE(key, hash, final, flags, data, ref length);
			}
			else
			{
				result = CryptoApi.CryptDecryptNT(key, hash, final, flags, data, ref length);
			}
			return result;
		}

		/// <summary>
		/// The blob at data must stay valid for length bytes through the call. publicKey is
		/// IntPtr.Zero when the blob is not wrapped under another key. Release the returned key
		/// with DestroyKey.
		/// </summary>
		public static int ImportKey(IntPtr provider, IntPtr data, int length, IntPtr publicKey, int flags, out IntPtr key)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptImportKeyCE(provider, data, length, publicKey, flags, out key);
			}
			else
			{
				result = CryptoApi.CryptImportKeyNT(provider, data, length, publicKey, flags, out key);
			}
			return result;
		}

		/// <summary>
		/// exportKey is IntPtr.Zero unless the blob is to be wrapped under another key. With data
		/// set to IntPtr.Zero, the call only writes the required size into length.
		/// </summary>
		public static int ExportKey(IntPtr key, IntPtr exportKey, int blobType, int flags, IntPtr data, ref int length)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptExportKeyCE(key, exportKey, blobType, flags, data, ref length);
			}
			else
			{
				result = CryptoApi.CryptExportKeyNT(key, exportKey, blobType, flags, data, ref length);
			}
			return result;
		}

		/// <summary>
		/// Use this overload when the parameter's data is a structure or buffer the caller has
		/// already placed in unmanaged memory.
		/// </summary>
		public static int SetKeyParam(IntPtr key, int parameter, IntPtr data, int flags)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptSetKeyParamCE(key, parameter, data, flags);
			}
			else
			{
				result = CryptoApi.CryptSetKeyParamNT(key, parameter, data, flags);
			}
			return result;
		}

		public static int SetKeyParam(IntPtr key, int parameter, byte[] data, int flags)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptSetKeyParamCE(key, parameter, data, flags);
			}
			else
			{
				result = CryptoApi.CryptSetKeyParamNT(key, parameter, data, flags);
			}
			return result;
		}

		/// <summary>
		/// Fills the first length bytes of buffer with random data from the provider, so buffer
		/// must hold at least that many bytes.
		/// </summary>
		public static int GenRandom(IntPtr provider, int length, byte[] buffer)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptGenRandomCE(provider, length, buffer);
			}
			else
			{
				result = CryptoApi.CryptGenRandomNT(provider, length, buffer);
			}
			return result;
		}

		/// <summary>
		/// The low bits of flags carry options such as CryptExportable (1). The high 16 bits can
		/// carry a key size in bits, for example 2048 &lt;&lt; 16. Release the new key with
		/// DestroyKey.
		/// </summary>
		public static int GenKey(IntPtr provider, int algorithm, uint flags, out IntPtr key)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptGenKeyCE(provider, algorithm, flags, out key);
			}
			else
			{
				result = CryptoApi.CryptGenKeyNT(provider, algorithm, flags, out key);
			}
			return result;
		}

		/// <summary>
		/// Uses the same null-data sizing pattern as GetHashParam.
		/// </summary>
		public static int GetProvParam(IntPtr provider, int parameter, byte[] data, ref int length, int flags)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptGetProvParamCE(provider, parameter, data, ref length, flags);
			}
			else
			{
				result = CryptoApi.CryptGetProvParamNT(provider, parameter, data, ref length, flags);
			}
			return result;
		}

		/// <summary>
		/// The native result is nonzero only when the signature verifies. Zero covers both a
		/// mismatch and any other error, so CheckResult throws in either case.
		/// </summary>
		public static int VerifySignature(IntPtr hash, byte[] signature, int signatureLength, IntPtr publicKey, IntPtr description, int flags)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptVerifySignatureCE(hash, signature, signatureLength, publicKey, description, flags);
			}
			else
			{
				result = CryptoApi.CryptVerifySignatureNT(hash, signature, signatureLength, publicKey, description, flags);
			}
			return result;
		}

		/// <summary>
		/// data points to unmanaged memory of bufferLength bytes, starting with length bytes of
		/// plaintext. On return, length is the ciphertext size. If bufferLength is too small for
		/// the padded output, the call fails and length reports the size needed.
		/// </summary>
		public static int Encrypt(IntPtr key, IntPtr hash, int final, int flags, IntPtr data, ref int length, int bufferLength)
		{
			bool flag = Environment.OSVersion.Platform == PlatformID.WinCE;
			int result;
			if (flag)
			{
				result = CryptoApi.CryptEncryptCE(key, hash, final, flags, data, ref length, bufferLength);
			}
			else
			{
				result = CryptoApi.CryptEncryptNT(key, hash, final, flags, data, ref length, bufferLength);
			}
			return result;
		}

		/// <summary>
		/// Moves single bits within a 64-bit flag word. When the eWx3g6sB7 call returns false, bit
		/// 20 moves to bit 42 and bit 26 moves to bit 39; the move of bit 27 to bit 34 runs either
		/// way. Example with the call false: 1048576 | 134217728 first becomes 4398046511104 |
		/// 134217728, then 4398046511104 | 17179869184 = 4415226380288.
		/// </summary>
		public static long MapFlags(long flags)
		{
			bool flag = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(1864);
			if (!flag)
			{
				// Zero returns at once; the moves below could not change it anyway.
				if (flags == 0L)
				{
					return 0L;
				}
				// -1048577 is the 64-bit complement of 1048576, so this clears bit 20 before ORing
				// in 4398046511104 (bit 42). Every other bit passes through unchanged.
				if ((flags & 1048576L) != 0L)
				{
					flags = ((flags & -1048577L) | 4398046511104L);
				}
				// Same pattern as the move above: -67108865 clears bit 26, and 549755813888 sets
				// bit 39.
				if ((flags & 67108864L) != 0L)
				{
					flags = ((flags & -67108865L) | 549755813888L);
				}
			}
			// Runs whatever the call returned. For example, 134217728 (bit 27) alone becomes
			// 17179869184 (bit 34).
			if ((flags & 134217728L) != 0L)
			{
				flags = ((flags & -134217729L) | 17179869184L);
			}
			return flags;
		}

		/// <summary>
		/// The static constructor runs before any static member is touched, so SyncRoot exists
		/// before IsAvailable first locks on it.
		/// </summary>
		static CryptoApi()
		{
			CryptoApi.SyncRoot = new object();
			CryptoApi.SharedStatus = 0;
			CryptoApi.SharedFlags = 0u;
		}

		/// <summary>
		/// Version byte for key blob headers. KeyBlobVersion holds the same value 2, typed as int.
		/// </summary>
		public const byte BlobVersion = 2;

		public const int RsaPublicKeyMagic = 826364754;

		public const int ContextFlagsNone = 0;

		public const int RsaFullProvider = 1;

		/// <summary>
		/// Algorithm ids are built as class | type | sub id. For example, CalgSha1 = 32768 | 0 | 4
		/// = 32772, and Calg3Des = 24576 | 1536 | 3 = 26115.
		/// </summary>
		public const int AlgClassDataEncrypt = 24576;

		public const int AlgClassHash = 32768;

		public const int AlgTypeAny = 0;

		public const int AlgTypeBlock = 1536;

		/// <summary>
		/// Hash and cipher sub ids overlap (AlgSidMd5 and AlgSid3Des are both 3), so only the class
		/// bits tell them apart.
		/// </summary>
		public const int AlgSidMd2 = 1;

		public const int AlgSidMd4 = 2;

		public const int AlgSidMd5 = 3;

		public const int AlgSidRc2 = 2;

		public const int AlgSid3Des = 3;

		public const int AlgSidSha1 = 4;

		public const int AlgSidSsl3ShaMd5 = 8;

		public const int AlgSidSha256 = 12;

		public const int AlgSidSha384 = 13;

		public const int AlgSidSha512 = 14;

		public const int CalgRsaSign = 9216;

		public const int CalgRsaKeyExchange = 41984;

		public const int CalgDssSign = 8704;

		/// <summary>
		/// CalgMd4 through CalgSha512 are AlgClassHash plus a hash sub id; for example, CalgSha256
		/// = 32768 + 12 = 32780.
		/// </summary>
		public const int CalgMd4 = 32770;

		public const int CalgMd5 = 32771;

		public const int CalgSha1 = 32772;

		public const int CalgSsl3ShaMd5 = 32776;

		/// <summary>
		/// CalgRc2 = 24576 + 1536 + 2 = 26114. CalgDes follows the same pattern with sub id 1.
		/// </summary>
		public const int CalgRc2 = 26114;

		public const int CalgDes = 26113;

		public const int Calg3Des = 26115;

		public const int CalgSha256 = 32780;

		public const int CalgSha384 = 32781;

		public const int CalgSha512 = 32782;

		public const int CalgDhEphemeral = 43522;

		/// <summary>
		/// Flag bits that are combined with |. The same bit can mean different things to different
		/// calls; for example, CryptOaep and CryptSilent are both 64.
		/// </summary>
		public const uint CryptExportable = 1u;

		public const uint CryptUserProtected = 2u;

		public const uint CryptNewKeySet = 8u;

		public const uint CryptDeleteKeySet = 16u;

		public const uint CryptMachineKeySet = 32u;

		public const uint CryptSilent = 64u;

		public const uint CryptUserKeySet = 4096u;

		/// <summary>
		/// PFX import flags, in bits separate from the key set flags above so the two can be ORed
		/// together.
		/// </summary>
		public const uint ImportPreferCngKsp = 256u;

		public const uint ImportAlwaysCngKsp = 512u;

		public const uint ImportAllowOverwriteKey = 16384u;

		public const uint ImportNoPersistKey = 32768u;

		/// <summary>
		/// 458752 is exactly StoreCurrentUser | StoreLocalMachine | StoreCurrentService (65536 +
		/// 131072 + 262144), so flags &amp; StoreLocationMask isolates the store location.
		/// </summary>
		public const uint StoreLocationMask = 458752u;

		public const uint StoreCurrentUser = 65536u;

		public const uint StoreLocalMachine = 131072u;

		public const uint StoreCurrentService = 262144u;

		public const uint CryptVerifyContext = 4026531840u;

		public const uint CryptOaep = 64u;

		/// <summary>
		/// The chain verify ignore flags are single bits, and the composite values are their
		/// unions. 7 = 1|2|4, 3840 = 256|512|1024|2048, 4095 covers every bit from 1 to 2048, and
		/// VerifyAllFlags 53247 = 4095 + 16384 + 32768.
		/// </summary>
		public const int VerifyIgnoreNotTimeValid = 1;

		public const int VerifyIgnoreCtlNotTimeValid = 2;

		public const int VerifyIgnoreNotTimeNested = 4;

		public const int VerifyIgnoreAllNotTimeValid = 7;

		public const int VerifyIgnoreInvalidBasicConstraints = 8;

		public const int VerifyAllowUnknownCa = 16;

		public const int VerifyIgnoreWrongUsage = 32;

		public const int VerifyIgnoreInvalidName = 64;

		public const int VerifyIgnoreInvalidPolicy = 128;

		public const int VerifyIgnoreEndRevocationUnknown = 256;

		public const int VerifyIgnoreCtlSignerRevocationUnknown = 512;

		public const int VerifyIgnoreCaRevocationUnknown = 1024;

		public const int VerifyIgnoreRootRevocationUnknown = 2048;

		public const int VerifyIgnoreAllRevocationUnknown = 3840;

		public const int VerifyIgnoreAll = 4095;

		public const int VerifyAllowTestRoot = 32768;

		public const int VerifyTrustTestRoot = 16384;

		public const int VerifyAllFlags = 53247;

		public const int VerifyExtendedFlag1 = 65536;

		public const int VerifyExtendedFlag2 = 131072;

		/// <summary>
		/// Trust status error bits. A chain has no errors only when status &amp; TrustErrorMask
		/// equals TrustNoError.
		/// </summary>
		public const int TrustNoError = 0;

		public const int TrustIsNotTimeValid = 1;

		public const int TrustIsNotTimeNested = 2;

		public const int TrustIsRevoked = 4;

		public const int TrustIsNotSignatureValid = 8;

		public const int TrustIsNotValidForUsage = 16;

		public const int TrustIsUntrustedRoot = 32;

		public const int TrustRevocationStatusUnknown = 64;

		public const int TrustIsCyclic = 128;

		public const int TrustInvalidExtension = 256;

		public const int TrustInvalidPolicyConstraints = 512;

		public const int TrustInvalidBasicConstraints = 1024;

		public const int TrustInvalidNameConstraints = 2048;

		public const int TrustHasNotSupportedNameConstraint = 4096;

		public const int TrustHasNotDefinedNameConstraint = 8192;

		public const int TrustHasNotPermittedNameConstraint = 16384;

		public const int TrustHasExcludedNameConstraint = 32768;

		public const int TrustIsPartialChain = 65536;

		public const int TrustCtlIsNotTimeValid = 131072;

		public const int TrustCtlIsNotSignatureValid = 262144;

		public const int TrustCtlIsNotValidForUsage = 524288;

		public const int TrustReservedError = 1048576;

		public const int TrustIsOfflineRevocation = 16777216;

		public const int TrustNoIssuanceChainPolicy = 33554432;

		public const int TrustIsExplicitDistrust = 67108864;

		public const int TrustHasNotSupportedCriticalExtension = 134217728;

		/// <summary>
		/// 253755391 is the union of every Trust error bit above: 65535 for bits 1 through 32768,
		/// plus 65536, 131072, 262144, 524288, 1048576, 16777216, 33554432, 67108864 and 134217728.
		/// </summary>
		public const int TrustErrorMask = 253755391;

		/// <summary>
		/// Info status bits are reported separately from the error bits, so their numbers overlap;
		/// TrustHasExactMatchIssuer and TrustIsNotTimeValid are both 1.
		/// </summary>
		public const int TrustHasExactMatchIssuer = 1;

		public const int TrustHasKeyMatchIssuer = 2;

		public const int TrustHasNameMatchIssuer = 4;

		public const int TrustIsSelfSigned = 8;

		public const int TrustHasPreferredIssuer = 256;

		public const int TrustHasIssuanceChainPolicy = 512;

		public const int TrustHasValidNameConstraints = 1024;

		public const int TrustIsComplexChain = 65536;

		public const int ChainPolicySsl = 4;

		public const uint ChainEngineFlag = 16u;

		/// <summary>
		/// The policy flags reuse the verify flag values; for example, PolicyAllowUnknownCa and
		/// VerifyAllowUnknownCa are both 16.
		/// </summary>
		public const int PolicyIgnoreNotTimeValid = 1;

		public const int PolicyIgnoreCtlNotTimeValid = 2;

		public const int PolicyIgnoreNotTimeNested = 4;

		public const int PolicyAllowUnknownCa = 16;

		public const int PolicyIgnoreWrongUsage = 32;

		public const int PolicyIgnoreInvalidName = 64;

		public const int PolicyIgnoreInvalidPolicy = 128;

		public const int PolicyIgnoreEndRevocationUnknown = 256;

		public const int PolicyIgnoreCtlSignerRevocationUnknown = 512;

		public const int PolicyIgnoreCaRevocationUnknown = 1024;

		public const int PolicyIgnoreRootRevocationUnknown = 2048;

		public const int PolicyAllowTestRoot = 32768;

		public const int PolicyTrustTestRoot = 16384;

		public const int PolicyIgnoreNotSupportedCriticalExtension = 8192;

		public const int PolicyIgnorePeerTrust = 4096;

		/// <summary>
		/// These certificate error codes run consecutively, each one above the last, from
		/// CertExpired at -2146762495 to CertInvalidName at -2146762476. They are negative because
		/// the high bit of the 32-bit code is set.
		/// </summary>
		public const int CertExpired = -2146762495;

		public const int CertValidityPeriodNesting = -2146762494;

		public const int CertRole = -2146762493;

		public const int CertPathLengthConstraint = -2146762492;

		public const int CertCritical = -2146762491;

		public const int CertPurpose = -2146762490;

		public const int CertIssuerChaining = -2146762489;

		public const int CertMalformed = -2146762488;

		public const int CertUntrustedRoot = -2146762487;

		public const int CertChaining = -2146762486;

		public const int TrustFail = -2146762485;

		public const int CertRevoked = -2146762484;

		public const int CertUntrustedTestRoot = -2146762483;

		public const int CertRevocationFailure = -2146762482;

		public const int CertCommonNameNoMatch = -2146762481;

		public const int CertWrongUsage = -2146762480;

		public const int TrustExplicitDistrust = -2146762479;

		public const int CertUntrustedCa = -2146762478;

		public const int CertInvalidPolicy = -2146762477;

		public const int CertInvalidName = -2146762476;

		/// <summary>
		/// HRESULT-style codes, which are negative as int. ErrorNotEnoughMemory and
		/// ErrorInvalidParameter further down are small positive Win32 error numbers.
		/// </summary>
		public const int CryptNotFound = -2146885628;

		public const int CryptNoKeyProperty = -2146885621;

		public const int CryptRevoked = -2146885616;

		public const int CryptNoRevocationCheck = -2146885614;

		public const int CryptRevocationOffline = -2146885613;

		public const int CryptExists = -2146885627;

		public const int NteBadKey = -2146893821;

		public const int NteBadData = -2146893819;

		public const int NteBadSignature = -2146893818;

		public const int NteBadAlgorithmId = -2146893816;

		public const int NteBadKeyState = -2146893813;

		public const int NteNoKey = -2146893811;

		public const int NteBadKeySet = -2146893802;

		public const int NteKeySetNotDefined = -2146893799;

		public const int NteProviderDllFail = -2146893795;

		public const int NteSilentContext = -2146893790;

		public const int ErrorNotEnoughMemory = 8;

		public const int ErrorInvalidParameter = 87;

		public const int AccessDenied = -2147024891;

		public const int TrustNoSignerCertificate = -2146869246;

		public const int TrustCertificateSignature = -2146869244;

		public const int TrustBadDigest = -2146869232;

		public const int TrustBasicConstraints = -2146869223;

		/// <summary>
		/// Bits tested against the value CertGetIntendedKeyUsage writes. KeyUsageOfflineCrlSign and
		/// KeyUsageCrlSign share the value 2.
		/// </summary>
		public const int KeyUsageDigitalSignature = 128;

		public const int KeyUsageNonRepudiation = 64;

		public const int KeyUsageKeyEncipherment = 32;

		public const int KeyUsageDataEncipherment = 16;

		public const int KeyUsageKeyAgreement = 8;

		public const int KeyUsageKeyCertSign = 4;

		public const int KeyUsageOfflineCrlSign = 2;

		public const int KeyUsageCrlSign = 2;

		public const int KeyUsageEncipherOnly = 1;

		public const int KeyUsageDecipherOnly = 128;

		public const int CertSimpleNameString = 1;

		public const int CertOidNameString = 2;

		/// <summary>
		/// Store provider ids. CertOpenStore takes them as an IntPtr, for example new
		/// IntPtr(StoreProviderSystem) for 10.
		/// </summary>
		public const int StoreProviderMemory = 2;

		public const int StoreProviderFile = 3;

		public const int StoreProviderRegistry = 4;

		public const int StoreProviderSerialized = 6;

		public const int StoreProviderSystemAnsi = 9;

		public const int StoreProviderSystem = 10;

		public const int StoreProviderSystemRegistry = 13;

		/// <summary>
		/// Values for the dwAddDisposition argument of CertAddCertificateContextToStore.
		/// </summary>
		public const int StoreAddNew = 1;

		public const int StoreAddUseExisting = 2;

		public const int StoreAddReplaceExisting = 3;

		public const int StoreAddAlways = 4;

		public const int StoreAddReplaceExistingInheritProperties = 5;

		public const int StoreAddNewer = 6;

		public const int StoreAddNewerInheritProperties = 7;

		/// <summary>
		/// Chain engine and chain build flags. The revocation flags take the top four bits,
		/// 268435456 through 2147483648, which fit only because the type is uint.
		/// </summary>
		public const uint ChainCacheEndCert = 1u;

		public const uint ChainThreadStoreSync = 2u;

		public const uint ChainCacheOnlyUrlRetrieval = 4u;

		public const uint ChainUseLocalMachineStore = 8u;

		public const uint ChainEnableCacheAutoUpdate = 16u;

		public const uint ChainEnableShareStore = 32u;

		public const uint ChainRevocationCheckEndCert = 268435456u;

		public const uint ChainRevocationCheckChain = 536870912u;

		public const uint ChainRevocationCheckChainExcludeRoot = 1073741824u;

		public const uint ChainRevocationCheckCacheOnly = 2147483648u;

		/// <summary>
		/// Name types for the dwType argument of CertGetNameStringW.
		/// </summary>
		public const int NameEmailType = 1;

		public const int NameRdnType = 2;

		public const int NameAttributeType = 3;

		public const int NameSimpleDisplayType = 4;

		public const int NameFriendlyDisplayType = 5;

		public const int NameDnsType = 6;

		public const int NameUrlType = 7;

		public const int NameUpnType = 8;

		/// <summary>
		/// Certificate field indexes that are combined into the Find values. For example,
		/// FindSubjectName 131079 = (CompareName &lt;&lt; CompareShift) | InfoSubject = 131072 + 7.
		/// </summary>
		public const int InfoVersion = 1;

		public const int InfoSerialNumber = 2;

		public const int InfoSignatureAlgorithm = 3;

		public const int InfoIssuer = 4;

		public const int InfoNotBefore = 5;

		public const int InfoNotAfter = 6;

		public const int InfoSubject = 7;

		public const int InfoSubjectPublicKeyInfo = 8;

		public const int InfoIssuerUniqueId = 9;

		public const int InfoSubjectUniqueId = 10;

		public const int InfoExtension = 11;

		/// <summary>
		/// CompareMask keeps the low 16 bits. The compare function sits above CompareShift.
		/// </summary>
		public const int CompareMask = 65535;

		public const int CompareShift = 16;

		public const int CompareAny = 0;

		public const int CompareSha1Hash = 1;

		public const int CompareName = 2;

		public const int CompareAttribute = 3;

		public const int CompareMd5Hash = 4;

		public const int CompareProperty = 5;

		public const int ComparePublicKey = 6;

		/// <summary>
		/// CompareHash is an alias of CompareSha1Hash, just as FindHash is of FindSha1Hash.
		/// </summary>
		public const int CompareHash = 1;

		public const int CompareNameStringAnsi = 7;

		public const int CompareNameString = 8;

		public const int CompareKeySpec = 9;

		public const int CompareEnhancedKeyUsage = 10;

		public const int CompareCtlUsage = 10;

		public const int CompareSubjectCert = 11;

		public const int CompareIssuerOf = 12;

		public const int CompareExisting = 13;

		public const int CompareSignatureHash = 14;

		public const int CompareKeyIdentifier = 15;

		public const int CompareCertId = 16;

		public const int CompareCrossCertDistPoints = 17;

		public const int ComparePublicKeyMd5Hash = 18;

		/// <summary>
		/// Each Find value is a Compare value shifted left by 16, sometimes ORed with an Info
		/// index. For example, FindSha1Hash 65536 = 1 &lt;&lt; 16, FindKeySpec 589824 = 9 &lt;&lt;
		/// 16, and FindIssuerStringUnicode 524292 = (8 &lt;&lt; 16) | 4.
		/// </summary>
		public const int FindAny = 0;

		public const int FindSha1Hash = 65536;

		public const int FindMd5Hash = 262144;

		public const int FindSignatureHash = 917504;

		public const int FindKeyIdentifier = 983040;

		public const int FindHash = 65536;

		public const int FindProperty = 327680;

		public const int FindPublicKey = 393216;

		public const int FindSubjectName = 131079;

		public const int FindSubjectAttribute = 196615;

		public const int FindIssuerName = 131076;

		public const int FindIssuerAttribute = 196612;

		public const int FindSubjectStringAnsi = 458759;

		public const int FindSubjectStringUnicode = 524295;

		/// <summary>
		/// FindSubjectString equals the Unicode variant, to match the W imports.
		/// </summary>
		public const int FindSubjectString = 524295;

		public const int FindIssuerStringAnsi = 458756;

		public const int FindIssuerStringUnicode = 524292;

		public const int FindIssuerString = 524292;

		public const int FindKeySpec = 589824;

		public const int FindEnhancedKeyUsage = 655360;

		public const int FindCtlUsage = 655360;

		public const int FindSubjectCert = 720896;

		public const int FindIssuerOf = 786432;

		public const int FindExisting = 851968;

		public const int FindCertId = 1048576;

		public const int FindCrossCertDistPoints = 1114112;

		public const int FindPublicKeyMd5Hash = 1179648;

		public const int ChainPolicyBase = 1;

		public const int ChainPolicyAuthenticodeTimestamp = 3;

		public const int ChainPolicyBasicConstraints = 5;

		/// <summary>
		/// Property ids for CertGetCertificateContextProperty. PropertyHash aliases
		/// PropertySha1Hash, and PropertyMd5HashId repeats PropertyMd5Hash.
		/// </summary>
		public const int PropertySha1Hash = 3;

		public const int PropertyMd5Hash = 4;

		public const int PropertyHash = 3;

		/// <summary>
		/// Calls that take both encodings receive them ORed: X509AsnEncoding | Pkcs7AsnEncoding =
		/// 65537.
		/// </summary>
		public const int X509AsnEncoding = 1;

		public const int Pkcs7AsnEncoding = 65536;

		/// <summary>
		/// Flags for the dwFlags argument of CryptAcquireCertificatePrivateKey.
		/// </summary>
		public const int AcquireCacheFlag = 1;

		public const int AcquireUseProviderInfo = 2;

		public const int AcquireSilent = 64;

		public const int PropertyKeyProviderHandle = 1;

		public const int PropertyMd5HashId = 4;

		public const int PropertyKeyContext = 5;

		public const int PropertyFriendlyName = 11;

		public const int PropertyPvkFile = 12;

		public const int PropertyDescription = 13;

		public const int PropertyAccessState = 14;

		public const int PropertySignatureHash = 15;

		public const int PropertyReserved = 7;

		public const int KeyExchangeSpec = 1;

		/// <summary>
		/// Provider types for AcquireContext. TestAcquireContext passes ProviderTypeNone.
		/// </summary>
		public const int ProviderTypeNone = 0;

		public const int ProviderTypeRsaFull = 1;

		public const int ProviderTypeRsaSignature = 2;

		public const int ProviderTypeRsaSchannel = 12;

		public const int ProviderTypeDssDh = 13;

		public const int ProviderTypeRsaAes = 24;

		/// <summary>
		/// Blob type values stored in PublicKeyBlobHeader.Type.
		/// </summary>
		public const byte PublicKeyBlob = 6;

		public const int PrivateKeyBlob = 7;

		public const int KeyBlobVersion = 2;

		public const int SimpleBlob = 1;

		public const int KeyBlobReserved = 3;

		public const int PlainTextKeyBlob = 8;

		/// <summary>
		/// KeySpecBoth = AtKeyExchange | AtSignature = 1 | 2.
		/// </summary>
		public const int KeySpecBoth = 3;

		public const int AtKeyExchange = 1;

		public const int AtSignature = 2;

		public const int ProviderParamCode = 78;

		/// <summary>
		/// Padding modes, set on a key through SetKeyParam.
		/// </summary>
		public const int PaddingPkcs5 = 1;

		public const int PaddingRandom = 2;

		public const int PaddingZero = 3;

		/// <summary>
		/// Modifier bits for the dwStrType argument of CertNameToStr and CertStrToName, ORed onto a
		/// base string type.
		/// </summary>
		public const int NameStrSemicolon = 1073741824;

		public const int NameStrNoPlus = 536870912;

		public const int NameStrNoQuoting = 268435456;

		public const int NameStrCrLf = 134217728;

		public const int NameStrComma = 67108864;

		public const int NameStrReverse = 33554432;

		public const int NameStrDisableIe4Utf8 = 65536;

		public const int NameStrEnableT61Unicode = 131072;

		public const int NameStrEnableUtf8Unicode = 262144;

		/// <summary>
		/// Bits for the dwFlags argument of PFXExportCertStoreEx.
		/// </summary>
		public const int ReportNoPrivateKey = 1;

		public const int ReportNotAbleToExportPrivateKey = 2;

		public const int ExportPrivateKeys = 4;

		public const int InvalidValue = -1;

		/// <summary>
		/// Lock that serializes the first probe in IsAvailable.
		/// </summary>
		private static readonly object SyncRoot;

		/// <summary>
		/// Null until IsAvailable first runs; from then on it holds the cached answer for the life
		/// of the process.
		/// </summary>
		private static bool? availability;

		public static int SharedStatus;

		public static uint SharedFlags;

		/// <summary>
		/// Field order and widths mirror a native blob header. Type, Version and Reserved take 4
		/// bytes, KeyAlgorithm makes the header 8 bytes, and Magic, BitLength and PublicExponent
		/// bring the total to 20 bytes, so reordering the fields changes the byte layout.
		/// </summary>
		public struct PublicKeyBlobHeader
		{
			public byte Type;

			public byte Version;

			public short Reserved;

			/// <summary>
			/// Holds an algorithm id such as CalgRsaKeyExchange.
			/// </summary>
			public uint KeyAlgorithm;

			/// <summary>
			/// Paired with RsaPublicKeyMagic above.
			/// </summary>
			public uint Magic;

			/// <summary>
			/// Key size in bits. In the native layout, a modulus of BitLength / 8 bytes follows the
			/// header, so 2048 gives 256 bytes.
			/// </summary>
			public uint BitLength;

			public uint PublicExponent;
		}

		/// <summary>
		/// Count entries sit at Identifiers, an unmanaged array of pointers to OID strings. The
		/// caller allocates that array and frees it after the call.
		/// </summary>
		public struct UsageList
		{
			public int Count;

			public IntPtr Identifiers;
		}

		public struct UsageMatch
		{
			public ushort Type;

			public CryptoApi.UsageList Usage;
		}

		/// <summary>
		/// Passed by reference to CertGetCertificateChain, which reads Size first to learn how much
		/// of the structure is present.
		/// </summary>
		public struct ChainParameters
		{
			public IntPtr Size;

			public CryptoApi.UsageMatch RequestedUsage;
		}

		/// <summary>
		/// ContainerName and ProviderName point to unmanaged UTF-16 strings, and ProviderParams
		/// points to ProviderParamCount entries. The caller owns all three and must keep them alive
		/// through CertSetCertificateContextProperty.
		/// </summary>
		public struct KeyProviderInfo
		{
			public IntPtr ContainerName;

			public IntPtr ProviderName;

			public int ProviderType;

			public uint Flags;

			public int ProviderParamCount;

			public IntPtr ProviderParams;

			public int KeySpec;
		}
	}
}
