namespace pelletro
{
	/// <summary>
	/// Defines a repository for OCSP hashs.
	/// </summary>
	internal class OcspCertificateFileRepository : CertificateFileRepository
	{
		#region Statics

		/// <summary>
		/// The singleton instance of <see cref="lfiko"/>.
		/// </summary>
		public static readonly OcspCertificateFileRepository Instance = new OcspCertificateFileRepository(null);

		#endregion
		#region Properties (implementation)

		/// <summary>
		/// Relative to the cache root, so OCSP files are kept apart from the CRL folder.
		/// </summary>
		protected override string CacheFolder
		{
			get { return @"Cache\Ocsp"; }
		}

		protected override string LogSource
		{
			get { return "OcspCertificateFileRepository"; }
		}

		protected override string FeatureName
		{
			// Named in error logs as the feature that is turned off when a cache file cannot be
			// used.
			get { return "OcspCertificateFileRepository"; }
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
		public OcspCertificateFileRepository(string cachePathRoot)
			: base(cachePathRoot)
		{
		}

		#endregion

	}
}
