using System;
using System.IO;
using Rebex;
using Rebex.Security.Cryptography.Pkcs;

namespace pelletro
{
	/// <summary>
	/// Internal utility class providing CRL and OCSP helper methods.
	/// </summary>
	internal static class CrlHelper
	{

		#region Operations (public / static)

		/// <summary>
		/// Gets the CRL for the given URI from cache or, if not cached or expired, downloads it.
		/// </summary>
		/// <param name="repository">The cache to use.</param>
		/// <param name="uri">The URI of the CRL.</param>
		/// <param name="cacheOnly">If <c>true</c>, nothing is downloaded.</param>
		/// <param name="log">A log to write to.</param>
		/// <returns>Returns the CRL or <c>null</c></returns>
		public static CertificateRevocationList GetCrl(CrlCertificateFileRepository repository, string uri, bool cacheOnly, LibraryLog log)
		{
			CertificateRevocationList crl = null;

			// try cache
			LogHelper.WriteFormat(log, LogLevel.Debug, "CrlCertificateFileRepository", "Downloading CRL for {0}", new object[] { uri });
			Stream stream = repository.LoadContent(uri, log);
			if (stream != null)
			{
				try
				{
					crl = LoadCrl(stream, log);
				}
				finally
				{
					stream.Dispose();
				}
				if (crl != null)
				{
					// NextUpdate is compared in UTC; the cached list is used only while that time
					// is still in the future.
					if (jagkb.ToUtc(crl.NextUpdate) > DateTime.UtcNow)
					{
						LogHelper.WriteFormat(log, LogLevel.Debug, "CrlCertificateFileRepository", "Using CRL for {0} from cache", new object[] { uri });
						return crl;
					}

					LogHelper.WriteFormat(log, LogLevel.Debug, "CrlCertificateFileRepository", "CRL for {0} from cache is expired, downloading", new object[] { uri });
				}
				else
				{
					// A cached file that no longer parses is ignored and fetched again. The new
					// download overwrites it under the same id.
					LogHelper.WriteFormat(log, LogLevel.Error, "CrlCertificateFileRepository", "Failed to read cached CRL for {0}, downloading", new object[] { uri });
				}
			}

			// download
			if (cacheOnly)
			{
				LogHelper.WriteFormat(log, LogLevel.Debug, "CrlCertificateFileRepository", "Downloading CRL for {0} from web", new object[] { uri });
				return null;
			}

			LogHelper.WriteFormat(log, LogLevel.Debug, "CrlCertificateFileRepository", "Downloading CRL for {0} from web", new object[] { uri });
			crl = null;
			stream = naycj.zkcjz(uri, log, "CrlCertificateFileRepository");
			if (stream != null)
			{
				LogHelper.WriteFormat(log, LogLevel.Debug, "CrlCertificateFileRepository", "Reading CRL for {0} from web", new object[] { uri });
				crl = LoadCrl(stream, log);
				if (crl != null)
				{
					LogHelper.WriteFormat(log, LogLevel.Debug, "CrlCertificateFileRepository", "Saving CRL for {0} to cache", new object[] { uri });
					// Parsing read the stream to its end; it is rewound so the full bytes are
					// saved to the cache.
					stream.Position = 0L;	// was read...
					// Only content that parsed as a valid CRL is saved, so the cache never holds
					// data that cannot be read back.
					repository.SaveContent(uri, stream, log);
				}
				else
				{
					LogHelper.WriteFormat(log, LogLevel.Error, "CrlCertificateFileRepository", "Failed to download CRL for {0} (not a valid CRL)", new object[] { uri });
				}
			}
			else
			{
				LogHelper.WriteFormat(log, LogLevel.Error, "CrlCertificateFileRepository", "Failed to download CRL for {0}", new object[] { uri });
			}
			return crl;
		}

		/// <summary>
		/// Loads a certificate revocation list from the specified stream.
		/// </summary>
		/// <param name="stream">The stream to read.</param>
		/// <param name="log">A log to write to.</param>
		/// <returns>Returns the CRL or <c>null</c> if stream cannot be parsed (invalid CRL).</returns>
		public static CertificateRevocationList LoadCrl(Stream stream, LibraryLog log)
		{
			try
			{
				// Parse failures come back as null after logging, so callers can treat a bad list
				// like a missing one.
				return CertificateRevocationList.Load(new fhicc(stream, true));
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				LogHelper.WriteFormat(log, LogLevel.Error, "CrlCertificateFileRepository", "Cannot parse CRL content (invalid CRL): {0}", new object[] { ex });
				return null;
			}
		}

		#endregion

	}
}
