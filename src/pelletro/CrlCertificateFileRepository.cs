namespace pelletro
{
	/// <summary>
	/// Defines a repository for CRLs.
	/// </summary>
	internal class CrlCertificateFileRepository : CertificateFileRepository
	{
		#region Statics

		/// <summary>
		/// The singleton instance of <see cref="vhhqd"/>.
		/// </summary>
		public static readonly CrlCertificateFileRepository Instance = new CrlCertificateFileRepository(null);

		#endregion
		#region Properties (implementation)

		/// <summary>
		/// Relative to the cache root, so CRL files and OCSP files are kept in separate folders.
		/// </summary>
		protected override string CacheFolder
		{
			get { return @"Cache\Crl"; }
		}

		protected override string LogSource
		{
			get { return "CrlCertificateFileRepository"; }
		}

		protected override string FeatureName
		{
			// Named in error logs as the feature that is turned off when a cache file cannot be
			// used.
			get { return "CrlCertificateFileRepository"; }
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="cachePathRoot">
		/// The root path for cached files; if <c>null</c>, a default path is used
		/// and the key mapping is kept in the registry.
		/// </param>
		public CrlCertificateFileRepository(string cachePathRoot)
			: base(cachePathRoot)
		{
		}

		#endregion

	}
}
