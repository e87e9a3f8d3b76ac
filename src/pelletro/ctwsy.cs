namespace pelletro
{
	/// <summary>
	/// Switches of the certificate revocation caches.
	/// </summary>
	internal static class ctwsy
	{
		/// <summary>
		/// When set, the caches are read only: downloaded CRLs and OCSP replies are not saved.
		/// </summary>
		internal static bool csciq;
	}
}
